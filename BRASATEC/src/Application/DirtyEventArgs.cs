namespace BRASATEC.Application
{
    /// <summary>
    /// Provides arguments for a dirty event giving the condition of a custom object's dirty flag.
    /// </summary>
    public class DirtyEventArgs
    {
        public bool IsDirty { get; protected set; }
        private DirtyEventArgs(bool isDirty) { IsDirty = isDirty; }

        public static DirtyEventArgs Dirty { get { return new DirtyEventArgs(true); } }
        public static DirtyEventArgs NotDirty { get { return new DirtyEventArgs(false); } }
    }
}
