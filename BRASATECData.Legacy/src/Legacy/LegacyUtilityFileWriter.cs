/*
 * Writes the legacy part-worth text format that LegacyUtilityFileReader parses: a header built
 * either from explicit arrays or from an attribute model, then one line per respondent. The model
 * overload turns the model into arrays and labels and hands them to the array overload. The array
 * overload recomputes the parameter count, writes the effect matrix and emits the labels. Create
 * must come first, the header must be written before any respondent line, and Close flushes the
 * file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Data.Legacy
{
    public class LegacyUtilityFileWriter : IDisposable
    {
        private LegacyUtilityFileWriter()
        {
        }

        public static readonly string FileFilter = "Part Worths File (*.hbu;*.utl)|*.hbu;*.utl";
        public static readonly string HbuFileFilter = "Part Worths File (*.hbu)|*.hbu";
        private StreamWriter _datafile;
        private string _filename = string.Empty;
        public static readonly string HbuFileExtension = ".hbu";
        public static readonly string UtlFileExtension = ".utl";

        /// <summary>
        /// Overwrites any existing file and writes UTF-8 text.
        /// </summary>
        public static LegacyUtilityFileWriter Create(string strFile)
        {
            return new LegacyUtilityFileWriter { _filename = strFile, _datafile = new StreamWriter(strFile, false, Encoding.UTF8) };
        }

        /// <summary>
        /// Only part-worth, linear and excluded codings can be written; any other coding throws
        /// before anything reaches the file.
        /// </summary>
        public void WriteHeader(int iNumAttributes, int[] aiNumLevels, AttributeCodingMethod[] aenumAttCodings, int[][] aaiInteractions, bool bNoneOption, string[] astrLabels)
        {
            int iParamCount = 0;
            for (var i = 0; i < iNumAttributes; ++i)
                switch (aenumAttCodings[i])
                {
                    case AttributeCodingMethod.Excluded:
                        break;
                    case AttributeCodingMethod.PartWorth:
                        iParamCount += aiNumLevels[i];
                        break;
                    case AttributeCodingMethod.Linear:
                        ++iParamCount;
                        break;
                    default:
                        throw new Exception("This file only allows part-worth, linear or excluded codings.");
                }

            // A null interaction array means no interactions. An interaction with an excluded
            // attribute adds 0 × n = 0 parameters.
            if (aaiInteractions != default(int[][]))
                foreach (var pair in aaiInteractions)
                {
                    int iFirstAttCount = 0;
                    switch (aenumAttCodings[pair[0]])
                    {
                        case AttributeCodingMethod.Excluded:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            iFirstAttCount = aiNumLevels[pair[0]];
                            break;
                        case AttributeCodingMethod.Linear:
                            iFirstAttCount = 1;
                            break;
                    }

                    int iSecondAttCount = 0;
                    switch (aenumAttCodings[pair[1]])
                    {
                        case AttributeCodingMethod.Excluded:
                            break;
                        case AttributeCodingMethod.PartWorth:
                            iSecondAttCount = aiNumLevels[pair[1]];
                            break;
                        case AttributeCodingMethod.Linear:
                            iSecondAttCount = 1;
                            break;
                    }

                    iParamCount += iFirstAttCount * iSecondAttCount;
                }

            if (bNoneOption)
                ++iParamCount;

            // First header line: attribute count, none flag as 1 or 0, parameter count, and
            // minimum and maximum group counts both fixed at 1.
            _datafile.WriteLine("{0} {1} {2} 1 1", iNumAttributes, bNoneOption ? 1 : 0, iParamCount);
            _datafile.WriteLine(string.Join(" ", aiNumLevels.Select(x => x.ToString())));

            // The effect matrix has 1 on the diagonal for part-worth, -1 for linear and 0 for
            // excluded. Interactions are written as 1 in both triangles, and the reader uses only
            // the upper one. Each value is preceded by a space.
            var aaiEffects = new int[iNumAttributes, iNumAttributes];
            for (var i = 0; i < iNumAttributes; ++i)
                switch (aenumAttCodings[i])
                {
                    case AttributeCodingMethod.PartWorth:
                        aaiEffects[i, i] = 1;
                        break;
                    case AttributeCodingMethod.Linear:
                        aaiEffects[i, i] = -1;
                        break;
                }

            if (aaiInteractions != default(int[][]))
                foreach (var pair in aaiInteractions)
                {
                    aaiEffects[pair[0], pair[1]] = 1;
                    aaiEffects[pair[1], pair[0]] = 1;
                }

            for (var i = 0; i < iNumAttributes; ++i)
            {
                for (var j = 0; j < iNumAttributes; ++j)
                    _datafile.Write(" {0}", aaiEffects[i, j]);
                _datafile.WriteLine();
            }

            // k walks astrLabels in the same order the reader consumes them. Attribute and level
            // numbers are written 1-based, so the second level of the first attribute becomes "1 2
            // label".
            var k = 0;
            for (var i = 0; i < iNumAttributes; ++i)
                switch (aenumAttCodings[i])
                {
                    case AttributeCodingMethod.PartWorth:
                        for (var j = 0; j < aiNumLevels[i]; ++j)
                            _datafile.WriteLine("{0} {1} {2}", i + 1, j + 1, astrLabels[k++]);
                        break;
                    case AttributeCodingMethod.Linear:
                        _datafile.WriteLine("{0} 1 {1}", i + 1, astrLabels[k++]);
                        break;
                }

            // Remaining labels, such as interaction labels, are written one per line, stopping at
            // the parameter count or the end of the array, whichever comes first.
            for (; k < iParamCount && k < astrLabels.Length; ++k)
                _datafile.WriteLine(astrLabels[k]);

            // When the labels are exactly one short of the parameter count, "NONE" fills the none
            // parameter's slot; the reader always drops that last label again.
            if (bNoneOption && (astrLabels.Length == iParamCount - 1))
                _datafile.WriteLine("NONE");
        }

        // Header from the LCA algorithm
        public void WriteHeader(IAttributeModel modelinfo, bool bNoneOption)
        {
            // Builds the header inputs from the model: level counts and codings are copied for
            // every attribute, and labels are collected per attribute and then per interaction,
            // before the array overload does the writing.
            var iNumAttributes = modelinfo.AttributeCount;
            var aiNumLevels = new int[iNumAttributes];
            var aenumAttCodings = new AttributeCodingMethod[iNumAttributes];
            var saInteractions = new List<int[]>();
            var strLabels = new List<string>();

            for (var i = 0; i < modelinfo.AttributeCount; ++i)
            {
                aiNumLevels[i] = modelinfo.GetAttributeLevelCount(i);
                var enumCoding = modelinfo.GetAttributeCodingMethod(i);
                // The file knows part-worth, linear and excluded codings: a non-informative attribute
                // is written as part-worth, and a price or constant attribute as linear.
                aenumAttCodings[i] = enumCoding == AttributeCodingMethod.NonInformative ? AttributeCodingMethod.PartWorth
                    : enumCoding == AttributeCodingMethod.Price || enumCoding == AttributeCodingMethod.Constant ? AttributeCodingMethod.Linear : enumCoding;

                switch (enumCoding)
                {
                    // Excluded attributes get no label. Part-worth and non-informative attributes
                    // get one label per level, and linear, price and constant attributes get a
                    // single attribute label.
                    case AttributeCodingMethod.Excluded:
                        continue;
                    case AttributeCodingMethod.PartWorth:
                    case AttributeCodingMethod.NonInformative:
                        for (var j = 0; j < modelinfo.GetAttributeLevelCount(i); ++j)
                            strLabels.Add(modelinfo.GetAttributeLevelLabel(i, j));

                        break;
                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.Price:
                    case AttributeCodingMethod.Constant:
                        strLabels.Add(modelinfo.GetAttributeLabel(i));

                        break;
                }
            }

            for (int j = 0; j < modelinfo.InteractionCount; ++j)
            {
                int iAttID1 = 0, iAttID2 = 0;
                modelinfo.GetInteraction(j, ref iAttID1, ref iAttID2);
                saInteractions.Add(new[] { iAttID1, iAttID2 });
                // An interaction with an excluded attribute has no parameters, so no labels.
                if (modelinfo.GetAttributeCodingMethod(iAttID1) == AttributeCodingMethod.Excluded || modelinfo.GetAttributeCodingMethod(iAttID2) == AttributeCodingMethod.Excluded)
                    continue;

                // Interaction labels depend on which side has more than one dummy-coded parameter.
                // If both do, every level pair is labelled; if one does, that side's levels are
                // each paired with the other attribute's label; if neither does, a single label is
                // used. All are joined with " x ", as in "Red x Large".
                if (modelinfo.GetCodedParameterCount(iAttID1, VariableCodingMethod.DummyFull, true) > 1 && modelinfo.GetCodedParameterCount(iAttID2, VariableCodingMethod.DummyFull, true) > 1)
                {
                    for (var i = 0; i < modelinfo.GetAttributeLevelCount(iAttID1); ++i)
                        for (var k = 0; k < modelinfo.GetAttributeLevelCount(iAttID2); ++k)
                            strLabels.Add(modelinfo.GetAttributeLevelLabel(iAttID1, i) + " x " + modelinfo.GetAttributeLevelLabel(iAttID2, k));
                }
                else if (modelinfo.GetCodedParameterCount(iAttID1, VariableCodingMethod.DummyFull, true) > 1)
                {
                    for (var i = 0; i < modelinfo.GetAttributeLevelCount(iAttID1); ++i)
                        strLabels.Add(modelinfo.GetAttributeLevelLabel(iAttID1, i) + " x " + modelinfo.GetAttributeLabel(iAttID2));
                }
                else if (modelinfo.GetCodedParameterCount(iAttID2, VariableCodingMethod.DummyFull, true) > 1)
                {
                    for (var i = 0; i < modelinfo.GetAttributeLevelCount(iAttID2); ++i)
                        strLabels.Add(modelinfo.GetAttributeLabel(iAttID1) + " x " + modelinfo.GetAttributeLevelLabel(iAttID2, i));
                }
                else
                    strLabels.Add(modelinfo.GetAttributeLabel(iAttID1) + " x " + modelinfo.GetAttributeLabel(iAttID2));
            }

            WriteHeader(iNumAttributes, aiNumLevels, aenumAttCodings, saInteractions.ToArray(), bNoneOption, strLabels.ToArray());
        }

        /// <summary>
        /// Writes one respondent line in the layout ReadNextRespondent expects: ID, fit in
        /// thousandths, a merged-variable count of 0, utility count, none field, then the
        /// utilities.
        /// </summary>
        public void WriteRespondent(int iRespID, double dFit, bool bNone, double[] adUtilities)
        {
            // A negative fit is written as -1, meaning absent. Otherwise the fit is scaled to
            // thousandths and rounded, so 0.8534 becomes 853; Convert.ToInt32 rounds halves to
            // even, so 0.0005 becomes 0.
            int iFit = -1;
            if (dFit >= 0)
                iFit = Convert.ToInt32(dFit * 1000);

            // The none field is -1 when bNone is set and 0 otherwise; the reader requires -1 on
            // every line when the header declares a none parameter.
            _datafile.Write("{0} {1} 0 {2} {3}", iRespID, iFit, adUtilities.Length, bNone ? -1 : 0);

            // Uses five decimal places and the invariant culture, so the decimal separator is
            // always a period.
            foreach (double dUtility in adUtilities)
                _datafile.Write(" {0}", dUtility.ToString("F5", CultureInfo.InvariantCulture));

            _datafile.WriteLine();
        }

        /// <summary>
        /// Closing the stream flushes pending text, and clearing the field makes a second call a
        /// no-op.
        /// </summary>
        public void Close()
        {
            if (_datafile != default(StreamWriter))
            {
                _datafile.Close();
                _datafile = default(StreamWriter);
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
