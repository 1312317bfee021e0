/*
 * Mutable holder pairing a double with the fixed Number type tag.
 */
using CalvaVel.Tools.Visitors;

namespace CalvaVel.Tools.Evaluator.Visitors
{
    public class NumberValue : ICalvaVelValue
    {
        public CalvaVelType Type => CalvaVelType.Number;

        public double Value { get; set; }
    }
}
