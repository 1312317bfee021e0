/*
 * Ranks results from Success (1) to Error (3); Undefined is the zero default.
 */
namespace CalvaVel.Tools.Visitors
{
    public enum Severity
    {
        Undefined = 0,
        Success = 1,
        Warning = 2,
        Error = 3
    }
}
