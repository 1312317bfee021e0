/*
 * Mutable boolean result value that always reports the Boolean type tag.
 */
using CalvaVel.Tools.Visitors;

namespace CalvaVel.Tools.Evaluator.Visitors
{
    public class BooleanValue : ICalvaVelValue
    {
        public CalvaVelType Type => CalvaVelType.Boolean;

        public bool Value { get; set; }
    }
}
