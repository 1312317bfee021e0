/*
 * Loads a legacy individual-utility file into memory and serves it through the attribute-model and
 * per-respondent utility interfaces. Open is the only way to build an instance. It reads the
 * header through LegacyUtilityFileReader and turns the attribute counts, codings, extra names and
 * interaction pairs into an AttributeModel. It then reads every respondent into a list. A
 * dictionary maps each respondent ID string to its list position, so lookups by ID and by index
 * reach the same record. Once Open returns, none of the members shown change the model or the
 * records.
 */
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.Legacy;
using BRASATEC.Data.IO;
using System;
using BRASATEC.Data;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis
{
    public class LegacyUtilityFileDataProvider : IUtilityAttributeModelProvider, IUtilityFileDataProvider, IIndividualUtilities
    {
        #region Fields
        /// <summary>
        /// Filled by Open and returned as it is by GetAttributeModel.
        /// </summary>
        AttributeModel _model = new AttributeModel();
        List<UtilityRecord> _records = new List<UtilityRecord>();
        /// <summary>
        /// Maps a respondent ID string to its position in _records. Both collections are added to
        /// in the same loop pass, which keeps them in step.
        /// </summary>
        Dictionary<string, int> _respidIndexes = new Dictionary<string, int>();
        #endregion

        #region Constructors
        private LegacyUtilityFileDataProvider()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads the whole file before returning. Any header or record problem surfaces as an
        /// exception from here, and the using block disposes the reader either way.
        /// </summary>
        public static LegacyUtilityFileDataProvider Open(string strFile)
        {
            LegacyUtilityFileDataProvider provider = new LegacyUtilityFileDataProvider { DataFile = strFile };
            using (LegacyUtilityFileReader reader = LegacyUtilityFileReader.Open(strFile))
            {
                // Read the file header.
                int iAttributes = 0;
                int[] aiLevels = null;
                AttributeCodingMethod[] aeCodings = null;
                int[][] aaiInteractions = null;
                string[] strExtraNames = null;
                bool bContainsNone = false;
                // The reader fills the header arrays. A single running index consumes
                // strExtraNames in order, so the layout of the names must match the order in which
                // the loop below visits the attributes.
                reader.ReadHeader(ref iAttributes, ref aiLevels, ref aeCodings, ref aaiInteractions, ref strExtraNames, ref bContainsNone);

                // Generate attribute information.  
                // Changed when v6 was introduced.  Level values changed
                // to increment by one during the import process in v6.
                IAttributeModel model = provider._model;
                // Running position in strExtraNames, shared across attributes. A part-worth
                // attribute consumes one name per level, a linear attribute one name for its
                // label, and an excluded attribute none. Example: with levels {3, 2} coded
                // PartWorth then Linear, names 0 to 2 label the three levels of Attribute1 and
                // name 3 labels the second attribute.
                int iExtras = 0;
                for (int iAttribute = 0; iAttribute < iAttributes; iAttribute++)
                {
                    switch (aeCodings[iAttribute])
                    {
                        case AttributeCodingMethod.PartWorth:
                            // Part-worth attributes get a generated label numbered from one, and
                            // take their level labels from the file.
                            model.AddAttribute(
                                String.Format("Attribute{0}", iAttribute + 1),
                                VariableDataType.Categorical,
                                aeCodings[iAttribute]);
                            for (int iLevel = 0; iLevel < aiLevels[iAttribute]; iLevel++)
                            {
                                // Changed when v6 was introduced.  Level values changed
                                // to increment by one during the import process in v6.
                                model.AddAttributeLevel(iAttribute, strExtraNames[iExtras++], Convert.ToDouble(iLevel + 1));
                            }
                            break;
                        case AttributeCodingMethod.Linear:
                            // A linear attribute takes its label from the file, while its level
                            // labels are generated as Level1, Level2 and so on.
                            model.AddAttribute(
                                strExtraNames[iExtras++],
                                VariableDataType.Continuous,
                                aeCodings[iAttribute]);
                            for (int iLevel = 0; iLevel < aiLevels[iAttribute]; iLevel++)
                            {
                                model.AddAttributeLevel(iAttribute, String.Format("Level{0}", iLevel + 1), Convert.ToDouble(iLevel + 1));
                            }
                            break;
                        case AttributeCodingMethod.Excluded:
                            // Excluded attributes still appear in the model, with generated
                            // attribute and level labels, but consume no extra names.
                            model.AddAttribute(
                                String.Format("Attribute{0}", iAttribute + 1),
                                VariableDataType.Categorical,
                                aeCodings[iAttribute]);
                            for (int iLevel = 0; iLevel < aiLevels[iAttribute]; iLevel++)
                            {
                                model.AddAttributeLevel(iAttribute, String.Format("Level{0}", iLevel + 1), Convert.ToDouble(iLevel + 1));
                            }
                            break;
                        default:
                            // Other codings add nothing to the model and consume no extra names.
                            break;// Must skip these anyway
                    }
                }

                // Generate interaction terms
                for (int iInteraction = 0; iInteraction < aaiInteractions.RowCount(); iInteraction++)
                {
                    // Only the first two entries of each interaction row are used, as the
                    // attribute pair.
                    model.AddInteraction(
                        aaiInteractions[iInteraction][0],
                        aaiInteractions[iInteraction][1]);
                }

                // Track whether none was estimated
                provider.ContainsNoneParameter = bContainsNone;

                // Read each respondent
                int iRespondentID = 0;
                double dObjective = 0.0;
                int iInterviewDuration = 0;
                double[] adMergedVariables = null;
                double[] adUtilities = null;
                // Loops until the reader reports no further respondent. Each pass fills the ref
                // variables with one respondent's values.
                while (reader.ReadNextRespondent(
                    ref iRespondentID, 
                    ref dObjective, 
                    ref iInterviewDuration, 
                    ref adMergedVariables, 
                    ref adUtilities))
                {
                    // Every record gets weight 1.0, and the respondent number becomes the string
                    // ID used as the lookup key.
                    UtilityRecord record = new UtilityRecord
                    {
                        ID = iRespondentID.ToString(),
                        UtilityFit = dObjective,
                        Weight = 1.0,
                        Utilities = adUtilities
                    };

                    // A repeated respondent number is rejected rather than overwritten, so each ID
                    // maps to exactly one record.
                    if (provider._respidIndexes.ContainsKey(record.ID))
                    {
                        throw new Exception(
                            String.Format(
                                "The file contains a duplicate respondent number ({0}) near or on line {1}.",
                                record.ID, 
                                reader.Line));
                    }
                    // The position is stored before the add, so it equals the new record's list
                    // index (0 for the first respondent).
                    provider._respidIndexes[record.ID] = provider._records.Count(); 
                    provider._records.Add(record);

                    // UtilityCount comes from the first record with a non-empty utility array.
                    // Later records are not checked against it.
                    if (provider.UtilityCount == 0)
                    {
                        provider.UtilityCount = record.Utilities.Length;
                    }
                }

                // Validate
                if (provider._records.Count() != provider._respidIndexes.Count())
                {
                    // Checks that the list and the index map still have equal sizes before
                    // returning.
                    throw new Exception("The provider has a different number of records than respondent indices.");
                }
            }

            return provider;
        }
        #endregion

        #region IUtilityDataProvider Members

        public string Name
        {
            get
            {
                // A fixed display name that does not depend on the file contents.
                return "Valletec Software HB Utilities";
            }
        }

        public UtilityProviderType ProviderType
        {
            get
            {
                return UtilityProviderType.File;
            }
        }

        public UtilityType UtilityType
        {
            get
            {
                return UtilityType.Individual;
            }
        }

        public bool SupportsFitStatistic
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Set during Open. It stays 0 if there are no respondents or none of them has utilities.
        /// </summary>
        public int UtilityCount
        {
            get;
            private set;
        }
        #endregion

        #region IUtilityFileDataProvider Members

        public string FileFilter
        {
            get
            {
                return LegacyUtilityFileReader.FileFilter;
            }
        }

        /// <summary>
        /// The path that was passed to Open.
        /// </summary>
        public string DataFile
        {
            get;
            private set;
        }
        #endregion

        #region IUtilityAttributeModelProvider Members

        public bool SupportsAttributeLabels
        {
            get
            {
                return false;
            }
        }

        public bool SupportsLevelLabels
        {
            get
            {
                return true;
            }
        }

        public bool SupportsLevelValues
        {
            get
            {
                return false;
            }
        }

        public bool ContainsModelInfo
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Copied from the header's none flag in Open.
        /// </summary>
        public bool ContainsNoneParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the internal model itself, so callers share the instance that Open built.
        /// </summary>
        public IAttributeModel GetAttributeModel()
        {
            return this._model;
        }
        #endregion

        #region IIndividualUtilities Members

        public int RespondentCount
        {
            get 
            {
                return this._records.Count;
            }
        }

        public IEnumerable<string> RespondentIDs
        {
            get 
            {
                // Enumerates the index map's keys, which gives one entry per record.
                return this._respidIndexes.Keys;
            }
        }

        public bool IsRespondentAvailable(string strID)
        {
            return this._respidIndexes.ContainsKey(strID);
        }

        /// <summary>
        /// Finds the position in the index map and returns the record at that position. An unknown
        /// ID throws rather than returning null.
        /// </summary>
        public UtilityRecord GetRespondent(string strID)
        {
            if (this._respidIndexes.ContainsKey(strID))
            {
                return this._records[this._respidIndexes[strID]];
            }

            throw new Exception(String.Format("The respondent '{0}' does not exist in the utility run.", strID));
        }

        /// <summary>
        /// Valid indexes run from 0 to RespondentCount - 1, in the order the respondents were read.
        /// Any other index throws.
        /// </summary>
        public UtilityRecord GetRespondent(int idx)
        {
            if (idx >= 0 && idx < this._records.Count())
            {
                return this._records[idx];
            }

            throw new Exception(String.Format("The respondent index {0} does not exist in the utility run.", idx));
        }
        #endregion
    }
}
