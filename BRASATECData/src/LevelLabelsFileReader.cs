using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;

namespace BRASATEC.Data
{
    /// <summary>
    /// Provides methods for reading the ssilv file format.  The category labels (level labels)
    /// can be queried by specifying a zero-based (column, row) value.  If the ssilv file contains
    /// values for the levels, these can be queried as well.  If only the level labels are defined,
    /// the object will return zero-based values for the levels.
    /// </summary>
    public class LevelLabelsFileReader
    {
        #region Attributes

        private Dictionary<int, Dictionary<int, string>> dicLabels = new Dictionary<int, Dictionary<int, string>>();
        private Dictionary<int, Dictionary<int, double>> dicValues = new Dictionary<int, Dictionary<int, double>>();

        #endregion

        #region Constructors

        private LevelLabelsFileReader()
        {
        }

        #endregion

        #region Operations

        /// <summary>
        /// Opens and parses an ssilv file.
        /// </summary>
        /// <param name="strFileName">The name of the ssilv file to open.</param>
        /// <param name="locale">The locale to use when parsing the level values in the file if the file or level values.</param>
        /// <returns>A LevelLabelsFileReader containing the labels and level values for categorical or gridded variables (i.e. variables with level labels).</returns>
        public static LevelLabelsFileReader Open(string strFileName, CultureInfo locale)
        {
            try
            {
                LevelLabelsFileReader reader = new LevelLabelsFileReader();

                using (BRASATEC.Data.IO.CSVFileReader file = BRASATEC.Data.IO.CSVFileReader.Open(strFileName, locale))
                {
                    // Determine if there is a header row.
                    int iRows = 1;
                    try
                    {
                        string[] lstColumns = file.ColumnLabels;
                        if (lstColumns == null)
                            throw new System.Exception();

                        // Tale a look at the first cell to see if it can be parsed as a number.
                        double dVal;
                        if (!Double.TryParse(lstColumns[0], out dVal))
                        {
                            // Skip the header row
                            file.ReadLine();
                            iRows = 2;
                        }
                    }
                    catch
                    {
                        throw new Exception("There was an error attempting to read the header row.");
                    }

                    // Read the rest of the file now.
                    string[] lstElements = null;
                    while ((lstElements = file.ReadLine()) != null && lstElements.Length > 0)
                    {
                        if (lstElements.Length != 3 && lstElements.Length != 4)
                        {
                            throw new System.Exception(String.Format("There are {0} columns on row {1}, however there should be 3 (for level labels) or 4 (for level labels and values).  Something may be wrong with the file.", lstElements.Length, iRows));
                        }

                        try
                        {
                            int iColumn = Convert.ToInt32(lstElements[0]) - 1;
                            int iRow = Convert.ToInt32(lstElements[1]) - 1;

                            if (!reader.dicLabels.ContainsKey(iColumn))
                            {
                                reader.dicLabels[iColumn] = new Dictionary<int, string>();
                                reader.dicValues[iColumn] = new Dictionary<int, double>();
                            }

                            string strLabel = lstElements[2];

                            if(strLabel.StartsWith("\"") && strLabel.EndsWith("\""))
                            {
                                strLabel = strLabel.Remove(0, 1);
                                strLabel = strLabel.Remove(strLabel.Length - 1, 1);
                            }

                            // Replace double double-quotes with a single double-quote
                            strLabel = strLabel.Replace("\"\"", "\"");

                            reader.dicLabels[iColumn][iRow] = strLabel;

                            if (lstElements.Length == 4)
                                reader.dicValues[iColumn][iRow] = Convert.ToDouble(lstElements[3], locale);
                            else
                                reader.dicValues[iColumn][iRow] = iRow;
                        }
                        catch
                        {
                            throw new System.Exception(String.Format("There was an error reading row {0}.  Please make sure the file is formatted correctly.", iRows));
                        }

                        iRows++;
                    }
                }

                return reader;
            }
            catch (IOException e)
            {
                throw new IOException(String.Format("The file '{0}' could not be opened.  It may be open in another application.", strFileName), e);
            }
        }

        /// <summary>
        /// Query for the level label or (if defined) value at a zero-based specific column and row index.
        /// </summary>
        /// <param name="att">The zero-based column of the level.</param>
        /// <param name="lev">The zero-based row of the level.</param>
        /// <param name="strLabel">The level label at the specfied position if defined, otherwise empty.</param>
        /// <param name="dValue">The value defined for the level.  If there were no values defined in the ssilv file, the zero-based row number will be returned.</param>
        public bool Query(int att, int lev, ref string strLabel, ref double dValue)
        {
            if (!dicLabels.ContainsKey(att))
                return false;
            if (!dicLabels[att].ContainsKey(lev))
                return false;

            strLabel = dicLabels[att][lev];
            dValue = dicValues[att][lev];

            return true;
        }

        #endregion
    }
}
