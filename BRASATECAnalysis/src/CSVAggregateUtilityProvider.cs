/*
 * Reads a delimited text file of aggregate utilities into a Double array and exposes it through
 * the utility-provider interfaces. Open parses the file with a CsvReader that treats the first row
 * as headers and uses the first character of the culture's list separator as the delimiter.
 * Numbers are parsed with the same culture. Every data row writes into the same array positions,
 * so after the loop the array holds the last row's values, and with no data rows it stays all
 * zeros. The provider carries no attribute model, labels or none parameter, and Dispose does
 * nothing.
 */
using System;
using System.Globalization;
using System.IO;

using LumenWorks.Framework.IO.Csv;

using BRASATEC.Application;
using BRASATEC.Data.IO;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    public class CSVAggregateUtilityProvider : IUtilityFileDataProvider, IUtilityDataProvider, IAggregateUtilities, IUtilityAttributeModelProvider, IDisposable
    {
        #region Static Methods

        public static CSVAggregateUtilityProvider Open(String strFile, CultureInfo locale, IProgressMeter progress)
        {
            try
            {
                TraceTimer timer = new TraceTimer(String.Format("Open {0}", strFile));

                // Progress reporting is optional, and every use of it is guarded by a null check.
                if (progress != null)
                {
                    progress.EnableVisualProgress(false); /// ProgressBar prevents the loading of the cursor and must to disabled during a timer operation.
                    progress.EnableCancel(true);
                    progress.Begin();
                }

                CSVAggregateUtilityProvider provider = new CSVAggregateUtilityProvider()
                {
                    DataFile = strFile
                };
                // An en-US locale yields ',' as the delimiter and a de-DE locale yields ';', so
                // the file must use its locale's list separator. The true argument makes the first
                // row headers instead of data.
                using (CsvReader reader = new CsvReader(new StreamReader(strFile), true, locale.TextInfo.ListSeparator[0]))
                {
                    String[] utilityLabels = reader.GetFieldHeaders();
                    int fieldCount = reader.FieldCount;
                    // The header field count fixes the array length, and UtilityCount reads it
                    // back from this length.
                    provider.Utilities = new Double[fieldCount];
                    int iLine = 1;
                    while (reader.ReadNextRecord())
                    {
                        try
                        {
                            for (int i = 0; i < fieldCount; i++)
                            {
                                // Blank or whitespace-only cells become NaN instead of failing the
                                // parse.
                                if (String.IsNullOrWhiteSpace(reader[i]))
                                {
                                    provider.Utilities[i] = Double.NaN;
                                }
                                else
                                {
                                    // Parsed with the locale, so "1,5" is one and a half under
                                    // de-DE but throws a FormatException under en-US.
                                    provider.Utilities[i] = Double.Parse(reader[i], locale);
                                }
                            }
                            iLine++;
                        }
                        catch (ArgumentException)
                        {
                            throw new ArgumentException(String.Format("On or near line {0}: There is a duplicate respondent number in the utility data.", iLine));
                        }
                        catch (FormatException)
                        {
                            // FormatException gets its own message. Other exceptions keep their
                            // own text behind the line prefix.
                            throw new Exception(String.Format("On or near line {0}: One or more fields cannot be converted to numbers.", iLine));
                        }
                        catch (Exception exc)
                        {
                            throw new Exception(String.Format("On or near line {0}: {1}", iLine, exc.Message));
                        }

                        if (progress != null)
                        {
                            if (progress.CheckForCancel())
                            {
                                // A cancelled load returns null instead of a provider, so callers
                                // must check for null.
                                return null;
                            }
                        }
                    }
                }

                if (progress != null)
                {
                    progress.End();
                }

                timer.Finish(false);
                return provider;
            }
            catch (IOException exc)
            {
                throw new IOException(String.Format("The file '{0}' could not be opened.  It may be open in another application.", strFile), exc);
            }
            catch(Exception exc)
            {
                // Errors raised by the per-row handlers also arrive here, so their line message
                // ends up wrapped inside this general text.
                throw new Exception(String.Format("An error occurred reading the utility file.  The file may be corrupted or have non-numeric values (excluding the header row).\n\nMore information: {0}", exc.Message));
            }
        }
        #endregion

        #region IUtilityFileDataProvider methods

        public string Name
        {
            get { return "CSV Aggregate"; }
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
        public int UtilityCount
        {
            // Derived from the array, so it equals the number of header columns.
            get { return Utilities.Length; }
        }

        public String FileFilter
        {
            get { return CSVFile.FileFilter; }
        }

        public String DataFile { get; private set; }

        public bool SupportsAttributeLabels
        {
            get { return false; }
        }

        public bool SupportsLevelLabels
        {
            get { return false; }
        }

        public bool SupportsLevelValues
        {
            get { return false; }
        }
        #endregion

        #region IModelInformationProvider Methods

        public bool ContainsModelInfo
        {
            get { return false; }
        }

        public bool ContainsNoneParameter
        {
            get { return false;  }
        }

        #endregion

        #region IAttributeModelProvider Methods
        public IAttributeModel GetAttributeModel()
        {
            return null;
        }
        #endregion

        #region IAggregateUtilities methods

        public Double[] Utilities { get; private set; }
        #endregion

        #region Public Methods

        public void Dispose()
        {
        }
        #endregion
    }
}
