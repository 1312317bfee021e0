using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Mip solver coding for piecewise linear attributes.
    /// </summary>
    public static class PiecewiseCoding
    {
        /// <summary>
        /// Applys piecewise linear coding to a value.
        /// </summary>
        /// <param name="values">The collection of values for a piecewise linear attribute.</param>
        /// <param name="value">A level from the attribute.</param>
        /// <param name="extrapolationerror">Specifies whether to raise an exception when the value is beyond the bounds of the attribute's values.  If false, a collection of zeros is returned.</param>
        /// <returns>A collection of coded results</returns>
        public static System.Collections.Generic.IEnumerable<double> Code(System.Collections.Generic.IEnumerable<double> values, double value, bool extrapolationerror = true)
        {
            int iCount = values.Count();
            double[] dTerms = new double[iCount - 1];
            double[] dValues = values.Select(v => RescaleTerm(values, v)).ToArray();
            double dValue = RescaleTerm(values, value);

            if(dValue < dValues.Min())
            {
                if(extrapolationerror)
                {
                    throw new Exception(string.Format("A value of {0} was specified for a piecewise attribute.  The minimum value is {1}.", value, values.Min()));
                }
                return dTerms;
            }
            if(dValue > dValues.Max())
            {
                   if(extrapolationerror)
                   {
                        throw new Exception(string.Format("A value of {0} was specified for a piecewise attribute.  The maximum value is {1}.", value, values.Max()));
                   }
                   return dTerms;
            }

            for (int iTerm = 0;iTerm < iCount - 1;iTerm++)
            {
                if(dValue < dValues[iTerm])
                {
                    break;
                }

                dTerms[iTerm] = Math.Min(dValue, dValues[iTerm + 1]);
                if (iTerm > 0)
                {
                    dTerms[iTerm] -= dValues[iTerm];
                }
            }

            return dTerms;
        }

        //Normal coding for piecewise terms is from 0 to 1.  Mip solver uses a range where
        //the mean of all terms is zero.  This function transforms a term that would be
        //in the range [0,1] to the equivalent term in the range [-x,x] where x is length-1
        //for that attribute.
        private static double RescaleTerm(System.Collections.Generic.IEnumerable<double> values, double value)
        {
            double dN = values.Count() - 1;
            double dMin = values.Min();
            double dMax = values.Max();
            return 2 * (value - dMin) * dN / (dMax - dMin) - dN;
        }
    }
}
