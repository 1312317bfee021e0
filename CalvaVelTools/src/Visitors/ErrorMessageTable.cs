/*
 * Turns the text of the token where parsing failed into a user-facing error message. A fixed table
 * covers quotes, parentheses, the underscore and each operator; most entries are built from shared
 * formats filled with the operand type that operator expects. Text not found in the table falls to
 * culture-aware checks for the decimal and list separators, and finally to ParseException's
 * generic syntax message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CalvaVel.Tools.Visitors
{
    public class ErrorMessageTable
    {
        /// <summary>
        /// Operand-type words substituted as the {1} argument of the operator formats, for example
        /// "'*' can only be used between two numeric expressions.".
        /// </summary>
        internal const string NumericFillIn = "numeric";
        internal const string StringFillIn = "string";
        internal const string BooleanFillIn = "boolean";

        internal const string UnderscoreMessage =
            "'_' can only be used in variable names, question names, and function names. '_' can't be the first character of a variable name, question name, or function name.";

        internal const string UnclosedStringMessage = "A string has unclosed quotes.";
        internal const string UnclosedParenthesesMessage = "A script has unclosed parentheses.";
        internal const string ClosingParenthesisBeforeOpenMessage = "A script is missing a '('.";

        internal const string UnaryBeforeFormat =
            "'{0}' can only be used before a {1} expression";

        internal const string OperatorBeforeOrBetweenFormat =
            "'{0}' can only be used before a {1} expression or between two {1} expressions.";

        internal const string BinaryBetweenFormat =
            "'{0}' can only be used between two {1} expressions.";

        /// <summary>
        /// Comparison operators take no type word, since they accept any type as long as both sides
        /// match.
        /// </summary>
        internal const string ComparisonBetweenFormat =
            "'{0}' can only be used between two expressions of the same type (e.g., between two strings).";

        internal const string InvalidEqualToOperatorMessage =
            "'==' is not a valid comparison operator. Use '=' instead.";

        internal const string ListSeparatorBetweenArgumentsFormat =
            "'{0}' can only be used in between function call arguments.";

        internal const string DecimalSeparatorInNumberFormat =
            "'{0}' can only be used as a decimal point in a number.";

        /// <summary>
        /// Keys compare case-insensitively under the invariant culture, so 'not', 'Not' and 'NOT'
        /// all reach the NOT entry. Messages are formatted once, when the class is first used. '=='
        /// has its own entry that points the user to '='. ParseException strips whitespace before
        /// the lookup, so a two-token text such as '( ,' arrives as '(,' and matches that key.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, string> Table = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
        {
            {"\"", UnclosedStringMessage},
            {"(", UnclosedParenthesesMessage},
            {")", ClosingParenthesisBeforeOpenMessage},
            {"_", UnderscoreMessage},
            {"NOT", string.Format(UnaryBeforeFormat, "NOT", BooleanFillIn)},
            {"-", string.Format(OperatorBeforeOrBetweenFormat, "-", NumericFillIn)},
            {"+", string.Format(OperatorBeforeOrBetweenFormat, "+", NumericFillIn)},
            {"*", string.Format(BinaryBetweenFormat, "*", NumericFillIn)},
            {"/", string.Format(BinaryBetweenFormat, "/", NumericFillIn)},
            {"^", string.Format(BinaryBetweenFormat, "^", NumericFillIn)},
            {"MOD", string.Format(BinaryBetweenFormat, "MOD", NumericFillIn)},
            {"&", string.Format(BinaryBetweenFormat, "&", StringFillIn)},
            {"AND", string.Format(BinaryBetweenFormat, "AND", BooleanFillIn)},
            {"OR", string.Format(BinaryBetweenFormat, "OR", BooleanFillIn)},
            {"<", string.Format(ComparisonBetweenFormat, "<")},
            {">", string.Format(ComparisonBetweenFormat, ">")},
            {"<=", string.Format(ComparisonBetweenFormat, "<=")},
            {">=", string.Format(ComparisonBetweenFormat, ">=")},
            {"<>", string.Format(ComparisonBetweenFormat, "<>")},
            {"=", string.Format(ComparisonBetweenFormat, "=")},
            {"!=", string.Format(ComparisonBetweenFormat, "!=")},
            {"==", InvalidEqualToOperatorMessage},
            {"(,", string.Format(ParseException.ExpressionExpectedBeforeTokenFormat, ",")}
        };

        public static string GetMessage(string offendingToken, CultureInfo cultureInfo)
        {
            // The order of the tests matters. A table hit wins first. Next, text that
            // TokenUtilities treats as the culture's decimal separator gets the decimal-point
            // message. Only after that is the list-separator test tried, so a character that is
            // both would get the decimal message. Anything left gets "The syntax is incorrect
            // near: '...'.".
            return Table.ContainsKey(offendingToken)
                ? Table[offendingToken]
                : TokenUtilities.IsDecimalSeparator(offendingToken, cultureInfo)
                    ? string.Format(DecimalSeparatorInNumberFormat, offendingToken)
                    : TokenUtilities.IsListSeparator(offendingToken, cultureInfo)
                        ? string.Format(ListSeparatorBetweenArgumentsFormat, offendingToken)
                        : string.Format(ParseException.DefaultTokenFormat, offendingToken);
        }
    }
}
