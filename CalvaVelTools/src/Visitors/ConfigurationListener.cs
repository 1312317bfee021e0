/*
 * Walks a parse tree as an ANTLR listener and rejects constructs that the supplied configuration
 * disables. It throws a ConfigurationException at the first forbidden node, which ends the walk
 * there. Unverified Perl blocks, function calls, HTML blocks, and If branches with ternary
 * expressions are each tested against a boolean switch. Unary and binary operator nodes are tested
 * against flag sets of enabled operators. Every check runs on entering a node, so an outer
 * construct is rejected before anything nested inside it is examined.
 */
using Antlr4.Runtime.Tree;
using CalvaVel.Tools.Parser;

namespace CalvaVel.Tools.Visitors
{
    public class ConfigurationListener : CalvaVelParserBaseListener
    {
        /// <summary>
        /// Read on every check and never replaced. The listener keeps no other state, so one
        /// instance can walk more than one tree.
        /// </summary>
        private readonly ICalvaVelConfiguration _configuration;

        public ConfigurationListener(ICalvaVelConfiguration configuration)
        {
            _configuration = configuration;
        }

        public override void EnterUnverifiedBlock(CalvaVelParser.UnverifiedBlockContext context)
        {
            if (!_configuration.EnableUnverifiedPerl)
            {
                throw new ConfigurationException(
                    string.Format(ConfigurationException.ConfigErrorFormat,
                        ConfigurationException.UnverifiedFillIn), context);
            }
        }

        public override void EnterFunctionCallExpression(CalvaVelParser.FunctionCallExpressionContext context)
        {
            if (!_configuration.EnableFunctionCalls)
            {
                throw new ConfigurationException(
                    string.Format(ConfigurationException.ConfigErrorFormat,
                        ConfigurationException.FunctionCallsFillIn), context);
            }
        }

        /// <summary>
        /// A ternary expression counts as an If statement, so it is governed by the same
        /// EnableIfStatements switch as a branch.
        /// </summary>
        public override void EnterTernaryExpression(CalvaVelParser.TernaryExpressionContext context)
        {
            if (!_configuration.EnableIfStatements)
            {
                throw new ConfigurationException(
                    string.Format(ConfigurationException.ConfigErrorFormat,
                        ConfigurationException.IfStatementsFillIn), context);
            }
        }

        public override void EnterBranch(CalvaVelParser.BranchContext context)
        {
            if (!_configuration.EnableIfStatements)
            {
                throw new ConfigurationException(
                    string.Format(ConfigurationException.ConfigErrorFormat,
                        ConfigurationException.IfStatementsFillIn), context);
            }
        }

        public override void EnterHtmlBlock(CalvaVelParser.HtmlBlockContext context)
        {
            if (!_configuration.EnableHtmlBlocks)
            {
                throw new ConfigurationException(
                    string.Format(ConfigurationException.ConfigErrorFormat,
                        ConfigurationException.HtmlBlocksFillIn), context);
            }
        }

        /// <summary>
        /// All seven binary precedence levels go through BinaryHelper, because each of their nodes
        /// holds its operator at the same child position.
        /// </summary>
        public override void EnterSixthLevelBinaryOpExpression(
            CalvaVelParser.SixthLevelBinaryOpExpressionContext context)
        {
            BinaryHelper(context);
        }

        public override void EnterFifthLevelBinaryOpExpression(
            CalvaVelParser.FifthLevelBinaryOpExpressionContext context)
        {
            BinaryHelper(context);
        }

        public override void EnterFourthLevelBinaryOpExpression(
            CalvaVelParser.FourthLevelBinaryOpExpressionContext context)
        {
            BinaryHelper(context);
        }

        public override void EnterThirdLevelBinaryOpExpression(
            CalvaVelParser.ThirdLevelBinaryOpExpressionContext context)
        {
            BinaryHelper(context);
        }

        public override void EnterSecondLevelBinaryOpExpression(
            CalvaVelParser.SecondLevelBinaryOpExpressionContext context)
        {
            BinaryHelper(context);
        }

        public override void EnterFirstLevelBinaryOpExpression(
            CalvaVelParser.FirstLevelBinaryOpExpressionContext context)
        {
            BinaryHelper(context);
        }

        public override void EnterZeroLevelBinaryOpExpression(
            CalvaVelParser.ZeroLevelBinaryOpExpressionContext context)
        {
            BinaryHelper(context);
        }

        public override void EnterUnaryOpExpression(CalvaVelParser.UnaryOpExpressionContext context)
        {
            // The operator of a unary expression is its first child; for example, in '-5' the text
            // checked is '-'.
            CheckOperator(context, context.GetChild(0).GetText(), true);
        }

        private void BinaryHelper(IParseTree context)
        {
            // Takes child 1 as the operator, relying on each binary node being laid out as left
            // operand, operator, right operand. For 'a + b' the text checked is '+'.
            CheckOperator(context, context.GetChild(1).GetText(), false);
        }

        private void CheckOperator(IParseTree context, string operatorText, bool unary)
        {
            // Maps the operator text to a value of the flags enum used by the configuration, so
            // that HasFlag can test whether that bit is among the enabled ones.
            var configToken = TokenUtilities.ConvertToOperatorToken(operatorText);
            // Unary and binary operators are enabled separately. The same symbol, such as '-', can
            // therefore be allowed in one role and refused in the other.
            var token = unary
                ? _configuration.EnabledUnaryOperators
                : _configuration.EnabledBinaryOperators;
            // If the binary set enables only '*', then for 'a + b' this test fails. The thrown
            // message becomes "'+' Operators are not allowed in this field.", with its region set
            // to the whole expression node.
            if (!token.HasFlag(configToken))
            {
                throw new ConfigurationException(
                    string.Format(ConfigurationException.ConfigOperatorFormat, operatorText), context);
            }
        }
    }
}
