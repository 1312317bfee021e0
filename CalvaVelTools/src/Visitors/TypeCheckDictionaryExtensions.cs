/*
 * Registers a function overload under its name, creating the name's overload set on first use.
 */
using System.Collections.Generic;

namespace CalvaVel.Tools.Visitors
{
    public static class TypeCheckDictionaryExtensions
    {
        public static void AddFunctionSymbol(this IDictionary<string, ISet<TypeCheckFunctionSymbol>> table, string name, CalvaVelType functionType, params CalvaVelType[] argumentTypes)
        {
            if (!table.TryGetValue(name, out var typeCheckFunctionSymbols))
            {
                typeCheckFunctionSymbols = new HashSet<TypeCheckFunctionSymbol>();
                table[name] = typeCheckFunctionSymbols;
            }

            // Adding a signature already in the set leaves it unchanged, since symbols compare by
            // value.
            typeCheckFunctionSymbols.Add(new TypeCheckFunctionSymbol(name, functionType, argumentTypes));
        }
    }
}
