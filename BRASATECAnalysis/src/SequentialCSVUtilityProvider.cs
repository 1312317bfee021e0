/*
 * Loads a delimited utility file into a temporary binary file with one fixed-length record per CSV
 * row, then returns the records through a read-only memory-mapped view strictly in file order. An
 * ID may appear on many rows; each record stores the position of its ID in a list of distinct IDs.
 * A single cursor, shared by both GetRespondent overloads, advances one record on every call.
 * Callers must therefore request respondents in row sequence, and each call checks the stored
 * index against the one requested. Dispose, which the finalizer also runs, releases the map and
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
    public class SequentialCSVUtilityProvider : IUtilityFileDataProvider, IUtilityDataProvider, IIndividualUtilities, IUtilityAttributeModelProvider, IDisposable
    {
        /// <summary>
        /// Temporary file that holds the binary records; it stays empty until Open assigns a path.
        /// </summary>
        private string _mmfFileName = string.Empty;
        private MemoryMappedFile _mmf;
        /// <summary>
        /// Distinct respondent IDs in first-seen order; a record's stored index is its ID's
        /// position in this list.
        /// </summary>
        private List<string> _respIDs = new List<string>();
        /// <summary>
        /// Bytes per record: a 4-byte ID index, then the fit double and UtilityCount utility
        /// doubles.
        /// </summary>
        private int _recordLength;
        /// <summary>
        /// Read cursor shared by both GetRespondent overloads; it starts at 0 and moves forward one
        /// record per successful call.
        /// </summary>
        private long _offset;
        
        public SequentialCSVUtilityProvider() { }

        /// <summary>
        /// Returns null if the user cancels through progress; otherwise it returns a provider
        /// positioned at the first record. Any exception other than IOException raised inside is
        /// wrapped again by the outer handler, with a generic message that quotes the inner one.
        /// </summary>
        public static SequentialCSVUtilityProvider Open(string strFile, CultureInfo locale, IProgressMeter progress)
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

                SequentialCSVUtilityProvider csvuf = new SequentialCSVUtilityProvider()
                {
                    DataFile = strFile,
                    _mmfFileName = Path.GetTempFileName()
                };

                // The delimiter is the first character of the locale's list separator, so numbers
                // and separators are read with one culture; true treats the first row as headers.
                using (CsvReader reader = new CsvReader(new StreamReader(strFile), true, locale.TextInfo.ListSeparator[0]))
                {
                    reader.GetFieldHeaders();
                    int fieldCount = reader.FieldCount;
                    csvuf.UtilityCount = fieldCount - 2;
                    // With a 5-column header, UtilityCount is 3 and _recordLength is 4 + (1 + 3) *
                    // 8 = 36, so records start at 0, 36, 72.
                    csvuf._recordLength = sizeof(int) + (1 + csvuf.UtilityCount) * sizeof(double);

                    using (BinaryWriter writer = new BinaryWriter(new FileStream(csvuf._mmfFileName, FileMode.Create, FileAccess.Write)))
                    {
                        // Starts at 1 for the header and rises only after a row succeeds, so
                        // messages give an approximate line.
                        int lineCount = 1;

                        while (reader.ReadNextRecord())
                        {
                            try
                            {
                                // Each row does a linear search of all IDs seen so far. A repeated
                                // ID reuses its index: rows A, B, A store 0, 1, 0, and _respIDs
                                // ends as [A, B].
                                int idIndex = csvuf._respIDs.IndexOf(reader[0]);
                                if (idIndex >= 0)
                                    writer.Write(idIndex);
                                else 
                                {
                                    // Count is written before Add, so it equals the index the new
                                    // ID receives.
                                    writer.Write(csvuf._respIDs.Count);
                                    csvuf._respIDs.Add(reader[0]);
                                }
                                writer.Write(Convert.ToDouble(reader[1], locale));

                                for (int fieldIndex = 2; fieldIndex < fieldCount; fieldIndex++)
                                {
                                    // Blank utility cells become NaN, which keeps every record the
                                    // same length.
                                    if (string.IsNullOrWhiteSpace(reader[fieldIndex]))
                                        writer.Write(double.NaN);
                                    else
                                        writer.Write(double.Parse(reader[fieldIndex], locale));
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

                // Maps the whole temporary file read-only under a freshly generated map name.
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
        /// The finalizer runs the same cleanup, so the temporary file is removed even without a
        /// call to Dispose.
        /// </summary>
        ~SequentialCSVUtilityProvider()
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
        /// <summary>
        /// Counts distinct IDs, which can be fewer than the number of records when IDs repeat.
        /// </summary>
        public int RespondentCount
        {
            get { return _respIDs.Count; }
        }

        public IEnumerable<string> RespondentIDs
        {
            get { return _respIDs; }
        }

        /// <summary>
        /// Linear search over the distinct IDs.
        /// </summary>
        public bool IsRespondentAvailable(string strID)
        {
            return (_respIDs.Contains(strID));
        }

        /// <summary>
        /// Reads the record at the cursor instead of looking the ID up, so strID must be the next
        /// row's ID or the call throws; an unknown ID yields index -1, which never matches a stored
        /// index.
        /// </summary>
        public UtilityRecord GetRespondent(string strID)
        {
            int idIndex = _respIDs.IndexOf(strID);

            UtilityRecord theUtilities = new UtilityRecord() { ID = strID, Weight = 1 };
            theUtilities.Utilities = new double[UtilityCount];

            using (MemoryMappedViewAccessor accessor = _mmf.CreateViewAccessor(_offset, _recordLength, MemoryMappedFileAccess.Read))
            {
                // The check runs before _offset moves, so a mismatch leaves the cursor on the same
                // record.
                if (accessor.ReadInt32(0) != idIndex)
                    throw new Exception("The read draw is not the one expected.");
                // The fit follows the 4-byte index, and the utilities start at byte 12.
                theUtilities.UtilityFit = accessor.ReadDouble(sizeof(int));
                accessor.ReadArray(sizeof(int)+sizeof(double), theUtilities.Utilities, 0, UtilityCount);
            }
            // Advancing here is what makes the next call read the following row.
            _offset += _recordLength;
            return theUtilities;
        }
        
        /// <summary>
        /// idx indexes the distinct-ID list, not the rows, and must equal the index stored at the
        /// cursor; for rows A, B, A the calls must be 0, 1, 0.
        /// </summary>
        public UtilityRecord GetRespondent(int idx)
        {
            string id = _respIDs[idx];

            UtilityRecord theUtilities = new UtilityRecord() { ID = id, Weight = 1 };
            theUtilities.Utilities = new double[UtilityCount];

            using (MemoryMappedViewAccessor accessor = _mmf.CreateViewAccessor(_offset, _recordLength, MemoryMappedFileAccess.Read))
            {
                if (accessor.ReadInt32(0) != idx)
                    throw new Exception("The read draw is not the one expected.");
                theUtilities.UtilityFit = accessor.ReadDouble(sizeof(int));
                accessor.ReadArray(sizeof(int) + sizeof(double), theUtilities.Utilities, 0, UtilityCount);
            }
            _offset += _recordLength;
            return theUtilities;
        }
        #endregion

        /// <summary>
        /// The map is released first so the file is no longer held open when deletion is attempted;
        /// on a repeated call the file is already gone.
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
