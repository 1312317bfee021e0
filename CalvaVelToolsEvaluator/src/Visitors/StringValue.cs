/*
 * Mutable holder pairing a string with the fixed String type tag.
 */
using CalvaVel.Tools.Visitors;

namespace CalvaVel.Tools.Evaluator.Visitors
{
    public class StringValue : ICalvaVelValue
    {
        public CalvaVelType Type => CalvaVelType.String;

        public string Value { get; set; }
    }
}
