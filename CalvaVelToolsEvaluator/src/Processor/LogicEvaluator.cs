/*
 * Evaluates a script as a logical expression. It parses the text from the expression rule and
 * rejects it unless type checking allows a Boolean result. It then walks the parse tree with an
 * evaluator visitor over the supplied variable values and returns the resulting boolean.
 */
using System.Globalization;
using Antlr4.Runtime.Tree;
using CalvaVel.Tools.Evaluator.Visitors;
using CalvaVel.Tools.Parser;
using CalvaVel.Tools.Visitors;

namespace CalvaVel.Tools.Evaluator.Processor
{
    public interface ILogicEvaluator : ITypeChecker
    {
        bool Evaluate(string script);
    }

    public class LogicEvaluator : TypeChecker, ILogicEvaluator
    {
        /// <summary>
        /// Holds the variable values used during evaluation; its symbol table is also handed to the
        /// base type checker.
        /// </summary>
        private readonly SymbolValueTable _variables;
        /// <summary>
        /// Doubled braces print literally, so for script a+1 the message starts with {a+1} is not a
        /// boolean.
        /// </summary>
        internal const string ScriptIsNotBooleanExceptionFormat =
            "{{{0}}} is not a boolean. Logical expressions must evaluate to true or false.";

        public LogicEvaluator(SymbolValueTable variables, ICalvaVelConfiguration configuration, CultureInfo locale = null) : base(variables.SymbolTable, configuration, locale)
        {
            _variables = variables;
        }

        public bool Evaluate(string script)
        {
            var parseTree = Parse(script);

            // Runs before the visitor and throws TypeCheckException when Boolean is not among the
            // possible result types.
            TypeCheck(parseTree);

            var result = (BooleanValue)new EvaluatorVisitor(_variables).Visit(parseTree);

            return result.Value;
        }

        public override ExpressionTypeCheckResult TypeCheck(string script)
        {
            var result = base.TypeCheck(script);

            // Passes when Boolean is any one of the possible result types, not only the sole one.
            if (!result.Types.Contains(CalvaVelType.Boolean))
            {
                throw new TypeCheckException(string.Format(ScriptIsNotBooleanExceptionFormat, script));
            }

            return result;
        }

        protected override ExpressionTypeCheckResult TypeCheck(IParseTree parseTree)
        {
            var result = base.TypeCheck(parseTree);

            if (!result.Types.Contains(CalvaVelType.Boolean))
            {
                throw new TypeCheckException(string.Format(ScriptIsNotBooleanExceptionFormat, parseTree.GetText()));
            }

            return result;
        }

        protected override IParseTree ParserContext(CalvaVelParser parser)
        {
            // Parsing starts at the expression rule.
            return parser.expression();
        }
    }
}
