/*
 * Gives an enum value's DescriptionAttribute text, falling back to its ToString name when the
 * field carries none.
 */
using System;
using System.Linq;

namespace CalvaVel.Tools.Visitors
{
    public static class EnumExtensions
    {
        public static string GetDescription(this Enum enumVal)
        {
            // Finds the enum field named by the value, then takes the first of its attributes that
            // is a DescriptionAttribute. Other attribute types become null through the 'as' cast
            // and are skipped.
            var attr = enumVal
                .GetType()
                .GetField(enumVal.ToString())
                .GetCustomAttributes(false)
                .Select(o => o as System.ComponentModel.DescriptionAttribute)
                .FirstOrDefault(o => !(o is null));

            return attr?.Description ?? enumVal.ToString();
        }
    }
}
