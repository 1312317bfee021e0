/*
 * Exception thrown when a script uses a construct the current configuration switches off. Its
 * message is built from the format strings and fill-in words below. For example, ConfigErrorFormat
 * with HtmlBlocksFillIn gives "HTML Blocks are not allowed in this field.", and
 * ConfigOperatorFormat with "+" gives "'+' Operators are not allowed in this field.".
 */
using System;
using Antlr4.Runtime.Tree;

namespace CalvaVel.Tools.Visitors
{
    public class ConfigurationException : CalvaVelException
    {
        internal const string ConfigErrorFormat = "{0} are not allowed in this field.";
        internal const string ConfigOperatorFormat = "'{0}' Operators are not allowed in this field.";
        internal const string UnaryFillIn = "Unary";
        internal const string BinaryFillIn = "Binary";
        internal const string UnverifiedFillIn = "Unverified Perl Blocks";
        internal const string FunctionCallsFillIn = "Function Calls";
        internal const string IfStatementsFillIn = "If Statements";
        internal const string HtmlBlocksFillIn = "HTML Blocks";

        public ConfigurationException(string message, IParseTree tree)
            : this(message, tree, null)
        {
        }

        public ConfigurationException(string message, IParseTree tree, Exception ex)
            : base(message, ex)
        {
            // Only a rule context yields a region. A terminal node or a null tree leaves Region
            // null.
            if (tree is Antlr4.Runtime.ParserRuleContext ruleContext)
            {
                Region = new ScriptRegion(ruleContext);
            }
        }
    }
}
