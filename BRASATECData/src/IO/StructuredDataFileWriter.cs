/*
 * Writes UTF-8 files in the sectioned format that the reader parses: bracketed key=value sections
 * first, then a [Data] line, then one comma-separated line per record. A private flag tracks
 * whether records have started. The header methods refuse to run once it is set, and the first
 * AddRecord writes the [Data] line and sets it. If no record was added, Dispose writes [Data]
 * itself, so every closed file has a data section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#pragma warning disable 1591 // Disable missing XML comments warning for this file

namespace BRASATEC.Data.IO
{
    /// <summary>
    /// Provides a means to write a structured data file.
    /// </summary>
    /// <remarks>
    /// These files are encoded in UTF8 and contain two sections, a header section and a data section.
    /// The header section contains information about the file to be used by the reading software,
    /// the data section contains data to be read by the reading software.
    /// The header section can have one or more groups of information.  Each group has a label
    /// which is put in brackets.  For example, [Section 1].  This is followed by all the information
    /// for that section.   After the information for that section you can put another section
    /// using the same format, like [Section 2].
    /// All information is placed in key-value pairs.  These are of the format key=value.
    /// The data section starts with a [Data] label.  The first line after the [Data] label
    /// is considered the first record.  The contents of the data section is comma-delimited,
    /// with each record (row) on a new line.
    /// There are some restrictions on the information in the header section.  The headers
    /// are human readable, so keys cannot have any type of bracket in them, %, =, /, or
    /// whitespace on the left of the key.  Carriage returns and line feeds in values are escaped.
    /// </remarks>
    public class StructuredDataFileWriter : StructuredDataFile, IDisposable
    {
        #region Member Variables
        private string _filename = string.Empty;
        /// <summary>
        /// Created with append set to false, so an existing file is overwritten.
        /// </summary>
        private StreamWriter _writer;
        /// <summary>
        /// Set by the first AddRecord. It both blocks later headers and keeps [Data] from being
        /// written twice.
        /// </summary>
        private bool _writingdata = false;
        #endregion

        #region Constructors/Destructors
        /// <summary>
        /// Private so that instances come only from Create, which opens the file.
        /// </summary>
        private StructuredDataFileWriter() { }

        /// <summary>
        /// The class destructor.  Cleans up the memory for this class.
        /// </summary>
        ~StructuredDataFileWriter()
        {
            // The stream may have been finalized first; its closed file must not throw on the
            // finalizer thread.
            try
            {
                Dispose();
            }
            catch (ObjectDisposedException)
            {
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a file writer and assigns the file to the writer.
        /// </summary>
        /// <param name="filename">The name of the file to write.</param>
        /// <returns>A structured data file writer configured to write to the specified file.</returns>
        /// <exception cref="IOException">The file could not be created.</exception>
        public static StructuredDataFileWriter Create(string filename)
        {
            return new StructuredDataFileWriter()
            {
                _filename = filename,
                _writer = new StreamWriter(filename, false, System.Text.Encoding.UTF8)
            };
        }

        /// <summary>
        /// Adds multiple section headers to the file.  These headers can be added
        /// only before the data section is written.
        /// </summary>
        /// <param name="headers">The SectionHeader instances to add to the file.</param>
        /// <exception cref="Exception">The data section has been written.</exception>
        public void AddSectionHeaders(IEnumerable<SectionHeader> headers)
        {
            foreach (SectionHeader header in headers)
            {
                AddSectionHeader(header);
            }
        }

        /// <summary>
        /// Adds a single section header to the file.  This header can be added
        /// only before the data section is written.
        /// </summary>
        /// <param name="header">The SectionHeader instance to add to the file.</param>
        /// <exception cref="Exception">The data section has been written.</exception>
        public void AddSectionHeader(SectionHeader header)
        {
            // The header is passed as its own key/value map under its own label.
            AddSectionHeader(header.Label, header);
        }

        /// <summary>
        /// Adds a single section header to the file.  This header can be added
        /// only before the data section is written.
        /// </summary>
        /// <param name="label">The bracketed label for the section, [Label].</param>
        /// <param name="values">A Dictionary of strings/string pairs that hold label/value pairs.</param>
        /// <exception cref="Exception">The data section has been written.</exception>
        public void AddSectionHeader(string label, IDictionary<string, string> values)
        {
            // A header written after the first record would land inside the data section, where
            // the reader would take it for a record, so this is refused.
            if (_writingdata)
            {
                throw new Exception("A header cannot be added after writing data records has begun.");
            }
            _writer.WriteLine("[{0}]", label);
            foreach (string key in values.Keys)
            {
                // Line breaks in values are written as a backslash followed by r or n, and a
                // backslash as two, so each pair stays on one line and the reader can turn them
                // back. Keys are written as given.
                string fixedvalue = values[key].Replace("\\", "\\\\").Replace("\r", "\\r");
                fixedvalue = fixedvalue.Replace("\n", "\\n");
                _writer.WriteLine("{0}={1}", key, fixedvalue);
            }
            // The blank line between sections is skipped by the reader.
            _writer.WriteLine();
        }

        /// <summary>
        /// Adds a record to the data section.
        /// </summary>
        /// <param name="fields">An IEnumerable of string values to put on the row.</param>
        public void AddRecord(IEnumerable<string> fields)
        {
            if (!_writingdata)
            {
                _writer.WriteLine("[Data]");
                _writingdata = true;
            }
            _writer.WriteLine(FormatLine(fields));
        }

        /// <summary>
        /// Closes the file open for writing.
        /// </summary>
        public void Close() => Dispose();

        /// <summary>
        /// Closes the file open for writing.
        /// </summary>
        public void Dispose()
        {
            if (_writer != null)
            {
                // A file closed before any record still gets its [Data] line, so the reader finds
                // an empty data section instead of failing.
                if (!_writingdata)
                {
                    _writer.WriteLine("[Data]");
                }
                _writer.Close();
                _writer = null;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// A field holding a quote, a comma or a line break is wrapped in quotes, with its inner quotes doubled,
        /// so say "hi", ok becomes "say ""hi"", ok". A null field becomes an empty field. This is
        /// the form that ParseFields in the reader unwraps.
        /// </summary>
        private static string FormatLine(IEnumerable<string> columns)
        {
            List<string> formatted = new List<string>();

            foreach (string column in columns)
            {
                string columnvalue = column == null ? string.Empty : string.Copy(column);
                if (columnvalue.IndexOfAny(new[] { '"', ',', '\r', '\n' }) >= 0)
                {
                    formatted.Add(string.Format("\"{0}\"", columnvalue.Replace("\"", "\"\"")));
                }
                else
                {
                    formatted.Add(columnvalue);
                }
            }

            return string.Join(",", formatted.ToArray());
        }
        #endregion
    }
}
