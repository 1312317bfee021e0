// Evaluates a logic expression of the script language with variable values from the command line:
//   mono LogicEval.exe "Age >= 18 AND Name = \"Ann\"" Age=42 Name=Ann Member=TRUE
// Values are numbers, TRUE/FALSE, or otherwise text. Prints the result, or the message of a script with a mistake.
using System;
using System.Globalization;
using CalvaVel.Tools.Evaluator.Processor;
using CalvaVel.Tools.Evaluator.Visitors;
using CalvaVel.Tools.Visitors;

namespace LogicEval
{
    /// <summary>
    /// Settings handed to the evaluator: if statements and all unary and binary operators are on,
    /// and the other features are off.
    /// </summary>
    internal class Configuration : ICalvaVelConfiguration
    {
        public bool EnableUnverifiedPerl => false;
        public bool EnableFunctionCalls => false;
        public bool EnableIfStatements => true;
        public bool EnableHtmlBlocks => false;
        public bool EnableExpandedVariableNames => false;
        public OperatorToken EnabledUnaryOperators => OperatorToken.UnaryOperators;
        public OperatorToken EnabledBinaryOperators => OperatorToken.BinaryOperators;
    }

    internal static class Program
    {
        private static int Main(string[] args)
        {
            // With no expression, exit code 2 marks a usage error, kept apart from 1 for a failed
            // evaluation.
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: LogicEval.exe EXPRESSION [name=value ...]");
                return 2;
            }

            var values = new SymbolValueTable();
            for (int i = 1; i < args.Length; i++)
            {
                // Split with a limit of 2 keeps any further '=' in the value, so Note=a=b gives
                // the name Note and the value "a=b".
                var pair = args[i].Split(new[] { '=' }, 2);
                // Numbers are tried first with the invariant culture, so 3.5 parses the same in
                // every locale and 1e3 becomes 1000, and only text that is no number is checked
                // for a boolean literal.
                if (double.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                    values.AddVariableValue(pair[0], number);
                else if (TokenUtilities.IsTrueLiteral(pair[1]) || TokenUtilities.IsFalseLiteral(pair[1]))
                    values.AddVariableValue(pair[0], TokenUtilities.ConvertBooleanLiteral(pair[1]));
                else
                    values.AddVariableValue(pair[0], pair[1]);
            }

            try
            {
                Console.WriteLine(new LogicEvaluator(values, new Configuration()).Evaluate(args[0]) ? "TRUE" : "FALSE");
                return 0;
            }
            catch (AggregateException errors)
            {
                // Several mistakes can arrive together in an AggregateException, and each inner
                // message is printed on its own line.
                foreach (var error in errors.InnerExceptions)
                    Console.WriteLine(error.Message);
            }
            catch (CalvaVelException error)
            {
                Console.WriteLine(error.Message);
            }
            // Both error paths fall through to exit code 1.
            return 1;
        }
    }
}
