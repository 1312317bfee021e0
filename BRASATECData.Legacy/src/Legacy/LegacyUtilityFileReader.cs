/*
 * Parses the legacy part-worth text format token by token: a header describing attributes, levels,
 * codings, interactions and labels, followed by one utility record per respondent. ReadHeader must
 * be called first, because it records whether a none parameter exists, and ReadNextRespondent
 * checks each record's none field against that flag. Header parsing compares the declared
 * parameter count with the count derived from levels, codings and interactions, so a file whose
 * sections disagree is rejected before any respondent is read. All numbers are parsed with the
 * invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.IO;

namespace BRASATEC.Data.Legacy
{
    public class LegacyUtilityFileReader : IDisposable
    {
        private LegacyUtilityFileReader()
        {
        }

        /// <summary>
        /// Open-dialog filter string covering both extensions.
        /// </summary>
        public static readonly string FileFilter = "Part Worths File (*.hbu;*.utl)|*.hbu;*.utl";
        public static readonly string HbuFileFilter = "Part Worths File (*.hbu)|*.hbu";
        private TokenFileReader _datafile;
        private string _filename = string.Empty;
        /// <summary>
        /// Set by ReadHeader and used by ReadNextRespondent to validate the none field.
        /// </summary>
        private bool _noneOption;
        public static readonly string HbuFileExtension = ".hbu";
        public static readonly string UtlFileExtension = ".utl";

        public static LegacyUtilityFileReader Open(string strFile)
        {
            return new LegacyUtilityFileReader { _filename = strFile, _datafile = TokenFileReader.Open(strFile) };
        }

        public int Line => _datafile.Line;

        /// <summary>
        /// Reads the header in this order: a line with the attribute count, none flag, parameter
        /// count and two group counts; then the level counts; then an attribute-by-attribute effect
        /// matrix; then one label line per parameter.
        /// </summary>
        public void ReadHeader(ref int iNumAttributes, ref int[] aiNumLevels, ref AttributeCodingMethod[] aenumAttCodings, ref int[][] aaiInteractions, ref string[] astrLabels, ref bool bNoneOption)
        {
            // read basic header parameters
            iNumAttributes = _datafile.GetPositiveInteger("number of attributes");
            // A result of -1 is treated as nothing left to read, which here means the file is
            // empty.
            if (iNumAttributes == -1)
                throw new Exception("The utilities file contains no data.");
            bNoneOption = _datafile.GetPositiveInteger("none option") > 0;
            _noneOption = bNoneOption;
            var iNumParams = _datafile.GetPositiveInteger("number of parameters");
            // The group counts are read only to move past them; their values are discarded.
            _datafile.GetPositiveInteger("minimum number of groups");
            _datafile.GetPositiveInteger("maximum number of groups");

            aiNumLevels = new int[iNumAttributes];
            for (var i = 0; i < iNumAttributes; ++i)
                aiNumLevels[i] = _datafile.GetPositiveInteger("number of levels");

            // read codings for each attribute and effect
            aenumAttCodings = new AttributeCodingMethod[iNumAttributes];
            var interactions = new List<int[]>();
            // Diagonal entries give each attribute's coding. An off-diagonal 1 above the diagonal
            // marks an interaction between attributes i and j, while entries below the diagonal
            // are only range-checked.
            for (var i = 0; i < iNumAttributes; ++i)
                for (var j = 0; j < iNumAttributes; ++j)
                {
                    var iEffect = _datafile.GetInteger("effect");
                    if (iEffect < -1 || iEffect > 1)
                        throw new Exception("The effect section of the header is invalid.");
                    if (i == j)
                        switch (iEffect)
                        {
                            case 1:
                                aenumAttCodings[i] = AttributeCodingMethod.PartWorth;
                                break;
                            case -1:
                                aenumAttCodings[i] = AttributeCodingMethod.Linear;
                                break;
                            case 0:
                                aenumAttCodings[i] = AttributeCodingMethod.Excluded;
                                break;
                            default:
                                throw new Exception("The effect section of the header is invalid.");
                        }
                    else if (i < j && iEffect == 1)
                        interactions.Add(new[] { i, j });
                }

            aaiInteractions = interactions.ToArray();

            // count total number of parameters
            int iParamCount = 0;
            // Part-worth attributes add one parameter per level, linear attributes add one, and
            // excluded ones add none; each interaction then adds the product of its two
            // attributes' counts. Example: levels 3, 4 and 2 coded part-worth, part-worth and
            // linear, with interaction (0,1) and a none option, give 3 + 4 + 1 + 12 + 1 = 21.
            for (var i = 0; i < iNumAttributes; ++i)
                switch (aenumAttCodings[i])
                {
                    case AttributeCodingMethod.PartWorth:
                        iParamCount += aiNumLevels[i];
                        break;
                    case AttributeCodingMethod.Linear:
                        ++iParamCount;
                        break;
                }

            // An excluded attribute leaves its count at 0, so any interaction involving it adds no
            // parameters.
            for (int i = 0; i < aaiInteractions.RowCount(); ++i)
            {
                int j, iFirstAttCount = 0;
                switch (aenumAttCodings[aaiInteractions[i][0]])
                {
                    case AttributeCodingMethod.PartWorth:
                        iFirstAttCount = aiNumLevels[aaiInteractions[i][0]];
                        break;
                    case AttributeCodingMethod.Linear:
                        iFirstAttCount = 1;
                        break;
                }

                int iSecondAttCount = 0;
                switch (aenumAttCodings[j = aaiInteractions[i][1]])
                {
                    case AttributeCodingMethod.PartWorth:
                        iSecondAttCount = aiNumLevels[j];
                        break;
                    case AttributeCodingMethod.Linear:
                        iSecondAttCount = 1;
                        break;
                }

                iParamCount += iFirstAttCount * iSecondAttCount;
            }

            if (bNoneOption)
                ++iParamCount;

            // Must equal the declared count exactly; the same count also bounds how many label
            // lines are read below.
            if (iParamCount != iNumParams)
                throw new Exception("The number of parameters specified on the first line does not match the attribute information.");

            try
            {
                // read labels for the attributes, levels, and interactions
                var labels = new List<string>();
                int iLabelCount = 0;
                for (var i = 0; i < iNumAttributes; ++i)
                    switch (aenumAttCodings[i])
                    {
                        case AttributeCodingMethod.PartWorth:
                            for (var j = 0; j < aiNumLevels[i]; ++j)
                            {
                                // Label lines start with attribute and level numbers. Splitting
                                // into at most three pieces keeps spaces inside the label, so "2 1
                                // Extra large" yields "Extra large".
                                var astrAtt = _datafile.GetNextLine().Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
                                labels.Add(astrAtt[2]);
                                ++iLabelCount;
                            }
                            break;
                        case AttributeCodingMethod.Linear:
                            var astrAttribute = _datafile.GetNextLine().Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
                            labels.Add(astrAttribute[2]);
                            ++iLabelCount;
                            break;
                    }

                // Lines after the attribute labels, such as interaction and none labels, are taken
                // whole until one label per parameter has been read.
                for (; iLabelCount < iNumParams; ++iLabelCount)
                    labels.Add(_datafile.GetNextLine());

                // The last label is always dropped when a none parameter exists, so the returned
                // array has one entry per parameter, minus the none.
                if (_noneOption)
                    labels.RemoveAt(labels.Count - 1);

                astrLabels = labels.ToArray();
            }
            catch
            {
                // Any failure here, including a label line with fewer than three pieces, is
                // reported with this one message.
                throw new Exception("An error occurred reading the level labels.  Please check the file.");
            }
        }

        /// <summary>
        /// Returns false at the end of the data. Otherwise it fills the outputs from one record
        /// laid out as ID, fit, merged-variable count, parameter count, none field, merged
        /// variables and utilities. The parameter count comes from the record itself and is not
        /// compared with the header.
        /// </summary>
        public bool ReadNextRespondent(ref int iRespID, ref double dFit, ref int iInterviewDuration, ref double[] adMergedVariables, ref double[] adUtilities)
        {
            iRespID = _datafile.GetPositiveInteger("respondent number");
            if (iRespID == -1)
                return false;

            // The fit is stored as an integer in thousandths: -1 means absent and stays -1, values
            // 0 to 1000 map to 0.0 to 1.0 (853 becomes 0.853), and anything else throws.
            var iFit = _datafile.GetInteger("fit statistic");
            if (iFit == -1)
                dFit = -1;
            else if (iFit >= 0 && iFit <= 1000)
                dFit = iFit / 1000.0;
            else
                throw new Exception(string.Format("The fit statistic ({0}) on line {1}, position {2} is not valid.", iFit, _datafile.Line, _datafile.Token));

            var iMergedVarCount = _datafile.GetPositiveInteger("number of merged variables");
            var iParamCount = _datafile.GetPositiveInteger("number of parameters");

            var iNone = _datafile.GetInteger("none option");
            // int.MaxValue is treated as the file ending in the middle of a record.
            if (iNone == int.MaxValue)
                throw new Exception($"Unexpected end of file found on line {_datafile.Line}.");

            // When the header declares a none parameter, this field must be -1; otherwise any
            // value passes. The value is returned through iInterviewDuration.
            if (_noneOption && iNone != -1)
                throw new Exception(string.Format("The none option ({0}) on line {1}, position {2} is not valid.", iNone, _datafile.Line, _datafile.Token));

            iInterviewDuration = iNone;

            // With no merged variables, the caller's array is left untouched rather than emptied.
            if (iMergedVarCount > 0)
            {
                var mergedVariables = new List<double>();
                for (int i = 0; i < iMergedVarCount; ++i)
                {
                    var strUtility = _datafile.GetNextToken();
                    if (!strUtility.IsNumber(CultureInfo.InvariantCulture, false))
                        throw new Exception(string.Format("The merged variable {0} on line {1}, position {2} is not valid.", strUtility, _datafile.Line, _datafile.Token));

                    mergedVariables.Add(Convert.ToDouble(strUtility, CultureInfo.InvariantCulture));
                }

                adMergedVariables = mergedVariables.ToArray();
            }

            var utilities = new List<double>();
            for (int i = 0; i < iParamCount; ++i)
            {
                var strUtility = _datafile.GetNextToken();
                if (!strUtility.IsNumber(CultureInfo.InvariantCulture, false))
                    throw new Exception(string.Format("The utility {0} on line {1}, position {2} is not valid.", strUtility, _datafile.Line, _datafile.Token));

                utilities.Add(Convert.ToDouble(strUtility, CultureInfo.InvariantCulture));
            }

            adUtilities = utilities.ToArray();

            return true;
        }

        /// <summary>
        /// Closes the token reader and clears the reference to it; calling it again does nothing further.
        /// </summary>
        public void Close()
        {
            if (_datafile != default(TokenFileReader))
            {
                _datafile.Close();
                _datafile = default(TokenFileReader);
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
