/*
 * Declares a bit-flag set of script operators and a read-only configuration that switches language
 * features on or off and carries two operator masks, one for unary and one for binary operators.
 */
using System;

namespace CalvaVel.Tools.Visitors
{
    /// <summary>
    /// Each base operator owns one bit from 0x1 to 0x8000, so any subset fits in the low 16 bits,
    /// combined with | and tested with &amp;.
    /// </summary>
    [Flags]
    public enum OperatorToken
    {
        Undefined                 = 0,
        PlusOperator              = 0x1,
        NotOperator               = 0x2,
        MinusOperator             = 0x4,
        PowerOperator             = 0x8,
        MultOperator              = 0x10,
        DivisionOperator          = 0x20,
        ModOperator               = 0x40,
        ConcatOperator            = 0x80,
        AndOperator               = 0x100,
        OrOperator                = 0x200,
        LessThanOperator          = 0x400,
        GreaterThanOperator       = 0x800,
        LessThanEqualOperator     = 0x1000,
        GreaterThanEqualOperator  = 0x2000,
        EqualOperator             = 0x4000,
        NotEqualOperator          = 0x8000,

        // Other names of the same operators, one value per operator text
        UnaryMinus                = MinusOperator,
        /// <summary>
        /// These names reuse the base values, so unary and binary minus share bit 0x4; a mask
        /// cannot hold one without the other, and turning a value back into text may give either
        /// name.
        /// </summary>
        UnaryPlus                 = PlusOperator,
        LogicalNot                = NotOperator,
        BinaryMinus               = MinusOperator,
        BinaryPlus                = PlusOperator,
        Power                     = PowerOperator,
        Asterisk                  = MultOperator,
        Slash                     = DivisionOperator,
        Modulo                    = ModOperator,
        Concat                    = ConcatOperator,
        LessThan                  = LessThanOperator,
        GreaterThan               = GreaterThanOperator,
        LessThanOrEqual           = LessThanEqualOperator,
        GreatherThanOrEqual       = GreaterThanEqualOperator,
        Equals                    = EqualOperator,
        NotEquals                 = NotEqualOperator,
        LogicalAnd                = AndOperator,
        LogicalOr                 = OrOperator,

        /// <summary>
        /// 0x1 | 0x2 | 0x4 gives 0x7.
        /// </summary>
        UnaryOperators = PlusOperator | NotOperator | MinusOperator,
        /// <summary>
        /// 0xFFFF with bit 0x2 cleared gives 0xFFFD, every operator bit except Not, Plus and Minus
        /// included.
        /// </summary>
        BinaryOperators = 0xFFFF & ~NotOperator
    }

    public interface ICalvaVelConfiguration
    {
        bool EnableUnverifiedPerl { get; }

        bool EnableFunctionCalls { get; }

        bool EnableIfStatements { get; }

        bool EnableHtmlBlocks { get; }

        bool EnableExpandedVariableNames { get; }
        /// <summary>
        /// Masks of OperatorToken bits; Undefined (0) has no operator bit set.
        /// </summary>
        OperatorToken EnabledUnaryOperators { get; }
        OperatorToken EnabledBinaryOperators { get; }
    }
}
