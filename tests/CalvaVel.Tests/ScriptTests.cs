/*
 * Tests for a scripting language, covering its type checker, its parse-error reporting, its
 * Boolean logic evaluator and its compiler to LINQ expression trees. The Configuration class
 * switches script features on or off, and DictionaryLogic decides how identifiers and function
 * calls become expression nodes. Symbols declares the variables and functions that the scripts may
 * use. Checker combines these into a new ExpressionBuilder each time it is called, so no test
 * shares checker state with another. Tests that check rejected input match on exception types,
 * messages and source regions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using CalvaVel.Tools.Evaluator.Processor;
using CalvaVel.Tools.Evaluator.Visitors;
using CalvaVel.Tools.Visitors;
using Xunit;

namespace CalvaVel.Tools.Tests
{
    public class Configuration : ICalvaVelConfiguration
    {
        /// <summary>
        /// Every feature starts enabled except expanded variable names, so a test can turn off one
        /// flag and expect a ConfigurationException for the syntax that needs it.
        /// </summary>
        public bool EnableUnverifiedPerl { get; set; } = true;
        public bool EnableFunctionCalls { get; set; } = true;
        public bool EnableIfStatements { get; set; } = true;
        public bool EnableHtmlBlocks { get; set; } = true;
        public bool EnableExpandedVariableNames { get; set; }
        /// <summary>
        /// The operator sets are bit flags, so a single operator can be removed with &amp; ~, as
        /// RejectsDisabledFeatures does with Power.
        /// </summary>
        public OperatorToken EnabledUnaryOperators { get; set; } = OperatorToken.UnaryOperators;
        public OperatorToken EnabledBinaryOperators { get; set; } = OperatorToken.BinaryOperators;
    }

    /// <summary>Identifiers read from a dictionary of values; functions are Math methods or string length.</summary>
    public class DictionaryLogic : IExpressionBuilderLogic
    {
        public bool NullableValueTypes => false;

        /// <summary>
        /// Expression.Property with the name "Item" and a key builds an indexer call, so the
        /// parameter must be a type with a string indexer. The boxed value is then unboxed to
        /// double, bool or string. For example, Age becomes (double)row["Age"], which is why the
        /// tests store 5.0 rather than 5: unboxing a boxed int as double throws
        /// InvalidCastException.
        /// </summary>
        public Expression IdentifierToExpressionTree(string identifierName, CalvaVelType valueType, ParameterExpression parameter)
        {
            var type = valueType == CalvaVelType.Number ? typeof(double) : valueType == CalvaVelType.Boolean ? typeof(bool) : typeof(string);
            return Expression.Convert(Expression.Property(parameter, "Item", Expression.Constant(identifierName)), type);
        }

        /// <summary>
        /// Only the first argument's possible types are checked. If it can be a string, the call
        /// becomes that string's Length as a double, which is how Len works. Otherwise a two-double
        /// Math method is looked up by the function name, so Max(Age, 10) compiles to Math.Max.
        /// </summary>
        public Expression FunctionCallToExpressionTree(string functionName, ISet<CalvaVelType>[] argumentTypes, Expression[] expressions)
        {
            if (argumentTypes[0].Contains(CalvaVelType.String))
                return Expression.Convert(Expression.Property(expressions[0], "Length"), typeof(double));
            return Expression.Call(typeof(Math).GetMethod(functionName, new[] { typeof(double), typeof(double) }), expressions);
        }
    }

    public class ScriptTests
    {
        static SymbolTable Symbols()
        {
            // Function names are stored with the tokenizer's own string comparer, and each call
            // builds a new table.
            var table = new SymbolTable { FunctionSymbolTable = new Dictionary<string, ISet<TypeCheckFunctionSymbol>>(TokenUtilities.StringComparer) };
            table.AddVariableSymbol(new VariableDeclaration("Age", CalvaVelType.Number));
            table.AddVariableSymbol(new VariableDeclaration("Name", CalvaVelType.String));
            table.AddVariableSymbol(new VariableDeclaration("Member", CalvaVelType.Boolean));
            // Brand is a loop variable sized {3, 2}, which is what allows indexed references such
            // as Brand.2.1.
            table.AddVariableSymbol(new LoopVariableDeclaration("Brand", new[] { 3, 2 }, CalvaVelType.Number));
            table.AddVariableSymbol(new VariableDeclaration("Q1.Other", CalvaVelType.String));
            table.FunctionSymbolTable.AddFunctionSymbol("Max", CalvaVelType.Number, CalvaVelType.Number, CalvaVelType.Number);
            table.FunctionSymbolTable.AddFunctionSymbol("Len", CalvaVelType.Number, CalvaVelType.String);
            return table;
        }

        /// <summary>
        /// A null config falls back to the all-enabled defaults, and the locale is passed through
        /// unchanged.
        /// </summary>
        static ExpressionBuilder Checker(Configuration config = null, CultureInfo locale = null) =>
            new ExpressionBuilder(new DictionaryLogic(), Expression.Parameter(typeof(Dictionary<string, object>)), Symbols(), config ?? new Configuration(), locale);

        [Fact]
        public void TypeChecksScripts()
        {
            // The script mixes a comment, an If/Else If/Else chain, an Html block, an Unverified
            // Perl block and an inline if. The last statement ends in the comparison <>, so the
            // result types include Boolean.
            var script = "Age + 1 // a comment\n" +
                         "If (Age >= 18 AND NOT Member) {\n  Name & \"!\"\n} Else If (Age < 10) {\n  Max(Age, 3)\n}\nElse {\n  Brand.2.1 * 2\n}\n" +
                         "Begin Html <p>[% Name %]</p> End Html\n" +
                         "Begin Unverified Perl print \"hi\"; End Unverified\n" +
                         "if(Member, Len(Name) ^ 2, -Age) MOD 3 <> 1";
            var checker = Checker();
            Assert.True(checker.TypeCheck(script).Contains(CalvaVelType.Boolean));
            Assert.Equal(5, checker.LongestStatementPathSize);

            Assert.True(Checker(new Configuration { EnableExpandedVariableNames = true }).TypeCheck("Q1.Other = \"x\"").Contains(CalvaVelType.Boolean));
            // Under de-DE, arguments are separated by ';' and ',' is the decimal mark, so 1,5 and
            // 1,25 are the numbers 1.5 and 1.25.
            Assert.True(Checker(locale: new CultureInfo("de-DE")).TypeCheck("Max(Age; 1,5) > 1,25").Contains(CalvaVelType.Boolean));

            Assert.Equal("'Height' is not a valid identifier.", Assert.Throws<TypeCheckException>(() => Checker().TypeCheck("Height > 2")).Message);
            // Only loop variables such as Brand accept dotted indexes.
            Assert.Equal("Non-Loop Variables cannot be indexed.", Assert.Throws<TypeCheckException>(() => Checker().TypeCheck("Age.1 > 2")).Message);
            Assert.Throws<TypeCheckException>(() => Checker().TypeCheck("Name + 1"));
        }

        [Fact]
        public void RejectsDisabledFeatures()
        {
            Assert.Throws<ConfigurationException>(() => Checker(new Configuration { EnableIfStatements = false }).TypeCheck("If (Member) {\n Age\n}"));
            Assert.Throws<ConfigurationException>(() => Checker(new Configuration { EnableIfStatements = false }).TypeCheck("if(Member, 1, 2)"));
            Assert.Throws<ConfigurationException>(() => Checker(new Configuration { EnableFunctionCalls = false }).TypeCheck("Max(1, 2)"));
            Assert.Throws<ConfigurationException>(() => Checker(new Configuration { EnableHtmlBlocks = false }).TypeCheck("Begin Html x End Html"));
            Assert.Throws<ConfigurationException>(() => Checker(new Configuration { EnableUnverifiedPerl = false }).TypeCheck("Begin Unverified Perl x End Unverified"));
            // The error message must name the disabled operator.
            var ex = Assert.Throws<ConfigurationException>(() => Checker(new Configuration { EnabledBinaryOperators = OperatorToken.BinaryOperators & ~OperatorToken.Power }).TypeCheck("Age ^ 2"));
            Assert.Contains("^", ex.Message);
        }

        [Fact]
        public void ReportsMistakesWithTheirLocation()
        {
            // Lexing errors arrive wrapped in an AggregateException. The unclosed quote in Name =
            // "abc sits at zero-based column 7, which is where the region starts.
            var unclosed = Assert.Throws<AggregateException>(() => Checker().TypeCheck("Name = \"abc")).InnerExceptions.Cast<ParseException>().First();
            Assert.Equal("A string has unclosed quotes.", unclosed.Message);
            Assert.Equal(7, unclosed.Region.StartColumn);

            var doubleEquals = (ParseException)Assert.Throws<AggregateException>(() => Checker().TypeCheck("Age == 3")).InnerExceptions.Single();
            Assert.Equal("'==' is not a valid comparison operator. Use '=' instead.", doubleEquals.Message);

            // ConvertToRange maps the line/column region back to an absolute index. "Age > 1\n"
            // takes indexes 0 to 7, and "Age " takes 8 to 11, so '#' is at 12.
            var stray = (ParseException)Assert.Throws<AggregateException>(() => Checker().TypeCheck("Age > 1\nAge # 2")).InnerExceptions.Single();
            Assert.Equal("The syntax is incorrect near: '#'.", stray.Message);
            Assert.Equal(2, stray.Region.StartLine);
            Assert.Equal(new ScriptRange(12, 12).StartIndex, stray.Region.ConvertToRange("Age > 1\nAge # 2", "\n").StartIndex);

            // Unlike the lexing errors above, these grammar errors are thrown directly as
            // ParseException.
            var missing = Assert.Throws<ParseException>(() => Checker().TypeCheck("(Age + 1"));
            Assert.Equal("A script is missing a ')'.", missing.Message);
            Assert.Equal("Expression expected after '*'.", Assert.Throws<ParseException>(() => Checker().TypeCheck("Age *")).Message);

            Assert.StartsWith("Keyword cannot be next to Symbol.", Assert.Throws<ParseException>(() => Checker().TypeCheck("Begin Unverified Perl x End Unverified Age")).Message);

            // An end-of-input token has no friendly name and falls back to this text.
            Assert.Equal("Invalid Token Type", TokenUtilities.GetTokenFriendlyName(new Antlr4.Runtime.CommonToken(Antlr4.Runtime.TokenConstants.Eof))); // the end of input

            // Type errors also carry a region. Here it points at the second line, where a string
            // is multiplied.
            var type = Assert.Throws<TypeCheckException>(() => Checker().TypeCheck("Age > 1\nName * 2"));
            Assert.Equal(2, type.Region.StartLine);
        }

        [Fact]
        public void EvaluatesLogic()
        {
            var values = new SymbolValueTable();
            values.AddVariableValue("Age", 42);
            values.AddVariableValue("Name", "Ann");
            values.AddVariableValue("Member", true);
            var evaluator = new LogicEvaluator(values, new Configuration());
            // ^ binds tighter than MOD, and MOD binds tighter than + and -. So 84 - 2 + (8 MOD 5)
            // = 82 + 3 = 85. If + bound first, the left side would be 90 MOD 5 = 0.
            Assert.True(evaluator.Evaluate("Age * 2 - 4 / 2 + 2 ^ 3 MOD 5 = 85"));
            // A doubled quote inside a string stands for one quote, so "Ann" & "a\"b" gives
            // Anna"b.
            Assert.True(evaluator.Evaluate("(Name & \"a\"\"b\") = \"Anna\"\"b\" AND -Age < 0 OR FALSE"));
            // All three operands are false: Member is true, 42 <= 41 fails, and "Ann" sorts before
            // "B".
            Assert.False(evaluator.Evaluate("NOT Member OR Age <= 41 OR Name >= \"B\""));
            Assert.True(evaluator.Evaluate("if(Age > 40, Member, FALSE) AND if(Member, 1, 2) != 2"));
            // 42 / 4 = 10.5, written 10,5 in the German locale.
            Assert.True(new LogicEvaluator(values, new Configuration(), new CultureInfo("de-DE")).Evaluate("Age / 4 = 10,5"));
            // Evaluate needs a Boolean result, so a numeric script is rejected.
            Assert.Throws<TypeCheckException>(() => evaluator.Evaluate("Age + 1"));
            Assert.Throws<TypeCheckException>(() => evaluator.Evaluate("Height > 1"));
        }

        [Fact]
        public void BuildsExpressionTrees()
        {
            var parameter = Expression.Parameter(typeof(Dictionary<string, object>), "row");
            var builder = new ExpressionBuilder(new DictionaryLogic(), parameter, Symbols(), new Configuration());
            // The block's value is its last expression, which is a string here, so the lambda
            // returns string. The doubled quotes produce the literal long "name".
            var block = builder.Build("Age + 1\nMax(Age, 10) * 2\nif(Member AND Len(Name) > 2, \"long \"\"name\"\"\", Name)");
            // Each identifier is listed once even though Age appears twice. Function names are not
            // included.
            Assert.Equal(new[] { "Age", "Member", "Name" }, builder.IdentifierNames.OrderBy(n => n));
            var run = Expression.Lambda<Func<Dictionary<string, object>, string>>(block, parameter).Compile();
            Assert.Equal("long \"name\"", run(new Dictionary<string, object> { ["Age"] = 5.0, ["Member"] = true, ["Name"] = "Bea" }));
            // Len("Bo") is 2, which is not greater than 2, so the inline if returns Name.
            Assert.Equal("Bo", run(new Dictionary<string, object> { ["Age"] = 5.0, ["Member"] = true, ["Name"] = "Bo" }));
            Assert.Equal(3, block.Expressions.Count);
            // The statements can also be compiled one at a time. Max(12, 10) * 2 = 24, and only
            // Age has to be present because no other key is read.
            var max = Expression.Lambda<Func<Dictionary<string, object>, double>>(block.Expressions[1], parameter).Compile();
            Assert.Equal(24.0, max(new Dictionary<string, object> { ["Age"] = 12.0 }));
        }
    }
}
