/*
 * Holds named input values for EvaluatorVisitor and, alongside them, a SymbolTable that declares
 * each name's type for type checking. Each AddVariableValue overload records a declaration with no
 * parameter types and stores a matching value object under the same name.
 */
using System;
using System.Collections.Generic;
using CalvaVel.Tools.Visitors;

namespace CalvaVel.Tools.Evaluator.Visitors
{
    public class SymbolValueTable
    {
        /// <summary>
        /// Names are compared case-insensitively with the invariant culture, so X and x are the
        /// same variable. Adding either one a second time throws ArgumentException.
        /// </summary>
        private readonly Dictionary<string, ICalvaVelValue> _symbolValues;

        internal ISymbolTable SymbolTable { get; }

        public SymbolValueTable()
        {
            _symbolValues = new Dictionary<string, ICalvaVelValue>(StringComparer.InvariantCultureIgnoreCase);
            // Function symbols are keyed with TokenUtilities.StringComparer, which is separate
            // from the comparer used for variable values.
            SymbolTable = new SymbolTable { FunctionSymbolTable = new Dictionary<string, ISet<TypeCheckFunctionSymbol>>(TokenUtilities.StringComparer) };
        }

        public void AddVariableValue(string name, double value)
        {
            SymbolTable.AddVariableSymbol(new VariableDeclaration(name, CalvaVelType.Number, Array.Empty<CalvaVelType>()));
            _symbolValues.Add(name, new NumberValue { Value = value });
        }

        public void AddVariableValue(string name, string value)
        {
            SymbolTable.AddVariableSymbol(new VariableDeclaration(name, CalvaVelType.String, Array.Empty<CalvaVelType>()));
            _symbolValues.Add(name, new StringValue { Value = value });
        }

        public void AddVariableValue(string name, bool value)
        {
            SymbolTable.AddVariableSymbol(new VariableDeclaration(name, CalvaVelType.Boolean, Array.Empty<CalvaVelType>()));
            _symbolValues.Add(name, new BooleanValue { Value = value });
        }

        public ICalvaVelValue this[string variableName] => _symbolValues[variableName];
    }
}
