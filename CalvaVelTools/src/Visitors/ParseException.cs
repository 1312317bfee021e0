/*
 * Builds a readable syntax error from the token where parsing failed, optionally together with the
 * rule context being parsed at that moment. With a context, specific rules are tried first:
 * neighbouring words that look like an unquoted string, If-only keywords used outside an If, and
 * unfinished constructs of known kinds. Each of these rules also narrows Region to the part of the
 * script involved. When none applies, the message comes from ErrorMessageTable using the token
 * text, and Region falls back to the failing token. The culture passed in decides which characters
 * count as decimal and list separators.
 */
using System;
using System.Globalization;
using Antlr4.Runtime;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using CalvaVel.Tools.Parser;

namespace CalvaVel.Tools.Visitors
{
    public class ParseException : CalvaVelException
    {
        internal const string ExpressionExpectedAfterTokenFormat =
            "Expression expected after '{0}'.";

        internal const string ExpressionExpectedBeforeTokenFormat =
            "Expression expected before '{0}'.";

        internal const string DefaultTokenFormat =
            "The syntax is incorrect near: '{0}'.";

        internal const string ClosingParenthesisExpectedMessage = "A script is missing a ')'.";

        internal const string ExpectedIfFormat =
            "'{0}' keyword is only allowed in If, Else If, and Else statements.";

        internal const string ExpectedConditionAfterIfMessage = "Condition expression needed after If.";

        internal const string ExpectedBlockMessage =
            "Code block needed after If, Else If, and Else statements.";

        /// <summary>
        /// {0} and {1} receive the friendly names of two neighbouring tokens, the end of the rule
        /// context first and the failing token second.
        /// </summary>
        internal const string PossibleStringFormat =
            "{0} cannot be next to {1}. If you meant to type a string, surround it with '\"'.";

        /// <summary>
        /// Filled with a content word plus the begin and end keywords, giving for example "Html
        /// must be separated from 'Begin Html' and 'End Html' keywords by whitespace ...".
        /// </summary>
        internal const string SeparatedByWhitespaceFormat =
            "{0} must be separated from '{1}' and '{2}' keywords by whitespace (i.e., space, new line, or tab).";

        internal const string PerlFillin = "Perl";
        internal const string BeginUnverifiedPerlFillin = "Begin Unverified Perl";
        internal const string EndUnverifiedPerlFillin = "End Unverified";
        internal const string HtmlFillin = "Html";
        internal const string BeginHtmlFillin = "Begin Html";
        internal const string EndHtmlFillin = "End Html";

        /// <summary>
        /// Assigned before any message is built, because the table lookup and the function-call
        /// case both depend on it.
        /// </summary>
        private readonly CultureInfo _cultureInfo;

        /// <summary>
        /// No message is passed to the base constructor. Message is overridden instead and computed
        /// here from the token and context.
        /// </summary>
        public ParseException(IToken token, CultureInfo cultureInfo, ParserRuleContext ruleContext = null)
        {
            _cultureInfo = cultureInfo;
            if (ruleContext != null)
            {
                // The context rules return null when nothing specific applies, so the token-only
                // table lookup serves as the fallback.
                Message = GetMessage(ruleContext, token) ?? GetMessage(token);
            }
            else
            {
                Message = GetMessage(token);
            }

            // This test comes after the message is built, because the context rules may already
            // have set a narrower or wider region. Only when none did does the failing token alone
            // mark the region.
            if (Region == null)
            {
                Region = new ScriptRegion(token);
            }
        }

        public override string Message { get; }

        private string GetMessage(IToken token)
        {
            // Whitespace is removed before the lookup, so padded token text still matches a table
            // key, and '( ,' becomes '(,'.
            return ErrorMessageTable.GetMessage(Regex.Replace(token.Text, @"\s+", ""), _cultureInfo);
        }

        [SuppressMessage("ReSharper", "PossibleInvalidCastExceptionInForeachLoop",
            Justification = "Only 1 context is used at a time.")]
        [SuppressMessage("ReSharper", "PossibleInvalidCastException",
            Justification = "Only 1 context is used at a time.")]
        [SuppressMessage("ReSharper", "UsePatternMatching",
            Justification = "Readability.")]
        private string GetMessage(ParserRuleContext ruleContext, IToken token)
        {
            string result = null;
            // Three pairings suggest text typed without quotes. The first is the context's last
            // token and the failing token both being possible string content. The second is a
            // keyword failing right after an operator token. The third is an operator token
            // failing right after a keyword.
            if (((TokenUtilities.IsPossibleStringContent(token)) &&
                 (TokenUtilities.IsPossibleStringContent(ruleContext.Stop))) ||
                (TokenUtilities.IsKeyword(token) && TokenUtilities.IsOperatorToken(ruleContext.Stop)) ||
                (TokenUtilities.IsKeyword(ruleContext.Stop) && TokenUtilities.IsOperatorToken(token)))
            {
                result = string.Format(PossibleStringFormat, TokenUtilities.GetTokenFriendlyName(ruleContext.Stop), TokenUtilities.GetTokenFriendlyName(token));
                // The region spans from the context's last token to the failing token, so both
                // neighbouring words are highlighted.
                Region = new ScriptRegion(ruleContext.Stop, token);
            }
            else if (TokenUtilities.IsOnlyValidInIfStatements(token.Text) &&
                     ((!(ruleContext is CalvaVelParser.IfBranchContext)) &&
                      (!(ruleContext is CalvaVelParser.ElseIfBranchContext)) &&
                      (!(ruleContext is CalvaVelParser.ElseBranchContext)) &&
                      (!(ruleContext is CalvaVelParser.BranchContext))))
            {
                result = string.Format(ExpectedIfFormat, token.Text);
            }
            else
            {
                // Each case names what the unfinished construct lacks and sets Region to the whole
                // construct. A context with no matching case leaves the result null, so the table
                // message is used.
                switch (ruleContext)
                {
                    case CalvaVelParser.ParenthesesExpressionContext parenthesesExpressionContext:
                        result = ClosingParenthesisExpectedMessage;
                        Region = new ScriptRegion(parenthesesExpressionContext);
                        break;
                    case CalvaVelParser.UnaryOpExpressionContext unaryOpExpressionContext:
                        result = string.Format(ExpressionExpectedAfterTokenFormat, unaryOpExpressionContext.GetChild(0).GetText());
                        Region = new ScriptRegion(unaryOpExpressionContext);
                        break;
                    // In the binary cases the operator is what lacks a right operand; a context 'a
                    // +' yields "Expression expected after '+'.". Levels four and two read the
                    // operator as child 1, the position ConfigurationListener also relies on.
                    case CalvaVelParser.SixthLevelBinaryOpExpressionContext sixthLevelBinaryOpExpressionContext:
                        result = string.Format(ExpressionExpectedAfterTokenFormat,
                            sixthLevelBinaryOpExpressionContext.SixthLevelBinaryOperator().GetText());
                        Region = new ScriptRegion(sixthLevelBinaryOpExpressionContext);
                        break;
                    case CalvaVelParser.FifthLevelBinaryOpExpressionContext fifthLevelBinaryOpExpressionContext:
                        result = string.Format(ExpressionExpectedAfterTokenFormat,
                            fifthLevelBinaryOpExpressionContext.FifthLevelBinaryOperator().GetText());
                        Region = new ScriptRegion(fifthLevelBinaryOpExpressionContext);
                        break;
                    case CalvaVelParser.FourthLevelBinaryOpExpressionContext fourthLevelBinaryOpExpressionContext:
                        result = string.Format(ExpressionExpectedAfterTokenFormat,
                            fourthLevelBinaryOpExpressionContext.GetChild(1).GetText());
                        Region = new ScriptRegion(fourthLevelBinaryOpExpressionContext);
                        break;
                    case CalvaVelParser.ThirdLevelBinaryOpExpressionContext thirdLevelBinaryOpExpressionContext:
                        result = string.Format(ExpressionExpectedAfterTokenFormat,
                            thirdLevelBinaryOpExpressionContext.ThirdLevelBinaryOperator().GetText());
                        Region = new ScriptRegion(thirdLevelBinaryOpExpressionContext);
                        break;
                    case CalvaVelParser.SecondLevelBinaryOpExpressionContext secondLevelBinaryOpExpressionContext:
                        result = string.Format(ExpressionExpectedAfterTokenFormat,
                            secondLevelBinaryOpExpressionContext.GetChild(1).GetText());
                        Region = new ScriptRegion(secondLevelBinaryOpExpressionContext);
                        break;
                    case CalvaVelParser.FirstLevelBinaryOpExpressionContext firstLevelBinaryOpExpressionContext:
                        result = string.Format(ExpressionExpectedAfterTokenFormat,
                            firstLevelBinaryOpExpressionContext.FirstLevelBinaryOperator().GetText());
                        Region = new ScriptRegion(firstLevelBinaryOpExpressionContext);
                        break;
                    case CalvaVelParser.ZeroLevelBinaryOpExpressionContext zeroLevelBinaryOpExpressionContext:
                        result = string.Format(ExpressionExpectedAfterTokenFormat,
                            zeroLevelBinaryOpExpressionContext.ZeroLevelBinaryOperator().GetText());
                        Region = new ScriptRegion(zeroLevelBinaryOpExpressionContext);
                        break;
                    case CalvaVelParser.FunctionCallExpressionContext functionCallExpressionContext:
                        // The flattened call text decides the message. Text ending in the
                        // culture's list separator lacks its next argument; for example, with ';'
                        // as separator, 'Sum(1;' gives "Expression expected after ';'.". Text not
                        // ending in ')' lacks its close. A call that ends properly falls through
                        // with a null result.
                        var text = functionCallExpressionContext.GetText();
                        if (TokenUtilities.EndsWithListSeparator(text, _cultureInfo))
                        {
                            result = string.Format(ExpressionExpectedAfterTokenFormat,
                                _cultureInfo.TextInfo.ListSeparator);
                            Region = new ScriptRegion(functionCallExpressionContext);
                        }
                        else if (!TokenUtilities.EndsWithClosingParenthesis(text))
                        {
                            result = ClosingParenthesisExpectedMessage;
                            Region = new ScriptRegion(functionCallExpressionContext);
                        }

                        break;
                    case CalvaVelParser.IfBranchContext ifBranchContext:
                        // If and Else If share GetConditionBranchMessage, which can return null.
                        // Else takes no condition, so it always reports a missing block.
                        result = GetConditionBranchMessage(ifBranchContext);
                        break;
                    case CalvaVelParser.ElseIfBranchContext elseIfBranchContext:
                        result = GetConditionBranchMessage(elseIfBranchContext);
                        break;
                    case CalvaVelParser.ElseBranchContext elseBranchContext:
                        result = ExpectedBlockMessage;
                        Region = new ScriptRegion(elseBranchContext);
                        break;
                    // Failures inside HTML or Perl regions are put down to missing whitespace
                    // around the begin and end keywords. Perl text and the unverified block both
                    // produce the same Perl message.
                    case CalvaVelParser.HtmlBlockContext htmlBlockContext:
                        result = string.Format(SeparatedByWhitespaceFormat, HtmlFillin, BeginHtmlFillin, EndHtmlFillin);
                        Region = new ScriptRegion(htmlBlockContext);
                        break;
                    case CalvaVelParser.PerlTextContext perlTextContext:
                        result = string.Format(SeparatedByWhitespaceFormat, PerlFillin, BeginUnverifiedPerlFillin, EndUnverifiedPerlFillin);
                        Region = new ScriptRegion(perlTextContext);
                        break;
                    case CalvaVelParser.UnverifiedBlockContext unverifiedBlockContext:
                        result = string.Format(SeparatedByWhitespaceFormat, PerlFillin,
                            BeginUnverifiedPerlFillin, EndUnverifiedPerlFillin);
                        Region = new ScriptRegion(unverifiedBlockContext);
                        break;
                }
            }

            return result;
        }

        private string GetConditionBranchMessage(ParserRuleContext context)
        {
            // Decides what an If or Else If lacks from its flattened text. The '(' test runs
            // first, so text with neither '(' nor an opening brace reports the missing condition.
            // Text with a '(' but no brace reports the missing block.
            var text = context.GetText();
            string result = null;
            if (TokenUtilities.IndexOfOpeningParenthesis(text) == -1)
            {
                result = ExpectedConditionAfterIfMessage;
            }
            else if (TokenUtilities.IndexOfOpeningBrace(text) == -1)
            {
                result = ExpectedBlockMessage;
            }

            // Region changes only when a message was found. Otherwise it is left as it was, and
            // the constructor may still set it to the token.
            if (!string.IsNullOrEmpty(result))
            {
                Region = new ScriptRegion(context);
            }

            return result;
        }
    }
}
