namespace CalvaVel.Tools.Visitors
{
    /// <summary>
    /// Something that type checks and translates
    /// </summary>
    public interface ITranslator : ITypeChecker
    {
        string Translate(string script);
    }

    /// <summary>
    /// Something that type checks only
    /// </summary>
    public interface ITypeChecker
    {
        /// <summary>
        /// Typechecks the given expression.
        /// </summary>
        ExpressionTypeCheckResult TypeCheck(string script);

        /// <summary>
        /// How far down the tree we had to go before we found a valid statement.
        /// Useful for providing hints to the recursive descent algorithm to 
        /// refine the search.
        /// </summary>
        int LongestStatementPathSize { get; }
    }
}
