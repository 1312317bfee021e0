/*
 * Lets each evaluated value report its language type.
 */
using CalvaVel.Tools.Visitors;

namespace CalvaVel.Tools.Evaluator.Visitors
{
    public interface ICalvaVelValue
    {
        CalvaVelType Type { get; }
    }
}
