/*
 * Computes the five box plot statistics for a sequence of doubles. Create sorts the values and
 * takes the minimum and maximum. It then calls GetQuartile for 0.25, 0.5 and 0.75, which uses
 * fixed rules for two or three values and positional interpolation through Interpolate for four or
 * more.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis
{
    public class BoxPlotInfo
    {
        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public double FirstQuartile { get; private set; }

        public double Median { get; private set; }

        public double ThirdQuartile { get; private set; }

        private BoxPlotInfo() { }

        public static BoxPlotInfo Create(IEnumerable<double> values)
        {
            BoxPlotInfo info = new BoxPlotInfo();

            // An empty sequence returns an instance whose five properties all stay at 0.
            if (values.Count() == 0)
            {
                return info;
            }

            IOrderedEnumerable<double> sortedValues = values.OrderBy(x => x);

            info.Minimum = sortedValues.Min();
            info.Maximum = sortedValues.Max();

            info.FirstQuartile = GetQuartile(sortedValues, 0.25);
            info.Median = GetQuartile(sortedValues, 0.5);
            info.ThirdQuartile = GetQuartile(sortedValues, 0.75);

            return info;
        }

        private static double GetQuartile(IOrderedEnumerable<double> list, double quartile)
        {
            double result = 0.0;
            double value;
            double remainder;

            if (list.Count() <= 1)
            {
                return list.FirstOrDefault();
            }

            // With two values the quartiles lie a quarter, a half and three quarters of the way
            // from the lower to the higher value, so 1 and 5 give 2, 3 and 4. With two or three
            // values only the exact quartiles 0.25, 0.5 and 0.75 are accepted; any other value
            // throws.
            if (list.Count() == 2)
            {
               double diff = list.Last() - list.First();
               
               if (quartile == 0.25)
                    return list.First() + (diff * 0.25);
               else if (quartile == 0.5)
                    return list.Average();
               else if (quartile == 0.75)
                    return list.First() + (diff * 0.75);
               else
                    throw new ArgumentException("Unknown quartile value");          
            }
            else if (list.Count() == 3)
            {
               // The outer quartiles average an end value with the result of the list's Median
               // extension.
               if (quartile == 0.25)
                    return (list.First() + list.Median()) * 0.5;
               else if (quartile == 0.5)
                    return list.Median();
               else if (quartile == 0.75)
                    return (list.Last() + list.Median()) * 0.5;
               else
                    throw new ArgumentException("Unknown quartile value");
            }
            else
            {
                // Position (n + 1) * q is 1-based, so its floor minus one is the 0-based lower
                // index and the fraction weights the step to the next value. For n = 4 and q =
                // 0.25, 1.25 gives index 0 and the result x0 + 0.25 * (x1 - x0); for n = 7 and q =
                // 0.5, 4 has no fraction and picks x3.
                value = (list.Count() + 1) * quartile;
                remainder = value % 1;
                value =  Math.Floor(value) - 1;
            }

            if (remainder == 0)
            {
                result = list.ElementAt((int)value);
            }
            else
            {
                double v1 = list.ElementAt((int)value);
                double v2 = list.ElementAt((int)(value + 1));

                double inter = BoxPlotInfo.Interpolate(v1, v2, remainder);
                result = v1 + inter;
            }

            return result;

        }

        /// <summary>
        /// Returns only the offset from a, which the caller adds to a.
        /// </summary>
        private static double Interpolate(double a, double b, double remainder)
        {
            return (b - a) * remainder;
        }
    }
}
