/*
 * Loads utility draws from a delimited file into a temporary binary file and memory-maps that file
 * for strictly sequential reading. Open gives each respondent ID a small integer in order of first
 * appearance. For each row it writes that index, the zero-based draw number, the fit statistic and
 * the utilities. GetDraw keeps a byte cursor that starts at zero and moves one record per call,
 * and it checks that the stored index and draw match the ones requested. Calls must therefore
 * follow the file's row order exactly. Dispose releases the mapping and deletes the temp file, and
 * the finalizer calls it too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;

using BRASATEC.Application;
using BRASATEC.Data.IO;
using BRASATEC.Data.Conjoint;

using LumenWorks.Framework.IO.Csv;

namespace BRASATEC.Analysis
{
    public class SequentialCSVDrawUtilityProvider : IUtilityFileDataProvider, IUtilityDataProvider, IUtilityDraws, IUtilityAttributeModelProvider, IDisposable
    {
        #region Private variables
        String _mmffilename = String.Empty;
        /// <summary>
        /// Respondent IDs in order of first appearance. A respondent's position in this list is the
        /// index stored in each of its records.
        /// </summary>
        List<String> _respIDs = new List<String>();
        #endregion
        #region Static Methods

        public static SequentialCSVDrawUtilityProvider Open(String strFile, CultureInfo locale, IProgressMeter progress)
        {
            try
            {
                TraceTimer timer = new TraceTimer(String.Format("Open {0}", strFile));

                if (progress != null)
                {
                    progress.EnableVisualProgress(false); /// ProgressBar prevents the loading of the cursor and must to disabled during a timer operation.
                    progress.EnableCancel(true);
                    progress.Begin();
                }

                SequentialCSVDrawUtilityProvider provider = new SequentialCSVDrawUtilityProvider()
                {
                    DataFile = strFile,
                    _mmffilename = Path.GetTempFileName()
                };
                System.Diagnostics.Trace.WriteLine(String.Format("SequentialCSVDrawUtilityProvider created temp file {0}", provider._mmffilename));
                using (CSVFileReader reader = CSVFileReader.Open(strFile, locale))
                {
                    String[] utilityLabels = reader.ColumnLabels;
                    int fieldCount = reader.ColumnCount;
                    // The first three columns are the ID, draw number and fit, so 8 columns give 5
                    // utilities.
                    provider.UtilityCount = fieldCount - 3;
                    // Two 4-byte Int32 fields, plus one double for the fit and one per utility.
                    // With 5 utilities a record is 8 + 48 = 56 bytes.
                    provider._recordLength = 8 + 8 * (provider.UtilityCount + 1);

                    // The first line is discarded before the loop, so it is never parsed as data.
                    reader.ReadLine();
                    using (BinaryWriter writer = new BinaryWriter(new FileStream(provider._mmffilename, FileMode.Create, FileAccess.Write)))
                    {
                        int iLine = 1;
                        string[] vValues = null;
                        while ((vValues = reader.ReadLine()) != null)
                        {
                            try
                            {
                                // Store index to response ID
                                int idx = provider._respIDs.IndexOf(vValues[0]);
                                // IndexOf is a linear search. A known ID reuses its index and a
                                // new ID gets the current count, so IDs A, A, B are stored as 0,
                                // 0, 1.
                                if (idx >= 0)
                                {
                                    writer.Write(idx);
                                }
                                else
                                {
                                    writer.Write(provider._respIDs.Count);
                                    provider._respIDs.Add(vValues[0]);
                                }

                                // Store the draw index
                                writer.Write(Convert.ToInt32(vValues[1], locale) - 1);

                                // Write fit statistic
                                writer.Write(Convert.ToDouble(vValues[2], locale));

                                // Utilities start at column index 3. Blank cells become NaN so
                                // that each record keeps the fixed length.
                                for (int i = 3; i < fieldCount; i++)
                                {
                                    if (String.IsNullOrWhiteSpace(vValues[i]))
                                    {
                                        writer.Write(Double.NaN);
                                    }
                                    else
                                    {
                                        writer.Write(Double.Parse(vValues[i], locale));
                                    }
                                }
                                // Total records written. DrawCount divides this by the respondent
                                // count.
                                provider._drawCount++;
                                iLine++;
                            }
                            catch (ArgumentException)
                            {
                                throw new ArgumentException(String.Format("On or near line {0}: There is a duplicate respondent number in the utility data.", iLine));
                            }
                            catch (FormatException)
                            {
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
                                    // A cancelled load returns null instead of a provider, so
                                    // callers must check for null.
                                    return null;
                                }
                            }
                        }
                        // Closing flushes every record so that the length read for the mapping
                        // below is final.
                        writer.Close();
                    }
                }

                // Maps the whole temp file read-only. With no data rows the file is empty,
                // CreateFromFile rejects the zero capacity, and that case ends in the outer catch.
                provider._mmf = MemoryMappedFile.CreateFromFile(provider._mmffilename, FileMode.Open, UniqueIdentifier.Generate(), new FileInfo(provider._mmffilename).Length, MemoryMappedFileAccess.Read);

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
            catch (Exception exc)
            {
                throw new Exception(String.Format("An error occurred reading the utility file.  The file may be corrupted or have non-numeric values (excluding the header row).\n\nMore information: {0}", exc.Message));
            }
        }
        #endregion

        #region IUtilityFileDataProvider methods

        #region Private variables
        MemoryMappedFile _mmf;
        int _recordLength;
        int _drawCount;
        /// <summary>
        /// Read cursor into the mapped file. It starts at 0, moves one record per GetDraw, and
        /// nothing resets it, so each record can be read only once per instance.
        /// </summary>
        long _offset;
        #endregion

        public string Name
        {
            get { return "CSV Draws"; }
        }

        public UtilityProviderType ProviderType
        {
            get { return UtilityProviderType.File; }
        }

        public UtilityType UtilityType
        {
            get { return UtilityType.Draws; }
        }

        public bool SupportsFitStatistic
        {
            get { return true; }
        }
        public int UtilityCount { get; private set; }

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

        #region IUtilityDraws methods
        public int RespondentCount
        {
            get { return this._respIDs.Count; }
        }

        public int DrawCount
        {
            get
            {
                // Integer division: 300 records for 100 respondents gives 3. Uneven counts are
                // truncated, and zero respondents throws a DivideByZeroException.
                return _drawCount / _respIDs.Count;
            }
        }

        public System.Collections.Generic.IEnumerable<string> RespondentIDs
        {
            get { return this._respIDs; }
        }

        public bool IsRespondentAvailable(String strID)
        {
            // List.Contains scans the IDs linearly.
            return this._respIDs.Contains(strID);
        }

        /// <summary>
        /// Does not look up where the requested draw is stored; it always reads the record at the
        /// cursor. Asking for anything other than the next record in file order therefore throws.
        /// </summary>
        public UtilityRecord GetDraw(String strID, int draw)
        {
            // An unknown ID yields -1, which never matches a stored index, so the check below
            // throws.
            int recIdx = this._respIDs.IndexOf(strID);

            UtilityRecord record = new UtilityRecord()
            {
                ID = strID,
                Weight = 1
            };
            record.Utilities = new double[UtilityCount];

            using (MemoryMappedViewAccessor accessor = _mmf.CreateViewAccessor(_offset, _recordLength, MemoryMappedFileAccess.Read))
            {
                // Each record holds the Int32 respondent index at byte 0, the Int32 draw at byte
                // 4, the fit double at byte 8 and the utilities from byte 16.
                int storedRecIdx = accessor.ReadInt32(0);
                int storedDraw = accessor.ReadInt32(4);

                // Suppose the file lists respondent 0 draw 0, respondent 0 draw 1, then respondent
                // 1 draw 0. The calls must then be (0,0), (0,1), (1,0) in that order, and any
                // other order throws here.
                if ((recIdx != storedRecIdx) || (draw != storedDraw))
                {
                    throw new Exception("The read draw is not the one expected.");
                }

                record.UtilityFit = accessor.ReadDouble(8);
                accessor.ReadArray<double>(16, record.Utilities, 0, UtilityCount);
            }
            // Advances only after a successful read. A mismatch throws before this line, so the
            // cursor stays on the same record.
            this._offset += _recordLength;
            return record;
        }

        /// <summary>
        /// Reads the next draw, which must be the one for the given respondent index and draw number.
        /// </summary>
        public UtilityRecord GetDraw(int idx, int draw)
        {
            // Throws ArgumentOutOfRangeException when idx is outside 0 to RespondentCount - 1.
            return GetDraw(_respIDs[idx], draw);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Releases the mapping first because an open mapping keeps the file in use, then deletes
        /// the temp file and ignores any error from the delete.
        /// </summary>
        public void Dispose()
        {
            if (_mmf != null)
            {
                _mmf.Dispose();
            }

            try
            {
                if (File.Exists(_mmffilename))
                {
                    File.Delete(_mmffilename);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs the same cleanup when Dispose was never called, so the temp file is still removed.
        /// </summary>
        ~SequentialCSVDrawUtilityProvider()
        {
            Dispose();
        }
        #endregion
    }
}
