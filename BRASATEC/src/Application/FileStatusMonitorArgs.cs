namespace BRASATEC.Application
{
    /// <summary>
    /// Provides arguments for a file status monitor event.
    /// </summary>
    public class FileStatusMonitorArgs : System.EventArgs
    {
    }
}
