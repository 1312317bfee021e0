/*
 * Reads a whitespace-separated numeric file into a jagged matrix. Read counts the non-blank lines
 * to get the row count. It then pulls every number from a TokenFileReader until NaN is returned,
 * and fills the rows left to right in reading order.
 */
using BRASATEC.Data.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BRASATEC.Data.Legacy
{
    public class LegacyMatrixFileReader
    {
        #region Properties
        public double[][] Matrix
        {
            get;
            private set;
        }
        #endregion

        #region Constructors
        private LegacyMatrixFileReader()
        {
        }
        #endregion

        #region Public Methods
        public static LegacyMatrixFileReader Read(string strFile)
        {
            if (!File.Exists(strFile))
            {
                throw new FileNotFoundException(String.Format("The file '{0}' could not be located.", strFile));
            }

            int rows = File.ReadAllLines(strFile).Where(l => !string.IsNullOrWhiteSpace(l)).Count();
            List<double> values = new List<double>();
            using (TokenFileReader reader = TokenFileReader.Open(strFile))
            {
                double d = reader.GetNumber(System.Globalization.CultureInfo.InvariantCulture, "field");
                while (!Double.IsNaN(d))
                {
                    values.Add(d);
                    d = reader.GetNumber(System.Globalization.CultureInfo.InvariantCulture, "field");
                }
            }
            // Columns are the total value count divided by rows, using integer division. Example:
            // 7 values on 3 lines give 2 columns, and the seventh value is dropped. A file with no
            // non-blank lines makes rows 0, and this division throws.
            int cols = values.Count / rows;

            LegacyMatrixFileReader file = new LegacyMatrixFileReader { Matrix = new double[rows][] };
            {
                // iValue keeps running across rows, so row 1 starts where row 0 ended.
                for (int iRow = 0, iValue = 0; iRow < rows; iRow++)
                {
                    file.Matrix[iRow] = new double[cols];
                    for (int iCol = 0; iCol < cols; iValue++, iCol++)
                    {
                        file.Matrix[iRow][iCol] = values[iValue];
                    }
                }
            }

            return file;
        }
        #endregion
    }
}
