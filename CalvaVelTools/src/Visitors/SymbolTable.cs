using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime.Misc;

namespace CalvaVel.Tools.Visitors
{
    /// <summary>
    /// A Symbol table for the CalvaVel Language
    /// </summary>
    /// <remarks>
    /// Use this as a base class for your own symbol tables.
    /// </remarks>
    public class SymbolTable : ISymbolTable, IAddOnlySymbolTable
    {
        #region Class Variables

        /// <summary>
        /// The Variable Symbol table
        /// </summary>
        /// <remarks>
        /// The key is the Variable's Name. The value is the variable's declaration.
        /// Comparison is TokenUtilities.StringComparer;
        /// </remarks>
        protected readonly IDictionary<string, IVariableDeclaration> VariableSymbolTable;

        #endregion

        #region Properties

        /// <summary>
        /// Our Functions Symbol table
        /// </summary>
        /// <remarks>
        /// The key is the symbol's name. Due to function overloading, different function symbols may exist
        /// with the same name. That is why the value is a Set that contains function symbols specifically.
        /// </remarks>
        public IDictionary<string, ISet<TypeCheckFunctionSymbol>> FunctionSymbolTable { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructs a CalvaVel symbol table
        /// </summary>
        public SymbolTable()
        {
            VariableSymbolTable = new Dictionary<string, IVariableDeclaration>(TokenUtilities.StringComparer);
        }

        #endregion

        #region Functions

        /// <summary>
        /// Add a variable to symbol table
        /// </summary>
        /// <param name="declaration"></param>
        public void AddVariableSymbol(IVariableDeclaration declaration)
        {
            if (!VariableSymbolTable.ContainsKey(declaration.Name))
            {
                VariableSymbolTable.Add(declaration.Name, declaration);
            }
        }

        /// <summary>
        /// Clear the local variable symbols
        /// </summary>
        public void ClearVariableSymbols()
        {
            VariableSymbolTable.Clear();
        }

        /// <summary>
        /// Returns the function symbols associated with the given name and number of parameters
        /// being passed in
        /// </summary>
        /// <remarks>Allows for function overloading</remarks>
        public IEnumerable<TypeCheckFunctionSymbol> GetFunctionSymbols(string name, int numArguments)
        {
            if (!FunctionSymbolTable.TryGetValue(name, out var returnVal))
            {
                return Array.Empty<TypeCheckFunctionSymbol>();
            }
            return returnVal.Where(s => s.ArgumentTypeList.Length == numArguments);
        }

        /// <summary>
        /// Returns all local variable symbols
        /// </summary>
        /// <returns>An IEnumerable of all the stored variable symbols</returns>
        public IEnumerable<IVariableDeclaration> GetAllVariables()
        {
            return VariableSymbolTable.Values;
        }

        /// <summary>
        /// The type check function for our symbol table
        /// </summary>
        public IVariableDeclaration TypeCheckVariableSymbol(string name)
        {
            if (!VariableSymbolTable.ContainsKey(name))
            {
                throw new TypeCheckException(string.Format(TypeCheckException.InvalidIdentifierFormat, name));
            }
            return VariableSymbolTable[name];
        }

        /// <summary>
        /// Code which checks our function symbols
        /// </summary>
        /// <param name="name">Name of the function</param>
        /// <returns>An Expression Type Check Result containing the possible return types</returns>
        public ExpressionTypeCheckResult TypeCheckFunctionSymbol(string name, ExpressionTypeCheckResult[] typesOfArguments)
        {
            if (!FunctionSymbolTable.ContainsKey(name))
            {
                throw new TypeCheckException(string.Format(TypeCheckException.FunctionNotFoundFormat, name));
            }

            int numArguments = typesOfArguments.Length;
            ISet<CalvaVelType> types = new HashSet<CalvaVelType>();

            foreach (TypeCheckFunctionSymbol symbol in FunctionSymbolTable[name].Where(s => s.ArgumentTypeList.Length == numArguments))
            {
                bool matchArgsExactly = true;
                for (int i = 0; i < numArguments; i++)
                {
                    if (!typesOfArguments[i].Contains(symbol.ArgumentTypeList[i]))
                    {
                        matchArgsExactly = false;
                        break;
                    }
                }
                if (matchArgsExactly)
                {
                    types.Add(symbol.Type);
                }
            }

            if (types.Count == 0)
            {
                throw new TypeCheckException(string.Format(TypeCheckException.FunctionWrongTypesFormat, name));
            }
            return new ExpressionTypeCheckResult(types);
        }

        #endregion
    }
}
