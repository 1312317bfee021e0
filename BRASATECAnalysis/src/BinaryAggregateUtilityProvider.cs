/*
 * Saves aggregate utilities to a compact binary file and loads them back as a provider object.
 * Create writes, in this order, an Int32 count, each utility as a 32-bit float, a Boolean for the
 * none parameter, and then an Int32 byte length followed by the UTF-8 XML of the attribute model.
 * Open reads the fields back in exactly that order, so the two methods must change together.
 * Utilities are widened back to Double on load, which means the values keep only single precision.
 * The loaded instance is read-only, because its setters are private and only Open fills them.
 */
using System;
using System.Text;
using System.IO;

using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    public class BinaryAggregateUtilityProvider : IUtilityFileDataProvider, IUtilityDataProvider, IAggregateUtilities, IUtilityAttributeModelProvider
    {
        #region Static Methods

        public static void Create(String strFile, IAggregateUtilities utilities)
        {
            try
            {
                TraceTimer timer = new TraceTimer(String.Format("Create {0}", strFile));

                using (BinaryWriter writer = new BinaryWriter(File.Create(strFile)))
                {
                    // The count comes first because Open sizes the array from it before it reads
                    // any values.
                    writer.Write(utilities.UtilityCount);
                    for (int i = 0; i < utilities.UtilityCount; i++)
                    {
                        // Narrowing to Single halves the size of each value. For example,
                        // 0.123456789 is read back as about 0.1234568.
                        writer.Write(Convert.ToSingle(utilities.Utilities[i]));
                    }

                    writer.Write(utilities.ContainsNoneParameter);

                    // The model is passed through AttributeModel.Create before it is serialised,
                    // and Open reads it back with the same empty-string second argument.
                    string strModel = XmlSerializer<AttributeModel>.WriteToString(AttributeModel.Create(utilities.GetAttributeModel()), "");
                    byte[] bytModel = Encoding.UTF8.GetBytes(strModel);
                    // The length prefix lets Open read exactly this many bytes. It counts UTF-8
                    // bytes, not characters.
                    writer.Write(bytModel.Length);
                    writer.Write(bytModel);
                }

                timer.Finish(false);
            }
            catch (Exception exc)
            {
                // Any failure, including an I/O failure, is rethrown as a plain Exception that
                // carries only the original message and no inner exception.
                throw new Exception(String.Format("An error occurred writing the utility file.\n\nMore information: {0}", exc.Message));
            }
        }

        public static BinaryAggregateUtilityProvider Open(String strFile)
        {
            try
            {
                TraceTimer timer = new TraceTimer(String.Format("Open {0}", strFile));

                BinaryAggregateUtilityProvider provider = new BinaryAggregateUtilityProvider()
                {
                    DataFile = strFile
                };

                // FileShare.Read lets other readers open the file at the same time but blocks
                // writers.
                using (BinaryReader reader = new BinaryReader(File.Open(strFile, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    provider.UtilityCount = reader.ReadInt32();

                    provider.Utilities = new Double[provider.UtilityCount];
                    for (int i = 0; i < provider.UtilityCount; i++)
                    {
                        // Each stored float is widened to Double. If the read order here ever
                        // differs from the write order in Create, every later field is shifted.
                        provider.Utilities[i] = reader.ReadSingle();
                    }

                    provider.ContainsNoneParameter = reader.ReadBoolean();

                    int length = reader.ReadInt32();
                    byte[] bytModel = reader.ReadBytes(length);
                    string xml = Encoding.UTF8.GetString(bytModel);
                    provider._model = XmlSerializer<AttributeModel>.ReadFromString(xml, "");
                }

                timer.Finish(false);
                return provider;
            }
            catch (IOException exc)
            {
                // EndOfStreamException also derives from IOException, so a truncated file is
                // reported here as a file that could not be opened, with the cause kept as the
                // inner exception.
                throw new IOException(String.Format("The file '{0}' could not be opened.  It may be open in another application.", strFile), exc);
            }
            catch (Exception exc)
            {
                throw new Exception(String.Format("An error occurred reading the utility file.  The file may be corrupted.\n\nMore information: {0}", exc.Message));
            }
        }
        #endregion

        /// <summary>
        /// Holds the deserialised attribute model. Only Open sets it, and GetAttributeModel returns
        /// it as-is.
        /// </summary>
        private AttributeModel _model;

        #region IUtilityFileDataProvider methods

        public string Name
        {
            get { return "Binary Aggregate Utilities"; }
        }

        public UtilityProviderType ProviderType
        {
            get { return UtilityProviderType.File; }
        }

        public UtilityType UtilityType
        {
            get { return UtilityType.Aggregate; }
        }

        public bool SupportsFitStatistic
        {
            get { return false; }
        }
        public int UtilityCount { get; private set; }

        public String FileFilter
        {
            get { return "Binary utility files (*.*)|*.*"; }
        }

        public String DataFile { get; private set; }

        public bool SupportsAttributeLabels
        {
            get { return true; }
        }

        public bool SupportsLevelLabels
        {
            get { return true; }
        }

        public bool SupportsLevelValues
        {
            get { return true; }
        }

        #endregion

        #region IModelInformationProvider Methods

        public bool ContainsModelInfo
        {
            get { return true; }
        }

        public bool ContainsNoneParameter { get; private set;  }

        #endregion

        #region IAttributeModelProvider Methods
        public IAttributeModel GetAttributeModel()
        {
            return _model;
        }
        #endregion

        #region IAggregateUtilities methods

        public Double[] Utilities { get; private set; }
        #endregion
    }
}
