/*
 * Converts between level values and 1-based level codes by piecewise linear interpolation over an
 * ordered list of level values. Beyond either end it extrapolates with the slope of the first or
 * last segment. double.Epsilon is treated as a missing marker and passes through both conversions
 * unchanged. ToLevelCode always reads array[1], so it needs at least two levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Data
{
    public static class LevelValues
    {
        public static double ToLevelCode(double val, IEnumerable<double> values)
        {
            // Missing value?
            if (val == double.Epsilon)
                return double.Epsilon;

            // Determine ascending or descending order
            int j;
            var array = values.ToArray();
            int iLevels = array.Length;
            // Only the first two values decide the direction; later values are assumed to follow
            // it, and equal first values throw.
            if (array[0] < array[1])
            {
                // Ascending order
                for (j = 0; j < iLevels; ++j)
                {
                    if (array[j] > val)
                        break;
                }
            }
            else if (array[0] > array[1])
            {
                // Descending order
                for (j = 0; j < iLevels; ++j)
                {
                    if (array[j] < val)
                        break;
                }
            }
            else
            {
                throw new Exception("Error:  Assigned Level Values must be either ascending or descending.");
            }

            // Example with values {10, 20, 30}: val 25 breaks at j = 2, giving 2 + 5/10 = 2.5. Val
            // 5 gives j = 0 and 1 - 5/10 = 0.5. Val 40 gives j = 3 and 3 + 10/10 = 4. Val 20 gives
            // exactly 2.
            double level = 0.0;
            if (j == 0)
                level = 1.0 - Math.Abs(array[0] - val) / Math.Abs(array[1] - array[0]);
            else if (j == iLevels)
                level = iLevels + Math.Abs(val - array[iLevels - 1]) / Math.Abs(array[iLevels - 1] - array[iLevels - 2]);
            else
                level = j + Math.Abs(val - array[j - 1]) / Math.Abs(array[j] - array[j - 1]);

            return level;
        }

        public static double ToLevelValue(double code, IEnumerable<double> values)
        {
            // Missing value?
            if (code == double.Epsilon)
                return double.Epsilon;

            double m = 0.0;
            double b = 0.0;
            var array = values.ToArray();
            int iLevels = array.Length;
            // Inverse of ToLevelCode, with {10, 20, 30}: code 0.5 uses m = 10, b = 0 and gives 5,
            // and code 4 uses m = 10, b = 0 and gives 40. A code equal to the level count falls
            // into the middle branch and returns the last value.
            if (code < 1.0)
            {
                m = array[1] - array[0];
                b = array[0] - m;
            }
            else if (code > iLevels)
            {
                m = array[iLevels - 1] - array[iLevels - 2];
                b = array[iLevels - 1] - m * iLevels;
            }
            else
            {
                // Ex.
                //
                //     1   2  
                //     |---|
                //         MISSING
                //        |
                // floor = 1, 
                // ceiling = 2
                int iFloor = Convert.ToInt32(Math.Floor(code)) - 1;
                // Code 2.5 gives iFloor 1 and iCeil 2, so m = 10, b = 20 - 10 * 2 = 0, and the
                // result is 25. A whole code such as 2 makes both indices equal and returns
                // array[1] directly.
                int iCeil = Convert.ToInt32(Math.Ceiling(code)) - 1;

                if (iFloor == iCeil)
                    return array[iFloor];

                m = array[iCeil] - array[iFloor];
                b = array[iFloor] - m * (iFloor + 1);
            }

            return m * code + b;
        }

        /// <summary>
        /// True for a non-missing value outside the min to max range of the levels, i.e. one that
        /// ToLevelCode extrapolates rather than interpolates.
        /// </summary>
        public static bool IsExtrapolatedValue(double val, IEnumerable<double> values)
        {
            return val != double.Epsilon && (val < values.Min() || val > values.Max());
        }
    }
}
