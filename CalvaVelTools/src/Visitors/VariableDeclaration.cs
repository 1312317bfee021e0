/*
 * Holds a named variable's possible types, built from one required type plus any extra ones, with
 * duplicates collapsed by the set.
 */
using System.Collections.Generic;

namespace CalvaVel.Tools.Visitors
{
    public class VariableDeclaration : IVariableDeclaration
    {
        public string Name { get; }
        public ISet<CalvaVelType> Types { get; }

        public VariableDeclaration(string name, CalvaVelType type, params CalvaVelType[] types)
        {
            Name = name;
            Types = new HashSet<CalvaVelType> {type};
            Types.UnionWith(types);
        }
    }
}
