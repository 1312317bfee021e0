/*
 * Loads a delimited utility file into a temporary binary file of fixed-length records, then serves
 * respondents from it through a read-only memory-mapped view. Open parses the CSV once. It writes
 * each row's fit and utilities as doubles and keeps each respondent ID's byte offset in a
 * dictionary. The GetRespondent overloads then map only that record's bytes. Open is the only code
 * that sets up the offsets, the map and the record length, so an instance made with the public
 * constructor has no map to read. Dispose, which the finalizer also runs, releases the map and
 * deletes the temporary file.
 */
using LumenWorks.Framework.IO.Csv;
using BRASATEC.Application;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.IO;
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime.Caching;
using System.Xml.Serialization;

namespace BRASATEC.Analysis
{
    public class RandomCSVUtilityProvider : IUtilityFileDataProvider, IUtilityDataProvider, IIndividualUtilities, IUtilityAttributeModelProvider, IDisposable
    {
        /// <summary>
        /// Temporary file that holds the binary records; it stays empty until Open assigns a path.
        /// </summary>
        private string _mmfFileName = string.Empty;
        private MemoryMappedFile _mmf;
        /// <summary>
        /// Maps each respondent ID to the byte position of its record, and is also the source of
        /// RespondentCount and RespondentIDs.
        /// </summary>
        private Dictionary<string, long> _offsets = new Dictionary<string,long>();
        /// <summary>
        /// Bytes per record: one fit double followed by UtilityCount utility doubles.
        /// </summary>
        private int _recordLength;

        public RandomCSVUtilityProvider() { }

        /// <summary>
        /// Returns null if the user cancels through progress; otherwise it returns a provider ready
        /// for GetRespondent. Any exception other than IOException raised inside is wrapped again
        /// by the outer handler, with a generic message that quotes the inner one.
        /// </summary>
        public static RandomCSVUtilityProvider Open(string strFile, CultureInfo locale, IProgressMeter progress)
        {
            try
            {
                TraceTimer tt = new TraceTimer(string.Format("Open {0}", strFile));

                if (progress != null)
                {
                    progress.EnableVisualProgress(false);
                    progress.EnableCancel(true);
                    progress.Begin();
                }
                
                RandomCSVUtilityProvider csvuf = new RandomCSVUtilityProvider()
                {
                    DataFile = strFile,
                    _mmfFileName = Path.GetTempFileName()
                };

                // The delimiter is the first character of the locale's list separator, e.g. ','
                // for en-US or ';' for many decimal-comma cultures, so numbers and separators are
                // read with the same culture; the true argument treats the first row as headers.
                using (CsvReader reader = new CsvReader(new StreamReader(strFile), true, locale.TextInfo.ListSeparator[0]))
                {
                    reader.GetFieldHeaders();
                    int fieldCount = reader.FieldCount;
                    // Column 0 is the ID and column 1 the fit, so the remaining columns are
                    // utilities: a 5-column header gives UtilityCount 3 and _recordLength (1 + 3)
                    // * 8 = 32 bytes, placing records at offsets 0, 32, 64.
                    csvuf.UtilityCount = fieldCount - 2;
                    csvuf._recordLength = (1 + csvuf.UtilityCount) * sizeof(double);

                    using (BinaryWriter writer = new BinaryWriter(new FileStream(csvuf._mmfFileName, FileMode.Create, FileAccess.Write)))
                    {
                        // Starts at 1 for the header and rises only after a row succeeds, so a
                        // failure on the first data row reports 1, hence "on or near".
                        int lineCount = 1;

                        while (reader.ReadNextRecord())
                        {
                            try
                            {
                                // The position is taken before writing so that it points at this
                                // record's first byte.
                                long offset = writer.BaseStream.Position;
                                string id = reader[0];
                                // Dictionary.Add throws ArgumentException for a repeated ID, which
                                // the handler below reports as a duplicate respondent.
                                csvuf._offsets.Add(id, offset);
                                writer.Write(Convert.ToDouble(reader[1],locale));

                                for (int fieldIndex = 2; fieldIndex < fieldCount; fieldIndex++)
                                {
                                    // Blank utility cells become NaN, which keeps every record the
                                    // same length; a blank fit cell gets no such treatment and
                                    // fails conversion.
                                    if (string.IsNullOrWhiteSpace(reader[fieldIndex]))
                                        writer.Write(double.NaN);
                                    else
                                        writer.Write(double.Parse(reader[fieldIndex],locale));
                                }
                                lineCount++;
                            }
                            catch (ArgumentException)
                            {
                                throw new ArgumentException(string.Format("On or near line {0}: There is a duplicate respondent number in the utility data.", lineCount));
                            }
                            catch (FormatException)
                            {
                                throw new Exception(string.Format("On or near line {0}: One or more fields cannot be converted to numbers.", lineCount));
                            }
                            catch (Exception ex)
                            {
                                // Because this handler sits inside the loop, an IOException raised
                                // while reading a row also turns into a plain Exception rather
                                // than reaching the outer IOException handler.
                                throw new Exception(string.Format("On or near line {0}: {1}", lineCount, ex.Message));
                            }
                            // Checked after each row; cancelling abandons the load and returns
                            // null.
                            if ((progress != null) && progress.CheckForCancel())
                                return null;
                        }
                        // Closing flushes all bytes and releases the file before it is mapped
                        // below.
                        writer.Close();
                    }
                }

                // Maps the whole temporary file read-only under a freshly generated map name, with
                // the capacity equal to the file's length.
                csvuf._mmf = MemoryMappedFile.CreateFromFile(csvuf._mmfFileName, FileMode.Open, UniqueIdentifier.Generate(), (new FileInfo(csvuf._mmfFileName)).Length, MemoryMappedFileAccess.Read);

                if (progress != null)
                    progress.End();

                tt.Finish(false);
                return csvuf;
            }
            catch (IOException ex)
            {
                throw new IOException(string.Format("The file '{0}' could not be opened.  It may be open in another application.", strFile), ex);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("An error occurred reading the utility file.  The file may be corrupted or have non-numeric values (excluding the header row).\n\nMore information: {0}", ex.Message));
            }
        }

        /// <summary>
        /// The finalizer runs the same cleanup, so the temporary file is removed even when Dispose
        /// is never called.
        /// </summary>
        ~RandomCSVUtilityProvider()
    {
        Dispose();
    }

        #region IUtilityDataProvider methods
        public string Name
        {
            get { return "CSV Individual Utilities"; }
        }

        public UtilityProviderType ProviderType 
        {
            get { return UtilityProviderType.File; }
        }

        public UtilityType UtilityType
        {
            get{ return UtilityType.Individual; }
        }

        public bool SupportsFitStatistic
        {
            get { return true; }
        }

        /// <summary>
        /// Set by Open from the header's column count, minus the ID and fit columns.
        /// </summary>
        public int UtilityCount { get; private set; }
        #endregion

        #region IUtilityFileDataProvider methods
        public string FileFilter
        {
            get { return CSVFile.FileFilter; }
        }

        public string DataFile { get; private set; }
        #endregion

        #region IUtilityFileDataProvider methods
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

        public bool ContainsModelInfo
        {
            get { return false; }
        }

        public bool ContainsNoneParameter
        {
            get { return false; }
        }

        public IAttributeModel GetAttributeModel()
        {
            return null;
        }
        #endregion

        #region IIndividualUtilities methods
        public int RespondentCount
        {
            get { return _offsets.Keys.Count; }
        }

        public IEnumerable<string> RespondentIDs
        {
            get { return _offsets.Keys; }
        }

        public bool IsRespondentAvailable(string strID)
        {
            return (_offsets.ContainsKey(strID));
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown ID, so check IsRespondentAvailable first;
        /// Weight is 1 because the file carries no weights.
        /// </summary>
        public UtilityRecord GetRespondent(string strID)
        {
            UtilityRecord theUtilities = new UtilityRecord() { ID = strID, Weight = 1 };
            theUtilities.Utilities = new double[UtilityCount];

            // Maps only this record's bytes: the fit at byte 0 and the utilities from byte 8
            // onward.
            using (MemoryMappedViewAccessor accessor = _mmf.CreateViewAccessor(_offsets[strID], _recordLength, MemoryMappedFileAccess.Read))
            {
                theUtilities.UtilityFit = accessor.ReadDouble(0);
                accessor.ReadArray(sizeof(double), theUtilities.Utilities, 0, UtilityCount);
            }
            return theUtilities;
        }
        
        public UtilityRecord GetRespondent(int idx)
        {
            // Copies every key into a new array on each call, so the cost grows with
            // RespondentCount; idx must be below RespondentCount.
            string id = _offsets.Keys.ToArray()[idx];

            UtilityRecord theUtilities = new UtilityRecord() { ID = id, Weight = 1 };
            theUtilities.Utilities = new double[UtilityCount];

            using (MemoryMappedViewAccessor accessor = _mmf.CreateViewAccessor(_offsets[id], _recordLength, MemoryMappedFileAccess.Read))
            {
                theUtilities.UtilityFit = accessor.ReadDouble(0);
                accessor.ReadArray(sizeof(double), theUtilities.Utilities, 0, UtilityCount);
            }
            return theUtilities;
        }
        #endregion

        /// <summary>
        /// The map is released first so the file is no longer held open when deletion is attempted;
        /// on a repeated call the file is already gone and nothing more happens.
        /// </summary>
        public void Dispose()
        {
            if (_mmf != null) _mmf.Dispose();
            try
            {
                if (File.Exists(_mmfFileName))
                    File.Delete(_mmfFileName);
            }
            catch { } // Do nothing; cleanup should be done by OS.
        }
    }
}
