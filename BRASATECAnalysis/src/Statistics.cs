using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis
{
    public static class Statistics
    {
        /// <summary>
        /// The median of an ordered sequence: its middle value, or the mean of its two middle values.
        /// </summary>
        public static double Median(this IOrderedEnumerable<double> values)
        {
            var list = values.ToList();
            int middle = list.Count / 2;
            return list.Count % 2 == 1 ? list[middle] : (list[middle - 1] + list[middle]) / 2.0;
        }

        /// <summary>
        /// Kish's effective sample size of a set of weights: (sum of weights)^2 / (sum of squared weights).
        /// </summary>
        public static double EffectiveSampleSize(IEnumerable<double> weights)
        {
            double sum = 0.0, sumsquares = 0.0;
            foreach (var w in weights)
            {
                sum += w;
                sumsquares += w * w;
            }
            return sum * sum / sumsquares;
        }
    }
}
