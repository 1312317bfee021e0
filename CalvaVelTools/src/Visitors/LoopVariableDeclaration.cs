/*
 * Extends VariableDeclaration with MaxDotNotation, a read-only list of integers stored as given.
 * The name and types pass unchanged to the base constructor.
 */
using System.Collections.Generic;

namespace CalvaVel.Tools.Visitors
{
    public class LoopVariableDeclaration : VariableDeclaration
    {
        public LoopVariableDeclaration(
            string name,
            IReadOnlyList<int> maxDotNotation,
            CalvaVelType type,
            params CalvaVelType[] types)
            : base(name, type, types)
        {
            MaxDotNotation = maxDotNotation;
        }

        public IReadOnlyList<int> MaxDotNotation { get; }
    }
}
