using System;

namespace BRASATEC
{
    /// <summary>
    /// Extension methods for dealing with conversion problems.
    /// </summary>
    public static class ConvertExtensions
    {
        /// <summary>
        /// Converts this <see cref="String"/> into an <see cref="Int32"/> applying the default value if the conversion fails.
        /// </summary>
        /// <param name="str">The string object to convert.</param>
        /// <param name="defaultvalue">The default value to use in the event of a failed conversion.</param>
        /// <returns></returns>
        public static int ToInt32OrDefault(this string str, IFormatProvider formatter = null, int defaultvalue = 0)
        {
            if (formatter == null)
            {
                int result;
                return Int32.TryParse(str, out result) ? result : defaultvalue;
            }
            else
            {
                try
                {
                    return Convert.ToInt32(str, formatter);
                }
                catch
                {
                    return defaultvalue;
                }
            }
        }

        /// <summary>
        /// Converts this <see cref="Double"/> into an <see cref="Int32"/> applying the default value if the conversion fails.
        /// </summary>
        /// <param name="str">The double object to convert.</param>
        /// <param name="defaultvalue">The default value to use in the event of a failed conversion.</param>
        /// <returns></returns>
        public static int ToInt32OrDefault(this double d, int defaultvalue = 0)
        {
            try
            {
                return Convert.ToInt32(d);
            }
            catch
            {
                return defaultvalue;
            }
        }

        /// <summary>
        /// Converts this <see cref="String"/> into a <see cref="Double"/> applying the default value if the conversion fails.
        /// </summary>
        /// <param name="str">The string object to convert.</param>
        /// <param name="defaultvalue">The default value to use in the event of a failed conversion.</param>
        /// <returns></returns>
        public static double ToDoubleOrDefault(this string str, IFormatProvider formatter = null, double defaultvalue = 0.0)
        {
            if (formatter == null)
            {
                double result;
                return Double.TryParse(str, out result) ? result : defaultvalue;
            }
            else
            {
                try
                {
                    return Convert.ToDouble(str, formatter);
                }
                catch
                {
                    return defaultvalue;
                }
            }
        }

        /// <summary>
        /// Converts this <see cref="Object"/> into a <see cref="Double"/> applying the default value if the conversion fails.
        /// </summary>
        /// <param name="obj">The string object to convert.</param>
        /// <param name="defaultvalue">The default value to use in the event of a failed conversion.</param>
        /// <returns></returns>
        public static double ToDoubleOrDefault(this object obj, double defaultvalue = 0.0)
        {
            try
            {
                return Convert.ToDouble(obj);
            }
            catch
            {
                return defaultvalue;
            }
        }

        public static double ToDoubleOrError(this string str, IFormatProvider formatter = null, string error = null)
        {
            try
            {
                if (formatter != null)
                    return Convert.ToDouble(str, formatter);
                return Convert.ToDouble(str);
            }
            catch
            {
                throw new Exception(error);
            }
        }
    }
}
