/*
 * Translates a type-checked parse tree into a System.Linq.Expressions tree instead of evaluating
 * it. Literals become typed constants, while identifiers and function calls are handed to the
 * supplied IExpressionBuilderLogic, along with the lambda parameter or the argument types. Every
 * binary precedence level shares one builder that maps each operator to an Expression node.
 * Numbers and booleans use double and bool, or their nullable forms when the logic's
 * NullableValueTypes flag is set. Comparison and logical results are converted to that boolean
 * type. Each statement of a script becomes one expression in a single BlockExpression.
 */
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using CalvaVel.Tools.Parser;
using CalvaVel.Tools.Visitors;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace CalvaVel.Tools.Evaluator.Visitors
{
    public class ExpressionBuilderVisitor : CalvaVelParserBaseVisitor<Expression>
    {
        private readonly IExpressionBuilderLogic _expressionBuilderLogic;
        /// <summary>
        /// The lambda parameter handed to the logic whenever an identifier is translated.
        /// </summary>
        private readonly ParameterExpression _parameter;
        /// <summary>
        /// The type given to every number literal constant: double, or double? when
        /// NullableValueTypes is set.
        /// </summary>
        private readonly Type _numberType;
        /// <summary>
        /// The type that every boolean literal and every comparison or logical result is converted
        /// to.
        /// </summary>
        private readonly Type _booleanType;

        public ExpressionBuilderVisitor(IExpressionBuilderLogic expressionBuilderLogic, ParameterExpression parameter)
        {
            _expressionBuilderLogic = expressionBuilderLogic;
            _numberType = _expressionBuilderLogic.NullableValueTypes ? typeof(double?) : typeof(double);
            _booleanType = _expressionBuilderLogic.NullableValueTypes ? typeof(bool?) : typeof(bool);

            _parameter = parameter;
        }

        public override Expression VisitMain([NotNull] CalvaVelParser.MainContext context)
        {
            return Visit(context.script());
        }

        public override Expression VisitScript([NotNull] CalvaVelParser.ScriptContext context)
        {
            // Empty statements produce null and are filtered out. The block's value is that of its
            // last remaining expression.
            return Expression.Block(context.scriptStatement().Select(s => Visit(s)).Where(e => e != null));
        }

        public override Expression VisitScriptStatement([NotNull] CalvaVelParser.ScriptStatementContext context)
        {
            // A statement with no children yields null, which VisitScript drops.
            if (context.ChildCount == 0)
            {
                return null;
            }

            return Visit(context.GetChild(0));
        }

        public override Expression VisitParenthesesExpression([NotNull] CalvaVelParser.ParenthesesExpressionContext context)
        {
            return Visit(context.expression());
        }

        public override Expression VisitUnaryOpExpression([NotNull] CalvaVelParser.UnaryOpExpressionContext context)
        {
            Expression expression = Visit(context.expression());

            // Unary plus returns the operand node itself and adds nothing to the tree. Any unknown
            // operator throws InvalidOperationException.
            switch (TokenUtilities.ConvertToOperatorToken(context.GetChild(0).GetText()))
            {
                case OperatorToken.LogicalNot:
                    return Expression.Not(expression);

                case OperatorToken.UnaryMinus:
                    return Expression.Negate(expression);
                
                case OperatorToken.UnaryPlus:
                    return expression;

                default:
                    throw new InvalidOperationException("Unsupported operator.");
            }
        }

        public override Expression VisitSixthLevelBinaryOpExpression([NotNull] CalvaVelParser.SixthLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context);
        }

        public override Expression VisitFifthLevelBinaryOpExpression([NotNull] CalvaVelParser.FifthLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context);
        }

        public override Expression VisitFourthLevelBinaryOpExpression([NotNull] CalvaVelParser.FourthLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context);
        }

        public override Expression VisitThirdLevelBinaryOpExpression([NotNull] CalvaVelParser.ThirdLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context);
        }

        public override Expression VisitSecondLevelBinaryOpExpression([NotNull] CalvaVelParser.SecondLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context);
        }

        public override Expression VisitFirstLevelBinaryOpExpression([NotNull] CalvaVelParser.FirstLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context);
        }

        public override Expression VisitZeroLevelBinaryOpExpression([NotNull] CalvaVelParser.ZeroLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context);
        }

        public override Expression VisitNumberLiteral([NotNull] CalvaVelParser.NumberLiteralContext context)
        {
            string tokenValue = context.NumberToken().GetText();
            // The parsed double is wrapped in a constant of _numberType, so 3 becomes a double?
            // constant in nullable mode.
            double value = TokenUtilities.ConvertNumberLiteral(tokenValue);

            return Expression.Constant(value, _numberType);
        }

        public override Expression VisitBooleanLiteral([NotNull] CalvaVelParser.BooleanLiteralContext context)
        {
            var tokenValue = context.BooleanToken().GetText();

            var value = TokenUtilities.ConvertBooleanLiteral(tokenValue);

            return Expression.Constant(value, _booleanType);
        }

        public override Expression VisitStringLiteral([NotNull] CalvaVelParser.StringLiteralContext context)
        {
            var tokenValue = context.StringToken().GetText();

            var value = TokenUtilities.ConvertStringLiteral(tokenValue);

            // Strings are reference types, so no nullable choice applies and the constant is typed
            // string.
            return Expression.Constant(value);
        }

        public override Expression VisitFunctionCallExpression([NotNull] CalvaVelParser.FunctionCallExpressionContext context)
        {
            var arguments = context.expression();

            // The name, the argument types and the argument expressions are passed as parallel
            // arrays in source order. Index i of both arrays describes the same argument.
            return _expressionBuilderLogic.FunctionCallToExpressionTree(
                context.Symbol().GetText(),
                arguments.Select(a => a.AllTypes).ToArray(),
                arguments.Select(a => Visit(a)).ToArray());
        }

        public override Expression VisitTernaryExpression([NotNull] CalvaVelParser.TernaryExpressionContext context)
        {
            var expressions = context.expression();
            Expression test = Visit(expressions[0]);
            Expression ifTrue = Visit(expressions[1]);
            // Without a false branch, Expression.Default supplies the default of the true branch's
            // type: 0 for double, and null for double? or string.
            Expression ifFalse = expressions.Length == 3 ? Visit(expressions[2]) : Expression.Default(ifTrue.Type);

            // A bool? condition is compared with true, because Condition needs a plain bool test.
            // A null condition therefore counts as false.
            if (test.Type != typeof(bool))
            {
                test = Expression.Equal(test, Expression.Constant(true, test.Type));
            }

            // Condition needs both branches to share one type. For example, a double false branch
            // is converted to double? when the true branch is double?.
            if (ifFalse.Type != ifTrue.Type)
            {
                ifFalse = Expression.Convert(ifFalse, ifTrue.Type);
            }

            return Expression.Condition(test, ifTrue, ifFalse);
        }

        public override Expression VisitIdentifier([NotNull] CalvaVelParser.IdentifierContext context)
        {
            var name = context.Symbol().GetText();

            // The identifier's ValueType from the tree is handed to the logic together with the
            // lambda parameter.
            return _expressionBuilderLogic.IdentifierToExpressionTree(name, context.ValueType, _parameter);
        }

        /// <summary>
        /// Both operands are visited first, and then the operator text from child 1 picks the node.
        /// </summary>
        private Expression BinaryOpLogic(IParseTree context)
        {
            OperatorToken @operator = TokenUtilities.ConvertToOperatorToken(context.GetChild(1).GetText());

            var leftChild = context.GetChild(0);
            var rightChild = context.GetChild(2);

            Expression leftExpression = Visit(leftChild);
            Expression rightExpression = Visit(rightChild);

            // Builds a string comparison only when the left child is an expression typed String,
            // and returns null otherwise. Each comparison case then falls back to its numeric or
            // boolean node through ??.
            Expression BuildStringCompareExpression(int compareValue, bool equal)
            {
                var parentContext = leftChild as CalvaVelParser.ExpressionContext;
                if (parentContext != null && parentContext.ValueType == CalvaVelType.String)
                {
                    var method = typeof(string).GetMethod("CompareTo", new[] { typeof(string) }) ?? throw new NullReferenceException("CompareTo could not be found.");

                    // CompareTo gives any negative or positive number, so its sign is compared.
                    var sign = typeof(Math).GetMethod("Sign", new[] { typeof(int) });
                    // Math.Sign reduces the CompareTo result to -1, 0 or 1, so comparing apple
                    // with banana gives -1.
                    var result = Expression.Call(sign, Expression.Call(leftExpression, method, rightExpression));

                    return
                        equal ?
                        Expression.Equal(result, Expression.Constant(compareValue)) :
                        Expression.NotEqual(result, Expression.Constant(compareValue));
                }

                return null;
            }

            switch (@operator)
            {
                case OperatorToken.Power:
                    return Expression.Power(leftExpression, rightExpression);

                case OperatorToken.Asterisk:
                    return Expression.Multiply(leftExpression, rightExpression);

                case OperatorToken.Slash:
                    return Expression.Divide(leftExpression, rightExpression);

                case OperatorToken.Modulo:
                    return Expression.Modulo(leftExpression, rightExpression);

                case OperatorToken.BinaryPlus:
                    return Expression.Add(leftExpression, rightExpression);

                case OperatorToken.BinaryMinus:
                    return Expression.Subtract(leftExpression, rightExpression);

                case OperatorToken.Concat:
                    return BuildConcatExpression(leftExpression, rightExpression);
                
                case OperatorToken.LessThan:
                    {
                        // Less than checks sign == -1. The bool result is then converted to
                        // _booleanType.
                        var binaryExpression = BuildStringCompareExpression(-1, equal: true) ?? Expression.LessThan(leftExpression, rightExpression);
                        return
                            Expression.Convert(
                                binaryExpression,
                                _booleanType);
                    }

                case OperatorToken.GreaterThan:
                    {
                        // Greater than checks sign == 1, so banana against apple passes.
                        var binaryExpression = BuildStringCompareExpression(1, equal: true) ?? Expression.GreaterThan(leftExpression, rightExpression);
                        return
                            Expression.Convert(
                                binaryExpression,
                                _booleanType);
                    }

                case OperatorToken.LessThanOrEqual:
                    {
                        // Less than or equal is expressed as sign != 1, so equal strings give 0
                        // and pass.
                        var binaryExpression = BuildStringCompareExpression(1, equal: false) ?? Expression.LessThanOrEqual(leftExpression, rightExpression);
                        return Expression.Convert(
                            binaryExpression,
                            _booleanType);
                    }

                case OperatorToken.GreatherThanOrEqual:
                    {
                        // Greater than or equal is expressed as sign != -1.
                        var binaryExpression = BuildStringCompareExpression(-1, equal: false) ?? Expression.GreaterThanOrEqual(leftExpression, rightExpression);
                        return Expression.Convert(
                            binaryExpression,
                            _booleanType);
                    }

                case OperatorToken.NotEquals:
                    {
                        // Not equal checks sign != 0, and Equals below checks sign == 0.
                        var binaryExpression = BuildStringCompareExpression(0, equal: false) ?? Expression.NotEqual(leftExpression, rightExpression);
                        return Expression.Convert(
                            binaryExpression,
                            _booleanType);
                    }

                case OperatorToken.Equals:
                    {
                        var binaryExpression = BuildStringCompareExpression(0, equal: true) ?? Expression.Equal(leftExpression, rightExpression);
                        return Expression.Convert(
                            binaryExpression,
                            _booleanType);
                    }

                // AndAlso and OrElse short-circuit in the built tree, unlike the direct evaluator,
                // and the result is converted to _booleanType.
                case OperatorToken.LogicalAnd:
                    return Expression.Convert(Expression.AndAlso(leftExpression, rightExpression), _booleanType);

                case OperatorToken.LogicalOr:
                    return Expression.Convert(Expression.OrElse(leftExpression, rightExpression), _booleanType);
            }

            throw new InvalidOperationException("Unsupported operator.");
        }

        /// <summary>
        /// string.Concat(object, object) accepts any operand type. Numbers and booleans are boxed
        /// and turned into text by their ToString, and a null operand becomes empty text.
        /// </summary>
        private Expression BuildConcatExpression(Expression leftExpression, Expression rightExpression)
        {
            var method = typeof(string).GetMethod("Concat", new[] { typeof(object), typeof(object) }) ?? throw new NullReferenceException("Concat could not be found.");

            return Expression.Call(method, Expression.Convert(leftExpression, typeof(object)), Expression.Convert(rightExpression, typeof(object)));
        }
    }
}
