/*
 * Parses a whitespace-token calibration file into per-respondent calibration records keyed by
 * respondent number. Open walks the tokens one respondent at a time. Each respondent has a
 * respondent number, a calibration count and an attribute count, then for each calibration one
 * response value and one level per attribute. The integer indexer reads the parsed respondents
 * back and yields null for numbers not in the file. I/O failures are rethrown as an IOException
 * naming the file, while format errors surface as exceptions quoting the reader's current line.
 */
using BRASATEC.Data;
using BRASATEC.Data.IO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BRASATEC.Data.Legacy
{
    public class LegacyCalibFile
    {
        #region Constructors
        private LegacyCalibFile()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Example: the tokens "101 2 3 7.5 1 2 1 4 2 1 3" give respondent 101 with two
        /// calibrations over three attributes. The first has response 7.5 at levels 1, 2, 1, and
        /// the second has response 4 at levels 2, 1, 3.
        /// </summary>
        public static LegacyCalibFile Open(string strFile)
        {
            try
            {
                LegacyCalibFile calib = new LegacyCalibFile();
                using (TokenFileReader reader = TokenFileReader.Open(strFile))
                {
                    // Read the respondents
                    string strToken = reader.GetNextToken();
                    // Reading stops at the first null or empty token, which is taken as the end of
                    // the data.
                    while (!String.IsNullOrEmpty(strToken))
                    {
                        // Respondent number
                        if (!strToken.IsInteger())
                        {
                            throw new Exception(String.Format("Error on line {0}: Respondent number is not an integer", reader.Line));
                        }
                        RespondentInfo respInfo = new RespondentInfo { RespNum = Convert.ToInt32(strToken) };

                        // Number of calibrations
                        strToken = reader.GetNextToken();
                        if (!strToken.IsInteger())
                        {
                            throw new Exception(String.Format("Error on line {0}: Number of calibrations is not an integer", reader.Line));
                        }
                        int cCalibrations = Convert.ToInt32(strToken);
                        // Every calibration of one respondent gets a levels array of the same
                        // length, cAttributes.
                        respInfo.CalibrationInfo = new CalibrationInfo[cCalibrations];

                        // Number of attributes
                        strToken = reader.GetNextToken();
                        if (!strToken.IsInteger())
                        {
                            throw new Exception(String.Format("Error on line {0}: Number of attributes is not an integer", reader.Line));
                        }
                        int cAttributes = Convert.ToInt32(strToken);

                        for (int iCalibration = 0; iCalibration < cCalibrations; iCalibration++)
                        {
                            respInfo.CalibrationInfo[iCalibration] = new CalibrationInfo { Levels = new int[cAttributes] };

                            strToken = reader.GetNextToken();
                            // Responses may be fractional and are parsed with the invariant
                            // culture, so a decimal point is expected whatever the machine's
                            // locale.
                            if (!strToken.IsNumber(CultureInfo.InvariantCulture, false))
                            {
                                throw new Exception(String.Format("Error on line {0}: Response is not a number", reader.Line));
                            }
                            respInfo.CalibrationInfo[iCalibration].Response = Convert.ToDouble(strToken, CultureInfo.InvariantCulture);

                            for (int iAttribute = 0; iAttribute < cAttributes; iAttribute++)
                            {
                                strToken = reader.GetNextToken();
                                if (!strToken.IsInteger())
                                {
                                    throw new Exception(String.Format("Error on line {0}: Attribute level is not an integer", reader.Line));
                                }
                                respInfo.CalibrationInfo[iCalibration].Levels[iAttribute] = Convert.ToInt32(strToken);
                            }
                        }

                        // A respondent number that appears again replaces the earlier entry
                        // without an error, so Count counts distinct numbers.
                        calib._respondents[respInfo.RespNum] = respInfo;

                        strToken = reader.GetNextToken();
                    }
                }

                return calib;
            }
            catch (IOException ioe)
            {
                // Only an IOException is rewrapped, with the original kept as the inner exception.
                // Parsing exceptions pass through unchanged.
                throw new IOException(String.Format("The file '{0}' could not be opened.  It may be open in another application.", strFile), ioe);
            }
        }
        #endregion

        #region File Info
        public static readonly string FileFilter = "Calibration Concept File (*.cal)|*.cal";
        public static readonly string FileExtension = ".cal";
        #endregion

        #region Indexer
        Dictionary<int, RespondentInfo> _respondents = new Dictionary<int, RespondentInfo>();
        /// <summary>
        /// Returns null rather than throwing for a respondent number that is not in the file.
        /// </summary>
        public RespondentInfo this[int resp]
        {
            get
            {
                if (this._respondents.ContainsKey(resp))
                {
                    return this._respondents[resp];
                }
                return null;
            }
        }
        public int Count
        {
            get
            {
                return this._respondents.Count();
            }
        }
        #endregion

        #region Nested Types
        public class RespondentInfo
        {
            #region Properties
            public int RespNum { get; set; }
            public CalibrationInfo[] CalibrationInfo { get; set; }
            /// <summary>
            /// Projects each calibration's response in file order. Returns null when
            /// CalibrationInfo was never set.
            /// </summary>
            public IEnumerable<double> Responses
            {
                get
                {
                    if (this.CalibrationInfo == null) { return null; }
                    return CalibrationInfo.Select(c => c.Response);
                }
            } 
            #endregion
        }

        /// <summary>
        /// One calibration entry. Levels holds one level number per attribute in file order, and
        /// Response holds the value read just before those levels.
        /// </summary>
        public class CalibrationInfo
        {
            #region Properties
            public int[] Levels { get; set; }
            public double Response { get; set; }
            #endregion
        }
        #endregion
    }
}
