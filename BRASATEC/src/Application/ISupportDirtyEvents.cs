/*
 * Contract for a dirty flag that can be read, set and cleared, with a DirtyChanged event for
 * listeners.
 */
namespace BRASATEC.Application
{
    public interface ISupportDirtyEvents
    {
        event DirtyEventHandler DirtyChanged;

        bool IsDirty { get; }

        void SetDirty();
        void ClearDirty();
    }
}
