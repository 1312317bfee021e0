/*
 * Streams records from a draw file one at a time, through a TokenFileReader held open between
 * calls. Each record has a respondent number, a fit value, a merged-variable count, a utility
 * count and a none flag, followed by the merged variables and then the utilities. ReadNextDraw
 * returns false at the end of the tokens or once the reader is closed. It throws with line and
 * position when a field is malformed. Close and Dispose release the underlying reader and may be
 * called more than once.
 */
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.IO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BRASATEC.Data.Legacy
{
    public class LegacyUtilityDrawFileReader : IDisposable
    {
        #region Fields
        /// <summary>
        /// Null after Close, which is what makes later ReadNextDraw calls return false.
        /// </summary>
        TokenFileReader _datafile;
        string _filename = String.Empty;
        #endregion

        #region Constructors
        private LegacyUtilityDrawFileReader()
        {
        } 
        #endregion

        #region Methods
        public static LegacyUtilityDrawFileReader Open(string strDataFile)
        {
            // The token reader is opened here and owned by this instance until Close.
            return new LegacyUtilityDrawFileReader { _filename = strDataFile, _datafile = TokenFileReader.Open(strDataFile) };
        }

        /// <summary>
        /// Example: the tokens "12 734 1 3 0 5 0.2 -0.1 0.4" give respondent 12, fit 0.734, draw 5,
        /// no none option, and the utilities [0.2, -0.1, 0.4].
        /// </summary>
        public bool ReadNextDraw(
            ref int iRespID,
            ref int iDraw,
            ref double dFit,
            ref bool bNone,
            ref double[] adUtilities)
        {
            if (_datafile == null)
            {
                return false;
            }

            // Respondent number
            string strToken = _datafile.GetNextToken();
            // A null token where a record would start is the normal end of the file.
            if (strToken == null)
            {
                return false;
            }
            else if (!strToken.IsPositiveInteger())
            {
                throw new Exception(
                    string.Format(
                    "The respondent number {0} on line {1}, position {2} is not valid.",
                    strToken,
                    _datafile.Line,
                    _datafile.Token));
            }
            iRespID = Convert.ToInt32(strToken);

            // Fit statistic
            strToken = _datafile.GetNextToken();
            if (!strToken.IsNumber(CultureInfo.InvariantCulture))
            {
                throw new Exception(
                    string.Format(
                    "The fit statistic {0} on line {1}, position {2} is not valid.",
                    strToken,
                    _datafile.Line,
                    _datafile.Token));
            }
            // The fit is scaled down by 1000, so a token of 734 yields 0.734.
            dFit = Convert.ToDouble(strToken, CultureInfo.InvariantCulture) / 1000.0;

            // Number of merged variables
            string strMerged = _datafile.GetNextToken();
            if (!strMerged.IsPositiveInteger())
            {
                throw new Exception(
                    string.Format(
                    "The number of merged variables {0} on line {1}, position {2} is not valid.",
                    strMerged,
                    _datafile.Line,
                    _datafile.Token));
            }
            int iMerged = Convert.ToInt32(strMerged);

            // Utilities
            string strUtils = _datafile.GetNextToken();
            if (!strUtils.IsPositiveInteger())
            {
                throw new Exception(
                    string.Format(
                    "The number of utilities {0} on line {1}, position {2} is not valid.",
                    strUtils,
                    _datafile.Line,
                    _datafile.Token));
            }
            int iUtilities = Convert.ToInt32(strUtils);

            // Had none option?
            string strNone = _datafile.GetNextToken();
            if (!strNone.IsPositiveInteger())
            {
                throw new Exception(
                    string.Format(
                    "The none option {0} on line {1}, position {2} is not valid.",
                    strNone,
                    _datafile.Line,
                    _datafile.Token));
            }
            // Any non-zero value sets bNone.
            bNone = Convert.ToInt32(strNone) != 0;

            // Most records will only have one merged variable in the draw file at V6.
            // That is the one used consistently in Discover.
            iDraw = 0;
            // With exactly one merged variable, that token is read as the draw number. If it is
            // not a positive integer, it is still consumed and iDraw stays 0.
            if (iMerged == 1)
            {
                string strDraw = _datafile.GetNextToken();
                if (strDraw.IsPositiveInteger())
                {
                    iDraw = Convert.ToInt32(strDraw);
                }
            }
            else if (iMerged > 0)
            {
                // Spin through the extra data
                for (int i = 0; i < iMerged; i++)
                {
                    // Discarded so that the next token read is the first utility.
                    _datafile.GetNextToken();
                }
            }

            List<double> adValues = new List<double>();
            for (int i = 0; i < iUtilities; i++)
            {
                string strUtilityValue = _datafile.GetNextToken();
                if (!strUtilityValue.IsNumber(CultureInfo.InvariantCulture))
                {
                    throw new Exception(
                        string.Format(
                        "The utility {0} on line {1}, position {2} is not valid.",
                        strUtilityValue,
                        _datafile.Line,
                        _datafile.Token));
                }
                adValues.Add(Convert.ToDouble(strUtilityValue, CultureInfo.InvariantCulture));
            }

            // A new array is built for every record, so arrays returned by earlier calls are not
            // overwritten by later reads.
            adUtilities = adValues.ToArray();

            return true;
        }

        /// <summary>
        /// A second call does nothing, because the field is cleared after disposal.
        /// </summary>
        public void Close()
        {
            if (_datafile != null)
            {
                _datafile.Dispose();
                _datafile = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        #endregion

        #region File Info
        public static readonly string FileFilter = "Draw File (*.dra)|*.dra";
        public static readonly string FileExtension = ".dra";
        #endregion
    }
}
