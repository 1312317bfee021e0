using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using CalvaVel.Tools.Parser;
using CalvaVel.Tools.Visitors;

namespace CalvaVel.Tools.Evaluator.Visitors
{
    public class EvaluatorVisitor : CalvaVelParserBaseVisitor<ICalvaVelValue>
    {
        private readonly SymbolValueTable _variables;

        public EvaluatorVisitor(SymbolValueTable variables)
        {
            _variables = variables;
        }

        public override ICalvaVelValue VisitParenthesesExpression([NotNull] CalvaVelParser.ParenthesesExpressionContext context)
        {
            return Visit(context.expression());
        }

        public override ICalvaVelValue VisitUnaryOpExpression([NotNull] CalvaVelParser.UnaryOpExpressionContext context)
        {
            string unaryOp = context.GetChild(0).GetText().ToUpper();

            ICalvaVelValue evaluatedValue = Visit(context.expression());

            switch (evaluatedValue)
            {
                case BooleanValue booleanValue:
                    return new BooleanValue
                    {
                        Value = !booleanValue.Value
                    };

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

            throw new System.NotSupportedException("Support more value types of ICalvaVelValue.");
        }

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
            var expressions = context.expression();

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
                case CalvaVelType.Number:
                    return new NumberValue();

                case CalvaVelType.String:
                    return new StringValue { Value = string.Empty };

                default:
                    return new BooleanValue();
            }
        }

        public override ICalvaVelValue VisitIdentifier([NotNull] CalvaVelParser.IdentifierContext context)
        {
            string name = context.Symbol().GetText();

            return _variables[name];
        }

        private ICalvaVelValue BinaryOpLogic(IParseTree context)
        {
            OperatorToken @operator = TokenUtilities.ConvertToOperatorToken(context.GetChild(1).GetText());

            ICalvaVelValue leftValue = Visit(context.GetChild(0));
            ICalvaVelValue rightValue = Visit(context.GetChild(2));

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

        private ICalvaVelValue BinaryNumberOpLogic(NumberValue leftNumber, NumberValue rightNumber, OperatorToken binaryOperator)
        {
            switch (binaryOperator)
            {
                case OperatorToken.BinaryMinus:
                    var result0 = new NumberValue
                    {
                        Value = leftNumber.Value - rightNumber.Value
                    };

                    return result0;

                case OperatorToken.BinaryPlus:
                    var result1 = new NumberValue
                    {
                        Value = leftNumber.Value + rightNumber.Value
                    };

                    return result1;

                case OperatorToken.Power:
                    var result2 = new NumberValue
                    {
                        Value = System.Math.Pow(leftNumber.Value, rightNumber.Value)
                    };

                    return result2;

                case OperatorToken.Asterisk:
                    var result3 = new NumberValue
                    {
                        Value = leftNumber.Value * rightNumber.Value
                    };

                    return result3;

                case OperatorToken.Slash:
                    var result4 = new NumberValue
                    {
                        Value = leftNumber.Value / rightNumber.Value
                    };

                    return result4;

                case OperatorToken.Modulo:
                    var result5 = new NumberValue
                    {
                        Value = leftNumber.Value % rightNumber.Value
                    };

                    return result5;

                case OperatorToken.LessThan:
                    var result6 = new BooleanValue
                    {
                        Value = leftNumber.Value < rightNumber.Value
                    };

                    return result6;

                case OperatorToken.GreaterThan:
                    var result7 = new BooleanValue
                    {
                        Value = leftNumber.Value > rightNumber.Value
                    };

                    return result7;

                case OperatorToken.LessThanOrEqual:
                    var result8 = new BooleanValue
                    {
                        Value = leftNumber.Value <= rightNumber.Value
                    };

                    return result8;

                case OperatorToken.GreatherThanOrEqual:
                    var result9 = new BooleanValue
                    {
                        Value = leftNumber.Value >= rightNumber.Value
                    };

                    return result9;

                case OperatorToken.Equals:
                    var result10 = new BooleanValue
                    {
                        Value = leftNumber.Value == rightNumber.Value
                    };

                    return result10;

                case OperatorToken.NotEquals:
                    var result11 = new BooleanValue
                    {
                        Value = leftNumber.Value != rightNumber.Value
                    };

                    return result11;
            }

            throw new System.NotSupportedException("Add more operators to OperatorToken.");
        }

        private ICalvaVelValue BinaryStringOpLogic(StringValue leftString, StringValue rightString, OperatorToken binaryOperator)
        {
            switch (binaryOperator)
            {
                case OperatorToken.Concat:
                    var result0 = new StringValue
                    {
                        Value = leftString.Value + rightString.Value
                    };

                    return result0;

                case OperatorToken.LessThan:
                    var result1 = new BooleanValue
                    {
                        Value = string.Compare(leftString.Value, rightString.Value) < 0
                    };

                    return result1;

                case OperatorToken.GreaterThan:
                    var result2 = new BooleanValue
                    {
                        Value = string.Compare(leftString.Value, rightString.Value) > 0
                    };

                    return result2;

                case OperatorToken.LessThanOrEqual:
                    var result3 = new BooleanValue
                    {
                        Value = string.Compare(leftString.Value, rightString.Value) <= 0
                    };

                    return result3;

                case OperatorToken.GreatherThanOrEqual:
                    var result4 = new BooleanValue
                    {
                        Value = string.Compare(leftString.Value, rightString.Value) >= 0
                    };

                    return result4;

                case OperatorToken.Equals:
                    var result5 = new BooleanValue
                    {
                        Value = string.Compare(leftString.Value, rightString.Value) == 0
                    };

                    return result5;

                case OperatorToken.NotEquals:
                    var result6 = new BooleanValue
                    {
                        Value = string.Compare(leftString.Value, rightString.Value) != 0
                    };

                    return result6;
            }

            throw new System.NotSupportedException("Add more operators to OperatorToken.");
        }

        private ICalvaVelValue BinaryBooleanOpLogic(BooleanValue leftBoolean, BooleanValue rightBoolean, OperatorToken binaryOperator)
        {
            switch (binaryOperator)
            {
                case OperatorToken.LogicalAnd:
                    var result0 = new BooleanValue
                    {
                        Value = leftBoolean.Value && rightBoolean.Value
                    };

                    return result0;

                case OperatorToken.LogicalOr:
                    var result1 = new BooleanValue
                    {
                        Value = leftBoolean.Value || rightBoolean.Value
                    };

                    return result1;

                case OperatorToken.Equals:
                    var result2 = new BooleanValue
                    {
                        Value = leftBoolean.Value == rightBoolean.Value
                    };

                    return result2;

                case OperatorToken.NotEquals:
                    var result3 = new BooleanValue
                    {
                        Value = leftBoolean.Value != rightBoolean.Value
                    };

                    return result3;
            }

            throw new System.NotSupportedException("Add more operators to OperatorToken.");
        }
    }
}
