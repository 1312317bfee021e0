/*
 * Evaluates a parsed expression straight to a value instead of building an expression tree.
 * Literals become NumberValue, StringValue or BooleanValue objects, and identifiers are read from
 * the SymbolValueTable passed in. Every binary precedence level goes through one dispatcher, which
 * evaluates both operands and then picks a numeric, string or boolean handler from the left
 * value's runtime type. The right operand is cast to the left's class, so mixed operand types fail
 * with InvalidCastException. Unknown value types or operators throw NotSupportedException.
 */
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using CalvaVel.Tools.Parser;
using CalvaVel.Tools.Visitors;

namespace CalvaVel.Tools.Evaluator.Visitors
{
    public class EvaluatorVisitor : CalvaVelParserBaseVisitor<ICalvaVelValue>
    {
        /// <summary>
        /// Supplies the values that identifiers resolve to. This visitor only looks names up in it
        /// and never adds to it.
        /// </summary>
        private readonly SymbolValueTable _variables;

        public EvaluatorVisitor(SymbolValueTable variables)
        {
            _variables = variables;
        }

        /// <summary>
        /// Parentheses only group, so the inner value is returned as it is.
        /// </summary>
        public override ICalvaVelValue VisitParenthesesExpression([NotNull] CalvaVelParser.ParenthesesExpressionContext context)
        {
            return Visit(context.expression());
        }

        public override ICalvaVelValue VisitUnaryOpExpression([NotNull] CalvaVelParser.UnaryOpExpressionContext context)
        {
            // The operator text is upper-cased before it is mapped, and only the number branch
            // consults it.
            string unaryOp = context.GetChild(0).GetText().ToUpper();

            ICalvaVelValue evaluatedValue = Visit(context.expression());

            switch (evaluatedValue)
            {
                // A boolean operand is inverted without checking the operator text, so true
                // becomes false.
                case BooleanValue booleanValue:
                    return new BooleanValue
                    {
                        Value = !booleanValue.Value
                    };

                // Numbers are negated only for UnaryMinus, so 4 becomes -4. Any other operator
                // returns the operand's own instance unchanged.
                case NumberValue numberValue:
                    if (TokenUtilities.ConvertToOperatorToken(unaryOp) == OperatorToken.UnaryMinus)
                    {
                        return new NumberValue
                        {
                            Value = -numberValue.Value
                        };
                    }

                    return numberValue;
            }

            // Reached for string operands and any other value type.
            throw new System.NotSupportedException("Support more value types of ICalvaVelValue.");
        }

        /// <summary>
        /// Grouping is already fixed by the shape of the tree, so each of the seven precedence
        /// levels evaluates the same way through the shared handler.
        /// </summary>
        public override ICalvaVelValue VisitSixthLevelBinaryOpExpression([NotNull] CalvaVelParser.SixthLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context);
        }

        public override ICalvaVelValue VisitFifthLevelBinaryOpExpression([NotNull] CalvaVelParser.FifthLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context);
        }

        public override ICalvaVelValue VisitFourthLevelBinaryOpExpression([NotNull] CalvaVelParser.FourthLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context);
        }

        public override ICalvaVelValue VisitThirdLevelBinaryOpExpression([NotNull] CalvaVelParser.ThirdLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context);
        }

        public override ICalvaVelValue VisitSecondLevelBinaryOpExpression([NotNull] CalvaVelParser.SecondLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context);
        }

        public override ICalvaVelValue VisitFirstLevelBinaryOpExpression([NotNull] CalvaVelParser.FirstLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context);
        }

        public override ICalvaVelValue VisitZeroLevelBinaryOpExpression([NotNull] CalvaVelParser.ZeroLevelBinaryOpExpressionContext context)
        {
            return BinaryOpLogic(context);
        }

        public override ICalvaVelValue VisitNumberLiteral([NotNull] CalvaVelParser.NumberLiteralContext context)
        {
            // The token text is converted by TokenUtilities, and the result is stored as a double.
            string tokenValue = context.NumberToken().GetText();
                
            return new NumberValue
            {
                Value = TokenUtilities.ConvertNumberLiteral(tokenValue)
            };
        }

        public override ICalvaVelValue VisitStringLiteral([NotNull] CalvaVelParser.StringLiteralContext context)
        {
            string tokenValue = TokenUtilities.ConvertStringLiteral(context.StringToken().GetText());

            return new StringValue
            {
                Value = tokenValue
            };
        }
    
        public override ICalvaVelValue VisitBooleanLiteral([NotNull] CalvaVelParser.BooleanLiteralContext context)
        {
            string tokenValue = context.BooleanToken().GetText();

            return new BooleanValue
            {
                Value = TokenUtilities.ConvertBooleanLiteral(tokenValue)
            };
        }

        public override ICalvaVelValue VisitTernaryExpression([NotNull] CalvaVelParser.TernaryExpressionContext context)
        {
            // The children are the condition, the true branch and an optional false branch, so
            // there are two or three expressions.
            var expressions = context.expression();

            // The condition must evaluate to a BooleanValue, and any other value throws
            // InvalidCastException. Only the chosen branch is evaluated.
            if (((BooleanValue)Visit(expressions[0])).Value)
            {
                return Visit(expressions[1]);
            }

            if (expressions.Length == 3)
            {
                return Visit(expressions[2]);
            }

            // Without a false expression the result is the empty value of the true expression's type.
            switch (expressions[1].ValueType)
            {
                // A fresh NumberValue has Value 0.
                case CalvaVelType.Number:
                    return new NumberValue();

                case CalvaVelType.String:
                    return new StringValue { Value = string.Empty };

                // Boolean, and any type other than Number or String, falls back to false.
                default:
                    return new BooleanValue();
            }
        }

        public override ICalvaVelValue VisitIdentifier([NotNull] CalvaVelParser.IdentifierContext context)
        {
            // The table lookup ignores letter case, and an undefined name throws
            // KeyNotFoundException from the dictionary. The stored instance itself is returned,
            // not a copy.
            string name = context.Symbol().GetText();

            return _variables[name];
        }

        /// <summary>
        /// Children 0, 1 and 2 are the left operand, the operator text and the right operand. Both
        /// operands are evaluated before dispatch, so LogicalAnd and LogicalOr never short-circuit:
        /// the right side runs even when the left side already decides the result.
        /// </summary>
        private ICalvaVelValue BinaryOpLogic(IParseTree context)
        {
            OperatorToken @operator = TokenUtilities.ConvertToOperatorToken(context.GetChild(1).GetText());

            ICalvaVelValue leftValue = Visit(context.GetChild(0));
            ICalvaVelValue rightValue = Visit(context.GetChild(2));

            // Dispatch looks at the left value only. A number on the left with a string on the
            // right throws InvalidCastException at the cast.
            switch (leftValue)
            {
                case NumberValue leftNumber:
                    return BinaryNumberOpLogic(leftNumber, (NumberValue)rightValue, @operator);

                case StringValue leftString:
                    return BinaryStringOpLogic(leftString, (StringValue)rightValue, @operator);

                case BooleanValue leftBoolean:
                    return BinaryBooleanOpLogic(leftBoolean, (BooleanValue)rightValue, @operator);
            }

            throw new System.NotSupportedException("Add more value types to ICalvaVelValue.");
        }

        /// <summary>
        /// Arithmetic follows double rules, so division by zero yields infinity or NaN instead of
        /// throwing. For example, 1 / 0 is positive infinity and 0 / 0 is NaN.
        /// </summary>
        private ICalvaVelValue BinaryNumberOpLogic(NumberValue leftNumber, NumberValue rightNumber, OperatorToken binaryOperator)
        {
            switch (binaryOperator)
            {
                case OperatorToken.BinaryMinus:
                    return new NumberValue
                    {
                        Value = leftNumber.Value - rightNumber.Value
                    };

                case OperatorToken.BinaryPlus:
                    return new NumberValue
                    {
                        Value = leftNumber.Value + rightNumber.Value
                    };

                // Math.Pow, so 2 and 10 give 1024.
                case OperatorToken.Power:
                    return new NumberValue
                    {
                        Value = System.Math.Pow(leftNumber.Value, rightNumber.Value)
                    };

                case OperatorToken.Asterisk:
                    return new NumberValue
                    {
                        Value = leftNumber.Value * rightNumber.Value
                    };

                case OperatorToken.Slash:
                    return new NumberValue
                    {
                        Value = leftNumber.Value / rightNumber.Value
                    };

                // The C# double remainder keeps the dividend's sign: 7 % 3 is 1 and -7 % 3 is -1.
                case OperatorToken.Modulo:
                    return new NumberValue
                    {
                        Value = leftNumber.Value % rightNumber.Value
                    };

                case OperatorToken.LessThan:
                    return new BooleanValue
                    {
                        Value = leftNumber.Value < rightNumber.Value
                    };

                case OperatorToken.GreaterThan:
                    return new BooleanValue
                    {
                        Value = leftNumber.Value > rightNumber.Value
                    };

                case OperatorToken.LessThanOrEqual:
                    return new BooleanValue
                    {
                        Value = leftNumber.Value <= rightNumber.Value
                    };

                case OperatorToken.GreatherThanOrEqual:
                    return new BooleanValue
                    {
                        Value = leftNumber.Value >= rightNumber.Value
                    };

                // This is an exact double comparison, so 0.1 + 0.2 compared with 0.3 is false.
                case OperatorToken.Equals:
                    return new BooleanValue
                    {
                        Value = leftNumber.Value == rightNumber.Value
                    };

                case OperatorToken.NotEquals:
                    return new BooleanValue
                    {
                        Value = leftNumber.Value != rightNumber.Value
                    };
            }

            throw new System.NotSupportedException("Add more operators to OperatorToken.");
        }

        /// <summary>
        /// Only Concat and the six comparisons apply to strings. Arithmetic operators on two
        /// strings throw NotSupportedException.
        /// </summary>
        private ICalvaVelValue BinaryStringOpLogic(StringValue leftString, StringValue rightString, OperatorToken binaryOperator)
        {
            switch (binaryOperator)
            {
                // A null operand is concatenated as empty text.
                case OperatorToken.Concat:
                    return new StringValue
                    {
                        Value = leftString.Value + rightString.Value
                    };

                // string.Compare uses the current culture, so ordering follows culture rules
                // rather than raw character codes. A null sorts before any non-null string.
                case OperatorToken.LessThan:
                    return new BooleanValue
                    {
                        Value = string.Compare(leftString.Value, rightString.Value) < 0
                    };

                case OperatorToken.GreaterThan:
                    return new BooleanValue
                    {
                        Value = string.Compare(leftString.Value, rightString.Value) > 0
                    };

                case OperatorToken.LessThanOrEqual:
                    return new BooleanValue
                    {
                        Value = string.Compare(leftString.Value, rightString.Value) <= 0
                    };

                case OperatorToken.GreatherThanOrEqual:
                    return new BooleanValue
                    {
                        Value = string.Compare(leftString.Value, rightString.Value) >= 0
                    };

                // Equality also goes through the culture comparison, so two strings count as equal
                // whenever the culture treats them as equal.
                case OperatorToken.Equals:
                    return new BooleanValue
                    {
                        Value = string.Compare(leftString.Value, rightString.Value) == 0
                    };

                case OperatorToken.NotEquals:
                    return new BooleanValue
                    {
                        Value = string.Compare(leftString.Value, rightString.Value) != 0
                    };
            }

            throw new System.NotSupportedException("Add more operators to OperatorToken.");
        }

        /// <summary>
        /// Both values are already evaluated here. Ordering comparisons are not defined for
        /// booleans and throw NotSupportedException.
        /// </summary>
        private ICalvaVelValue BinaryBooleanOpLogic(BooleanValue leftBoolean, BooleanValue rightBoolean, OperatorToken binaryOperator)
        {
            switch (binaryOperator)
            {
                case OperatorToken.LogicalAnd:
                    return new BooleanValue
                    {
                        Value = leftBoolean.Value && rightBoolean.Value
                    };

                case OperatorToken.LogicalOr:
                    return new BooleanValue
                    {
                        Value = leftBoolean.Value || rightBoolean.Value
                    };

                case OperatorToken.Equals:
                    return new BooleanValue
                    {
                        Value = leftBoolean.Value == rightBoolean.Value
                    };

                case OperatorToken.NotEquals:
                    return new BooleanValue
                    {
                        Value = leftBoolean.Value != rightBoolean.Value
                    };
            }

            throw new System.NotSupportedException("Add more operators to OperatorToken.");
        }
    }
}
