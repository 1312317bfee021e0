/*
 * Extends the progress meter with a status message that can be set, formatted, read, or reset to a
 * stored default.
 */
namespace BRASATEC.Application
{
    public interface IStatus: IProgressMeter
    {
        void SetDefaultMessage(string strMsg);
        void RestoreDefaultMessage();
        string GetMessage();
        void SetMessage(string strMsg);
        void SetMessage(string strFormat, params object[] oParams);
    }
}
