/*
 * Declares an event-handler type that receives the sender and a FileStatusMonitorArgs instance.
 */
namespace BRASATEC.Application
{
    public delegate void FileStatusMonitorHandler(object sender, FileStatusMonitorArgs e);
}
