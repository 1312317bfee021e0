/*
 * Lists the kinds an error query result can have: Info, Warning, Error or OK.
 */
namespace BRASATEC.Application
{
    public enum ErrorQueryType
    {
        Info = 0,
        Warning,
        Error,
        OK
    }
}
