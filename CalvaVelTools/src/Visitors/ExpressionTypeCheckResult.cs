/*
 * Carries the set of CalvaVel types an expression may take, so that a caller can ask whether a
 * given type is among them.
 */
using System.Collections.Generic;

namespace CalvaVel.Tools.Visitors
{
    public class ExpressionTypeCheckResult
    {
        public ExpressionTypeCheckResult(CalvaVelType type)
        {
            Types = new HashSet<CalvaVelType>();
            Types.Add(type);
        }

        public ExpressionTypeCheckResult(ISet<CalvaVelType> types)
        {
            // Keeps the caller's set object itself, so later changes to that set show through
            // Types and Contains.
            Types = types;
        }

        public ISet<CalvaVelType> Types { get; }

        public bool Contains(CalvaVelType scriptType)
        {
            return Types.Contains(scriptType);
        }
    }
}
