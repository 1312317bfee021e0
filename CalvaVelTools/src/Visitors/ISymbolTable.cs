using System.Collections.Generic;

namespace CalvaVel.Tools.Visitors
{
    public interface IVariableDeclaration
    {
        string Name { get; }
        ISet<CalvaVelType> Types { get; }
    }

    /// <summary>
    /// Things you can do to a symbol table
    /// </summary>
    public interface IAddOnlySymbolTable
    {
        /// <summary>
        /// Adds the democoding variable symbols.
        /// </summary>
        /// <param name="variable">The variable symbol.</param>
        void AddVariableSymbol(IVariableDeclaration variable);

    }

    /// <summary>
    /// A symbol table that maps function calls and variable reads to their definitions
    /// </summary>
    public interface ISymbolTable : IAddOnlySymbolTable
    {
        IDictionary<string, ISet<TypeCheckFunctionSymbol>> FunctionSymbolTable { get; set; }

        void ClearVariableSymbols();

        /// <summary>
        /// Return all defined variable symbols.
        /// </summary>
        IEnumerable<IVariableDeclaration> GetAllVariables();

        /// <summary>
        /// Returns the expected return type of the given function symbol.
        /// </summary>
        /// <param name="name">The name of the function being called.</param>
        /// <param name="typesOfArguments">The types of the arguments</param>
        ExpressionTypeCheckResult TypeCheckFunctionSymbol(string name, ExpressionTypeCheckResult[] typesOfArguments);

        IEnumerable<TypeCheckFunctionSymbol> GetFunctionSymbols(string name, int numArguments);

        /// <summary>
        /// Attempts to return the type of variable symbol.
        /// </summary>
        /// <param name="name">The name of the variable to lookup</param>
        /// <returns>The type of variable</returns>
        IVariableDeclaration TypeCheckVariableSymbol(string name);
    }
}
