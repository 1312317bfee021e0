namespace BRASATEC.Application
{
    /// <summary>
    /// One condition found by an error query: its type and its message.
    /// </summary>
    public class ErrorQueryInfo
    {
        public ErrorQueryType Type { get; }
        public string Message { get; }

        public ErrorQueryInfo(ErrorQueryType type, string message)
        {
            Type = type;
            Message = message;
        }

        public override string ToString() { return Message; }
    }
}
