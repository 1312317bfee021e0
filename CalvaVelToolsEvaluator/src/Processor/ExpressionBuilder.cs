/*
 * Turns script source into a LINQ expression block. It parses the source, runs the inherited type
 * check on the tree, and collects identifier names with a tree walk. It then has an
 * ExpressionBuilderVisitor translate the same tree using the supplied logic and lambda parameter.
 */
using Antlr4.Runtime.Tree;
using CalvaVel.Tools.Evaluator.Visitors;
using CalvaVel.Tools.Visitors;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;

namespace CalvaVel.Tools.Evaluator.Processor
{
    public class ExpressionBuilder : TypeChecker
    {
        private readonly IExpressionBuilderLogic _expressionBuilderLogic;
        private readonly ParameterExpression _parameterExpression;

        public ExpressionBuilder(IExpressionBuilderLogic expressionBuilderLogic, ParameterExpression parameterExpression, ISymbolTable symbolTable, ICalvaVelConfiguration configuration, CultureInfo locale = null)
            : base(symbolTable, configuration, locale)
        {
            _expressionBuilderLogic = expressionBuilderLogic;
            _parameterExpression = parameterExpression;
        }

        /// <summary>
        /// Holds the names gathered by the most recent Build call. It is null until Build has run
        /// once and is replaced on every call.
        /// </summary>
        public ISet<string> IdentifierNames { get; private set; }

        public BlockExpression Build(string script)
        {
            IParseTree tree = Parse(script);
            // Type checking runs on the tree before anything walks it. The visitor later reads
            // ValueType and AllTypes from the contexts of this same tree.
            TypeCheck(tree);

            var walker = new ParseTreeWalker();

            var listener = new IdentifierGathererListener();
            walker.Walk(listener, tree);

            IdentifierNames = listener.IdentifierNames;

            var visitor = new ExpressionBuilderVisitor(_expressionBuilderLogic, _parameterExpression);

            // The cast relies on the root visit yielding the block that VisitScript builds.
            return (BlockExpression)visitor.Visit(tree);
        }
    }
}
