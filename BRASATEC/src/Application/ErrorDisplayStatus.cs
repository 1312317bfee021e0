/*
 * Lists three states for how error information is shown, starting with Hide at 0.
 */
namespace BRASATEC.Application
{
    public enum ErrorDisplayStatus
    {
        Hide = 0,
        ShowChecking,
        Show
    }
}
