/*
 * Converts a draw file into a temporary binary file of fixed-length records, then serves those
 * records back through a read-only memory-mapped view, strictly in the order they were written.
 * Open drives LegacyUtilityDrawFileReader one draw at a time. It gives each respondent ID a
 * zero-based index in order of first appearance and writes one record per draw. GetDraw then walks
 * the mapped file with a single offset that only moves forward, so callers must request every
 * respondent's draws in file order. Dispose removes the mapping and the temporary file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using BRASATEC.Analysis;
using BRASATEC.Application;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.IO;

namespace BRASATEC.Data.Legacy
{
    public class LegacyUtilityDrawFileDataProvider : IUtilityFileDataProvider, IUtilityDraws, IUtilityAttributeModelProvider, IDisposable
    {
        /// <summary>
        /// Returns null if the user cancels through the progress meter. Read and format failures
        /// are rethrown with a general message that carries the inner, line-numbered message.
        /// </summary>
        public static LegacyUtilityDrawFileDataProvider Open(string strFile, IProgressMeter progress)
        {
            try
            {
                var timer = new TraceTimer($"Open {strFile}");
                if (progress != default(IProgressMeter))
                {
                    progress.EnableVisualProgress(false);
                    progress.EnableCancel(true);
                    progress.Begin();
                }

                // Each record holds the respondent index, the draw's zero-based position, the fit
                // and the utilities, in that order, so GetDraw can read them at fixed offsets.
                var udp = new LegacyUtilityDrawFileDataProvider { DataFile = strFile, _filename = Path.GetTempFileName() };
                System.Diagnostics.Trace.WriteLine("SequentialCSVDrawUtilityProvider created temp file " + udp._filename);
                using (var reader = LegacyUtilityDrawFileReader.Open(strFile))
                {
                    var id = 0;
                    var recordNum = 0;
                    var fit = 0.0;
                    var none = false;
                    var utilities = (double[])null;

                    using (var writer = new BinaryWriter(new FileStream(udp._filename, FileMode.Create, FileAccess.Write)))
                    {
                        var line = 1;
                        var draw = 0;
                        while (reader.ReadNextDraw(ref id, ref draw, ref fit, ref none, ref utilities))
                        {
                            try
                            {
                                // The first draw fixes the record size for the whole file; for
                                // example, 10 utilities give 2×4 + 8×11 = 96 bytes per record, the
                                // extra double being the fit.
                                if (udp.UtilityCount == 0)
                                {
                                    udp.UtilityCount = utilities.Length;
                                    udp._recordLength = sizeof(int) * 2 + sizeof(double) * (udp.UtilityCount + 1);
                                }

                                var respID = id.ToString();
                                // Linear search over the ID list: a respondent seen before reuses
                                // its index, while a new one gets the next index and restarts the
                                // draw position at zero.
                                var idx = udp._respIDs.IndexOf(respID);
                                if (idx >= 0)
                                    writer.Write(idx);
                                else
                                {
                                    writer.Write(udp._respIDs.Count);
                                    udp._respIDs.Add(respID);
                                    recordNum = 0;
                                }

                                // A draw number of 0 skips the check; otherwise draws must run 1,
                                // 2, 3 within a respondent, so draw 3 is accepted only when two
                                // records have already been written for that respondent.
                                if (draw != 0)
                                    if (recordNum != draw - 1)
                                        throw new Exception("The draw number was not in the expected sequence.");

                                // The stored position is zero-based, so the draw numbered 1 in the
                                // file is stored as 0 and must be requested as 0 from GetDraw.
                                writer.Write(recordNum++);
                                writer.Write(fit);

                                for (var j = 0; j < utilities.Length; j++)
                                    writer.Write(utilities[j]);

                                udp._drawCount++;

                                // Advanced once per successfully written draw, so the line
                                // reported in error messages is a draw count starting at 1.
                                ++line;
                            }
                            catch (ArgumentException)
                            {
                                // Any ArgumentException raised while handling the draw is reported
                                // as a duplicate respondent. The rethrown exception leaves these
                                // handlers and is wrapped again by the outer catch.
                                throw new ArgumentException(string.Format("On or near line {0}: There is a duplicate respondent number in the utility data.", line));
                            }
                            catch (FormatException)
                            {
                                throw new Exception(string.Format("On or near line {0}: One or more fields cannot be converted to numbers.", line));
                            }
                            catch (Exception ex)
                            {
                                throw new Exception(string.Format("On or near line {0}: {1}", line, ex.Message));
                            }

                            // Cancellation is checked after each draw; returning here yields null
                            // and no mapping is created.
                            if (progress != default(IProgressMeter))
                                if (progress.CheckForCancel())
                                    return default(LegacyUtilityDrawFileDataProvider);
                        }

                        writer.Close();
                    }
                }

                // The writer is already closed at this point, so the file can be reopened; the
                // read-only mapping spans its full written length.
                udp._mmf = MemoryMappedFile.CreateFromFile(udp._filename, FileMode.Open, UniqueIdentifier.Generate(), new FileInfo(udp._filename).Length, MemoryMappedFileAccess.Read);

                if (progress != default(IProgressMeter))
                {
                    progress.End();
                }

                timer.Finish(false);

                return udp;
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
        /// Path of the temporary record file; this instance owns it and deletes it in Dispose.
        /// </summary>
        private string _filename = string.Empty;
        private MemoryMappedFile _mmf;
        /// <summary>
        /// Respondent IDs in order of first appearance; an ID's position in this list is the index
        /// stored in each of its records.
        /// </summary>
        private List<string> _respIDs = new List<string>();
        private int _recordLength;
        private int _drawCount;
        /// <summary>
        /// Byte position of the next record GetDraw will read; it only ever moves forward.
        /// </summary>
        private long _offset;

        /// <summary>
        /// Falls back to Dispose so the temporary file is removed even if the provider is never
        /// disposed explicitly.
        /// </summary>
        ~LegacyUtilityDrawFileDataProvider()
        {
            Dispose();
        }

        #region IUtilityDataProvider Members

        public string Name => "Legacy Draws";

        public UtilityProviderType ProviderType => UtilityProviderType.File;

        public UtilityType UtilityType => UtilityType.Draws;

        public bool SupportsFitStatistic => true;

        public int UtilityCount { get; private set; }

        public string FileFilter => LegacyUtilityDrawFileReader.FileFilter;

        public string DataFile { get; private set; }

        #endregion

        #region IUtilityAttributeModelProvider Members

        public bool SupportsAttributeLabels => false;

        public bool SupportsLevelLabels => false;

        public bool SupportsLevelValues => false;

        public bool ContainsModelInfo => false;

        public IAttributeModel GetAttributeModel()
        {
            return default(IAttributeModel);
        }

        public bool ContainsNoneParameter => false;

        #endregion

        #region IUtilityDraws Members

        public int RespondentCount => _respIDs.Count;

        /// <summary>
        /// Total draws divided by respondents using integer division, e.g. 3000 draws over 300
        /// respondents gives 10; at least one respondent is needed.
        /// </summary>
        public int DrawCount => _drawCount / _respIDs.Count;

        public IEnumerable<string> RespondentIDs => _respIDs;

        public bool IsRespondentAvailable(string strID)
        {
            return _respIDs.Contains(strID);
        }

        /// <summary>
        /// Reads the record at the current offset rather than seeking to the requested one, and
        /// throws unless that record carries the same respondent index and zero-based draw
        /// position. An unknown ID gives index -1 and therefore always fails the check.
        /// </summary>
        public UtilityRecord GetDraw(string strID, int draw)
        {
            var respID = _respIDs.IndexOf(strID);

            var ret = new UtilityRecord { ID = strID, Weight = 1 };
            ret.Utilities = new double[UtilityCount];

            using (var accessor = _mmf.CreateViewAccessor(_offset, _recordLength, MemoryMappedFileAccess.Read))
            {
                var id = accessor.ReadInt32(0);
                var rid = accessor.ReadInt32(sizeof(int));
                if (id != respID || rid != draw)
                    throw new Exception("The read draw is not the one expected.");

                // The fit sits after the two ints at byte 8, and the utilities start at byte 16.
                ret.UtilityFit = accessor.ReadDouble(sizeof(int) * 2);
                accessor.ReadArray(sizeof(int) * 2 + sizeof(double), ret.Utilities, 0, UtilityCount);
            }

            // Advanced only after a successful read, so a mismatched request leaves the offset
            // where it was.
            _offset += _recordLength;

            return ret;
        }

        public UtilityRecord GetDraw(int idx, int draw)
        {
            return GetDraw(_respIDs[idx], draw);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the mapping before deleting the file, because the mapping keeps the file open;
        /// errors from the deletion are ignored.
        /// </summary>
        public void Dispose()
        {
            if (_mmf != default(MemoryMappedFile))
                _mmf.Dispose();

            try
            {
                if (File.Exists(_filename))
                    File.Delete(_filename);
            }
            catch { }
        }

        #endregion
    }
}
