/*
 * Contract for a progress meter with Begin and End calls, a min/max range and step, position
 * updates with an optional message, and a cancel check.
 */
namespace BRASATEC.Application
{
    public interface IProgressMeter
    {
        void Begin();
        void End();
        void EnableVisualProgress(bool bEnable);
        bool EnableCancel(bool bEnable);
        void SetParameters(int iMin, int iMax, int iIncrement = 1);
        void SetPosition(int iPosition, string strMsg = "");
        void IncrementPosition(string strMsg = "");
        bool CheckForCancel();
    }
}
