/*
 * Carries a type-check failure message and, when the failing tree node is a parser rule, the
 * script region it covers. The message constants are composite format strings filled by
 * string.Format with the fill-in words or names from the script, such as the symbol table
 * reporting an unknown function with FunctionNotFoundFormat.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;

namespace CalvaVel.Tools.Visitors
{
    public class TypeCheckException : CalvaVelException
    {
        #region Fill-ins

        /// <summary>
        /// Type and construct names substituted into the placeholders of the formats below.
        /// </summary>
        internal const string NumberFillIn = "Number";
        internal const string StringFillIn = "String";
        internal const string BooleanFillIn = "Boolean";

        internal const string ElseIfBranchFillIn = "Else If Branch";
        internal const string IfBranchFillIn = "If Branch";
        internal const string TernaryFillIn = "If Function";

        internal const string LoopIndexFillIn = "[number]";

        #endregion Fill-ins

        #region Message Constants

        internal const string InvalidOperandsFormat = "'{0}' can't be used with '{1}' and '{2}' because they are not {3}s.";
        internal const string NotMatchingOperandsNeitherSingleFormat = "'{0}' can only be used between two expressions of the same type (e.g., between two strings).";
        internal const string NotMatchingOperandsBothSingleFormat = "'{0}' can't compare a {1} and a {2}.";
        internal const string NotMatchingOperandsLeftSingleFormat = "'{0}' can't compare '{1}' to '{2}' because '{2}' is not a {3}.";
        internal const string NotMatchingOperandsRightSingleFormat = "'{0}' can't compare '{1}' to '{2}' because '{1}' is not a {3}.";

        internal const string InvalidOperandFormat = "'{0}' can't be used with '{1}' because it is not a {2}.";
        /// <summary>
        /// {1} appears twice, so one argument names the expected type in both sentences.
        /// </summary>
        internal const string NotATypeFormat = "{0} is not a {1}. {2} expected a {1}.";

        /// <summary>
        /// string.Format(FunctionNotFoundFormat, "Sum") yields "'Sum' is not a valid function."
        /// </summary>
        internal const string FunctionNotFoundFormat = "'{0}' is not a valid function.";
        internal const string FunctionWrongTypesFormat = "The function '{0}' is being used with the wrong type or the wrong number of arguments.";

        internal const string InvalidIdentifierFormat = "'{0}' is not a valid identifier.";
        internal const string NotAValidTypeFormat = "'{0}' is not a valid {1}.";
        internal const string InvalidComparisonTypeMessage = "Invalid comparison type.";
        internal const string NotMatchingBranchesFormat = "{0} and {1} are not the same type. The {2} expects the true expression's type to match the false expression's type.";

        internal const string LoopOutOfBoundsFormat = "Loop index '{0}' is greater than the number of iterations in the loop ({1}).";
        /// <summary>
        /// Takes five arguments, {0} to {4}; passing fewer throws a FormatException when formatted.
        /// </summary>
        internal const string IncorrectLoopIndexersFormat = "The question '{0}' is {1} loops deep. Your reference to it is {2} deep ('{3}'). Format the reference like this: {4}";
        internal const string LoopIndexTooLargeMessage = "Loop index is too large.";
        internal const string IndexNonLoopVariableMessage = "Non-Loop Variables cannot be indexed.";

        #endregion Message Constants

        public TypeCheckException(string message, IParseTree tree)
            : base(message)
        {
            // Only rule contexts have start and stop tokens for a region; a terminal node or null
            // tree leaves Region unassigned here.
            if (tree is ParserRuleContext context)
            {
                Region = new ScriptRegion(context);
            }
        }

        /// <summary>
        /// Used where no tree node is at hand, so no region is recorded.
        /// </summary>
        public TypeCheckException(string message)
            : base(message)
        {
        }
    }
}
