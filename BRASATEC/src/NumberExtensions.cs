namespace BRASATEC
{
    /// <summary>
    /// Methods for numerical types.
    /// </summary>
    public static class NumberExtensions
    {
        /// <summary>
        /// Determines if a double is valid.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsValid(this double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        /// <summary>
        /// Restricts a value to a specified range.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static double Bound(this double value, double min, double max)
        {
            if (value < min)
            {
                return min;
            }
            else if (value > max)
            {
                return max;
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Restricts a value to a specified range.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static int Bound(this int value, int min, int max)
        {
            if (value < min)
            {
                return min;
            }
            else if (value > max)
            {
                return max;
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Gets the precision of the double.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int GetPrecision(this double value)
        {
            return (decimal.GetBits((decimal)value)[3] >> 16) & 0x000000FF;
        }

        /// <summary>
        /// Gets the ceiling given a range.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="step"></param>
        /// <returns></returns>
        public static double Ceiling(this double value, double step = 1.0)
        {
            return System.Math.Ceiling(value / step) * step;
        }

        /// <summary>
        /// Gets the floor given a range.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="step"></param>
        /// <returns></returns>
        public static double Floor(this double value, double step = 1.0)
        {
            return System.Math.Floor(value / step) * step;
        }

        /// <summary>
        /// Determines if value A is about value B, determining rounding errors.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="delta"></param>
        /// <returns></returns>
        public static bool AlmostEquals(this double a, double b, double delta = 1e-10)
        {
            return System.Math.Abs(a - b) < delta;
        }

        /// <summary>
        /// Rounds double to the nearest multiple.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="multiple"></param>
        /// <returns></returns>
        public static double RoundToNearest(this double a, double multiple)
        {
            return System.Math.Round(a / multiple) * multiple;
        }

        /// <summary>
        /// Determines if a number is between two values.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsBetween(this double a, double b, double c)
        {
            return a >= System.Math.Min(b, c) && a <= System.Math.Max(b, c);
        }
    }
}
