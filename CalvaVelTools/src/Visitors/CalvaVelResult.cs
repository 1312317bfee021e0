/*
 * Holds one outcome of checking a script: a severity, an optional region and a message. The
 * message falls back to a success text when none is given.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;

namespace CalvaVel.Tools.Visitors
{
    public class CalvaVelResult
    {
        public static readonly string DefaultMessage = "The script is valid!";

        public CalvaVelResult(Severity severity, ScriptRegion region, string message)
        {
            Severity = severity;
            Region = region;
            // A null message is rejected here. The severity-only constructor instead keeps
            // DefaultMessage.
            Message = message ?? throw new System.ArgumentNullException(nameof(message));
        }

        public CalvaVelResult(Severity severity, ParserRuleContext context, string message)
            : this(severity, new ScriptRegion(context), message)
        {
        }

        /// <summary>
        /// Leaves Region null and Message at DefaultMessage, for a result that has no location in
        /// the script.
        /// </summary>
        public CalvaVelResult(Severity severity)
        {
            Severity = severity;
        }

        public Severity Severity { get; set; }

        public ScriptRegion Region { get; }

        public string Message { get; set; } = DefaultMessage;
    }
}
