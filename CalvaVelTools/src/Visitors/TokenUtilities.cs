using Antlr4.Runtime;
using CalvaVel.Tools.Parser;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CalvaVel.Tools.Visitors
{
    /// <summary>
    /// Additional helper functions to evaluate a CalvaVel token and work with it
    /// </summary>
    public static class TokenUtilities
    {
        #region Class Variables

        /// <summary>
        /// A string comparer ignoring the case for CalvaVel symbols
        /// </summary>
        public static StringComparer StringComparer { get; } = StringComparer.InvariantCultureIgnoreCase;

        /// <summary>
        /// The comparison that match <see cref="StringComparer"/>
        /// </summary>
        public static StringComparison StringComparison { get; set; } = StringComparison.InvariantCultureIgnoreCase;

        /// <summary>
        /// Collection of Operator Text to Operators
        /// </summary>
        /// <remarks>
        /// Can be used to access the Token enum.
        /// Don't include every possible Operator, just the ones that we can use
        /// </remarks>
        private static readonly IReadOnlyDictionary<string, OperatorToken> Operators = new Dictionary<string, OperatorToken>(StringComparer)
        {
            {NotOperator,           OperatorToken.NotOperator},
            {PlusOperator,          OperatorToken.PlusOperator},
            {MinusOperator,         OperatorToken.MinusOperator},
            {PowerOperator,         OperatorToken.PowerOperator},
            {MultOperator,          OperatorToken.MultOperator},
            {DivisionOperator,      OperatorToken.DivisionOperator},
            {ModOperator,           OperatorToken.ModOperator},
            {ConcatOperator,        OperatorToken.ConcatOperator},
            {AndOperator,           OperatorToken.AndOperator},
            {OrOperator,            OperatorToken.OrOperator},
            {LessThanOperator,      OperatorToken.LessThanOperator},
            {GreaterThanOperator,   OperatorToken.GreaterThanOperator},
            {LessThanEqualOperator, OperatorToken.LessThanEqualOperator},
            {GreaterThanEqualOperator, OperatorToken.GreaterThanEqualOperator},
            {EqualOperator,         OperatorToken.EqualOperator},
            {NotEqualOperator,      OperatorToken.NotEqualOperator},
            {DiamondOperator,       OperatorToken.NotEqualOperator}
        };

        #endregion Class Variables

        #region Unary Operators

        /// <summary>
        /// Unary Number Operators
        /// </summary>
        private static readonly HashSet<string> NumberUnaryOperators = new HashSet<string>(StringComparer)
        { PlusOperator, MinusOperator };

        private const string NotOperator = "NOT";
        private const string PlusOperator = "+";
        private const string MinusOperator = "-";

        #endregion Unary Operators

        #region Binary Operators

        /// <summary>
        /// Binary Number Operators
        /// </summary>
        private static readonly HashSet<string> NumberBinaryOperators = new HashSet<string>(StringComparer)
        { PowerOperator, ModOperator, DivisionOperator, MultOperator, PlusOperator, MinusOperator };

        private const string PowerOperator = "^";
        private const string MultOperator = "*";
        private const string DivisionOperator = "/";
        private const string ModOperator = "MOD";
        private const string ConcatOperator = "&";

        private static readonly HashSet<string> BooleanBinaryOperators = new HashSet<string>(StringComparer)
        { AndOperator, OrOperator };

        private const string AndOperator = "AND";
        private const string OrOperator = "OR";

        private const string LessThanOperator = "<";
        private const string GreaterThanOperator = ">";
        private const string LessThanEqualOperator = "<=";
        private const string GreaterThanEqualOperator = ">=";

        private const string EqualOperator = "=";
        private const string NotEqualOperator = "!=";
        private const string DiamondOperator = "<>";

        #endregion Binary Operators

        #region Booleans

        private const string TrueLiteral = "TRUE";
        private const string FalseLiteral = "FALSE";

        #endregion Booleans

        #region Conditionals

        private const string ElseKeyword = "else";

        #endregion Conditionals

        #region Symbols

        private const string OpeningParenthesis = "(";
        private const string ClosingParenthesis = ")";
        private const string OpeningBrace = "{";
        private const char VariableSeparator = '.';

        #endregion Symbols

        #region Token Types

        private const int ErrorCharacterTokenType = CalvaVelLexer.ErrorCharacter;

        private static readonly HashSet<int> PossibleStringContentTokenTypes = new HashSet<int>
        {
            CalvaVelLexer.NumberToken, CalvaVelLexer.StringToken, CalvaVelLexer.BooleanToken, CalvaVelLexer.Symbol,
            CalvaVelLexer.If, CalvaVelLexer.ElseIf, CalvaVelLexer.Else, CalvaVelLexer.BeginHtml, CalvaVelLexer.EndHtml,
            CalvaVelLexer.BeginUnverifiedPerl, CalvaVelLexer.EndUnverifiedPerl
        };

        private static readonly HashSet<int> KeywordTokenTypes = new HashSet<int>
        {
            CalvaVelLexer.If, CalvaVelLexer.ElseIf, CalvaVelLexer.Else, CalvaVelLexer.BeginHtml, CalvaVelLexer.EndHtml,
            CalvaVelLexer.BeginUnverifiedPerl, CalvaVelLexer.EndUnverifiedPerl
        };

        private static readonly HashSet<int> OperatorTokenTypes = new HashSet<int>
        {
            CalvaVelLexer.UnaryOperator, CalvaVelLexer.Minus, CalvaVelLexer.Plus, CalvaVelLexer.Eq,
            CalvaVelLexer.SixthLevelBinaryOperator, CalvaVelLexer.FifthLevelBinaryOperator, CalvaVelLexer.FourthLevelBinaryOperator,
            CalvaVelLexer.ThirdLevelBinaryOperator, CalvaVelLexer.SecondLevelBinaryOperator, CalvaVelLexer.FirstLevelBinaryOperator,
            CalvaVelLexer.ZeroLevelBinaryOperator
        };

        private static readonly string[] TokenFriendlyNames =
        {
            "Invalid Token Type",
            "Arithmetic Operator",
            "Arithmetic Operator",
            "Arithmetic Operator",
            "Arithmetic Operator",
            "Arithmetic Operator",
            "Arithmetic Operator",
            "Arithmetic Operator",
            "Arithmetic Operator",
            "Arithmetic Operator",
            "Arithmetic Operator",
            "Arithmetic Operator",
            "Number",
            "Boolean",
            "String",
            "Left Parenthesis",
            "Right Parenthesis",
            "Left Curly Brace",
            "Right Curly Brace",
            "List Separator",
            "Decimal Separator",
            "Keyword",
            "Keyword",
            "End Script Tag",
            "Keyword",
            "Keyword",
            "Keyword",
            "Symbol",
            "Comment",
            "New Line",
            "Whitespace",
            "Error Character",
            "Begin Script Tag",
            "Keyword",
            "Whitespace",
            "Html",
            "Keyword",
            "Whitespace",
            "Perl"
        };

        #endregion Token Types

        #region Message Constants

        internal const string NotSupportedTypeFormat = "{0} is not a supported {1} literal.";
        internal const string NumberFillin = "number";
        internal const string BooleanFillin = "boolean";

        #endregion Message Constants

        #region Extended Functions

        /// <summary>
        /// Determines if an operator is a valid binary operator for a number type
        /// </summary>
        /// <param name="operatorText">The text of the operator</param>
        /// <returns>true if the operator is valid for number types</returns>
        public static bool IsBinaryNumberOperator(string operatorText)
        {
            return NumberBinaryOperators.Contains(operatorText);
        }

        /// <summary>
        /// Determines if an operator is a valid binary operator for strings
        /// </summary>
        /// <param name="operatorText">The text of the operator</param>
        /// <returns>true if the operator is valid for string types</returns>
        public static bool IsBinaryStringOperator(string operatorText)
        {
            return 0 == StringComparer.Compare(ConcatOperator, operatorText);
        }

        /// <summary>
        /// Determines if an operator is a valid binary operator for boolean types
        /// </summary>
        /// <param name="operatorText">The text of the operator</param>
        /// <returns>true if the operator is valid for boolean types</returns>
        public static bool IsBinaryBooleanOperator(string operatorText)
        {
            return BooleanBinaryOperators.Contains(operatorText);
        }

        /// <summary>
        /// Determines if an operator is a valid unary operator for a number type
        /// </summary>
        /// <param name="operatorText">The text of the operator</param>
        /// <returns>true if the operator is valid for number types</returns>
        public static bool IsUnaryNumberOperator(string operatorText)
        {
            return NumberUnaryOperators.Contains(operatorText);
        }

        /// <summary>
        /// Determines if an operator is a valid unary operator for boolean types
        /// </summary>
        /// <param name="operatorText">The text of the operator</param>
        /// <returns>true if the operator is valid for boolean types</returns>
        public static bool IsUnaryBooleanOperator(string operatorText)
        {
            return 0 == StringComparer.Compare(NotOperator, operatorText);
        }

        /// <summary>
        /// Converts the operator text to the enum token implementation
        /// </summary>
        /// <param name="operatorText">The text of the operator</param>
        /// <returns>A Token enum for the associated operator</returns>
        public static OperatorToken ConvertToOperatorToken(string operatorText)
        {
            if (Operators.ContainsKey(operatorText))
            {
                return Operators[operatorText];
            }
            return OperatorToken.Undefined;
        }

        /// <summary>
        /// Determines if the given Boolean literal is the representation of "true" in CalvaVel
        /// </summary>
        /// <param name="booleanLiteral">The literal in question</param>
        /// <returns>true if the boolean is true in CalvaVel, otherwise false</returns>
        public static bool IsTrueLiteral(string booleanLiteral)
        {
            return 0 == StringComparer.Compare(TrueLiteral, booleanLiteral);
        }

        /// <summary>
        /// Determines if the given Boolean literal is the representation of "false" in CalvaVel
        /// </summary>
        /// <param name="booleanLiteral">The literal in question</param>
        /// <returns>true if the boolean is false in CalvaVel, otherwise false</returns>
        public static bool IsFalseLiteral(string booleanLiteral)
        {
            return 0 == StringComparer.Compare(FalseLiteral, booleanLiteral);
        }

        public static bool IsOnlyValidInIfStatements(string keyword)
        {
            return 0 == StringComparer.Compare(ElseKeyword, keyword);
        }

        public static int IndexOfOpeningParenthesis(string str)
        {
            return str.IndexOf(OpeningParenthesis, StringComparison);
        }

        public static int IndexOfOpeningBrace(string str)
        {
            return str.IndexOf(OpeningBrace, StringComparison);
        }

        public static bool EndsWithClosingParenthesis(string str)
        {
            return 0 == StringComparer.Compare(str[str.Length - 1].ToString(), ClosingParenthesis);
        }

        public static bool IsErrorCharacter(IToken token)
        {
            return token.Type == ErrorCharacterTokenType;
        }

        public static bool IsPossibleStringContent(IToken token)
        {
            return PossibleStringContentTokenTypes.Contains(token?.Type ?? -1);
        }

        public static string GetTokenFriendlyName(IToken token)
        {
            // The end of input (type -1) has no name of its own and gets the invalid type's.
            return TokenFriendlyNames[Math.Max(token?.Type ?? 0, 0)];
        }

        public static bool IsKeyword(IToken token)
        {
            return KeywordTokenTypes.Contains(token?.Type ?? -1);
        }

        public static bool IsOperatorToken(IToken token)
        {
            return OperatorTokenTypes.Contains(token?.Type ?? -1);
        }

        public static string ConvertStringLiteralToCSharpString(string stringLiteral)
        {
            stringLiteral = stringLiteral.Remove(0, 1);
            stringLiteral = stringLiteral.Remove(stringLiteral.Length - 1, 1);
            stringLiteral = stringLiteral.Replace(@"\", @"\\");
            stringLiteral = stringLiteral.Replace(@"""""", @"\""");

            return stringLiteral;
        }

        public static double ConvertNumberLiteral(string literalText)
        {
            if (TryParseNumberLiteral(literalText, out var returnVal))
            {
                return returnVal;
            }
            throw new ArgumentException(string.Format(NotSupportedTypeFormat, literalText, NumberFillin));
        }

        /// <summary>
        /// Parses a number literal as the lexer read it: digits with at most the script locale's decimal separator.
        /// </summary>
        public static bool TryParseNumberLiteral(string literalText, out double value)
        {
            return double.TryParse(Regex.Replace(literalText, "[^0-9]", "."), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// The value of a string literal: its text without the enclosing quotes, with each doubled quote made single.
        /// </summary>
        public static string ConvertStringLiteral(string stringLiteral)
        {
            return stringLiteral.Substring(1, stringLiteral.Length - 2).Replace("\"\"", "\"");
        }

        public static bool ConvertBooleanLiteral(string literalText)
        {
            if (IsTrueLiteral(literalText))
            {
                return true;
            }
            else if (IsFalseLiteral(literalText))
            {
                return false;
            }
            else
            {
                throw new ArgumentException(string.Format(NotSupportedTypeFormat, literalText, BooleanFillin));
            }
        }

        public static bool EndsWithListSeparator(string str, CultureInfo cultureInfo)
        {
            return IsListSeparator(str[str.Length - 1].ToString(), cultureInfo);
        }

        public static (char ListSeparator, char DecimalSeparator) GetCultureDependentSeparators(CultureInfo locale)
        {
            char listSeparator = locale.TextInfo.ListSeparator[0];
            char decimalSeparator = locale.NumberFormat.NumberDecimalSeparator[0];

            if (listSeparator == ',' && decimalSeparator == ',')
            {
                listSeparator = ';';
            }

            return (listSeparator, decimalSeparator);
        }

        public static bool IsListSeparator(string str, CultureInfo cultureInfo)
        {
            char separator = GetCultureDependentSeparators(cultureInfo).ListSeparator;
            return 0 == StringComparer.Compare(separator.ToString(), str);
        }

        public static bool IsDecimalSeparator(string str, CultureInfo cultureInfo)
        {
            char separator = GetCultureDependentSeparators(cultureInfo).DecimalSeparator;
            return 0 == StringComparer.Compare(separator.ToString(), str);
        }

        public static string[] SplitSymbol(string symbolText)
        {
            return symbolText.Split(VariableSeparator);
        }

        public static string ReplaceSlantedQuotes(string text)
        {
            return text.Replace("\u201C", "\"").Replace("\u201D", "\"").Replace("\u2018", "'").Replace("\u2019", "'");
        }

        public static string CleanUnverifiedNewLines(string text)
        {
            return text.Trim().Replace("\r", "");
        }

        #endregion Extended Functions

    }
}
