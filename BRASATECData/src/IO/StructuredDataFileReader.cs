/*
 * Opens a UTF-8 file, reads its bracketed key=value sections up to the [Data] line at open time,
 * and then returns comma-separated records one call at a time. Open builds the reader and runs
 * ReadHeaders, which fills Headers and records the line on which data begins. SeekToFirstRecord
 * replays the stream to that line, and ReadNextRecord parses the next line through ParseFields.
 * The StreamReader and the line counter are shared across these calls, so records are read
 * strictly in file order. ParseFields may also pull extra lines from the same reader when a quoted
 * field spans lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

#pragma warning disable 1591 // Disable missing XML comments warning for this file

namespace BRASATEC.Data.IO
{
    /// <summary>
    /// Provides a means to read a structured data file.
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
    /// are human readable, so keys cannot have any type of bracket in them, %, =, /, or whitespace
    /// on the left of the key.
    /// A quoted field in the data section can span multiple lines.
    /// 
    /// If a file has only the data section, then the entire file must be contained in a
    /// data section.  This means that the file must start with [Data].  Without the [Data]
    /// statement, the file reader will look for a section header.
    /// 
    /// Created: February 19, 2013
    /// </remarks>
    public class StructuredDataFileReader : StructuredDataFile, IDisposable
    {
        /// <summary>
        /// Kept open from Open until Dispose; ReadHeaders, SeekToFirstRecord and ReadNextRecord all
        /// advance this same reader.
        /// </summary>
        private StreamReader _reader;

        /// <summary>
        /// The header section of this file.
        /// </summary>
        public SectionHeader[] Headers { get; private set; }

        #region Member Variables
        private string _filename = string.Empty;
        /// <summary>
        /// One-based number of the line last read, used only in error text. It starts at 1 because
        /// the first header line is read before any increment.
        /// </summary>
        private int _linenumber = 1;
        /// <summary>
        /// One-based line number of the first record, set when [Data] is found; SeekToFirstRecord
        /// skips one line fewer than this value.
        /// </summary>
        private int _firstrecordline = 1;
        #endregion

        #region Constructors/Destructors
        /// <summary>
        /// Private so that instances come only from Open, which also reads the headers.
        /// </summary>
        private StructuredDataFileReader() { }

        /// <summary>
        /// The class destructor.  Cleans up the memory for this class.
        /// </summary>
        ~StructuredDataFileReader()
        {
            Dispose();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Creates a file reader and assigns the file to the reader.
        /// </summary>
        /// <param name="filename">The name of the file to read.</param>
        /// <returns>A structured data file reader configured to read the specified file.</returns>
        /// <exception cref="FileNotFoundException">The specified file is not found.</exception>
        /// <exception cref="IOException">The file could not be parsed.</exception>
        public static StructuredDataFileReader Open(string filename, bool allowemptydata = false)
        {
            StructuredDataFileReader sdfr = new StructuredDataFileReader()
            {
                _filename = filename,
                _reader = new StreamReader(filename, System.Text.Encoding.UTF8)
            };
            // The headers are consumed here, so the first ReadNextRecord call after Open returns
            // the first data line without any seek.
            sdfr.ReadHeaders(allowemptydata);
            return sdfr;
        }

        private void ReadHeaders(bool allowemptydata)
        {
            List<SectionHeader> lstheaders = new List<SectionHeader>();
            // The section being filled. It is added to the list when the next label, [Data] or the end of the file
            // is seen, so a section's keys may span any number of lines.
            SectionHeader pending = null;

            // The loop treats a null line as end of file. The [Data] comparison ignores case, so
            // [data] also ends the header section.
            string currentline = _reader.ReadLine().SafeTrim();
            while (currentline != null && String.Compare(currentline, "[Data]", true) != 0)
            {
                // A trimmed line wrapped in brackets starts a new section, and the brackets are
                // stripped for the label, so [Section 1] becomes Section 1.
                if (currentline.StartsWith("[") == true && currentline.EndsWith("]"))
                {
                    if (pending != null)
                    {
                        lstheaders.Add(pending);
                    }
                    pending = new SectionHeader() { Label = currentline.Trim('[', ']') };
                }
                else if (string.IsNullOrWhiteSpace(currentline) == false)
                {
                    // Blank lines are skipped. Any other line must contain '=', and it is split at
                    // the first one, so a=b=c gives key a and value b=c.
                    // A pair before the first section label has no section to go to.
                    int equalssign = currentline.IndexOf('=');
                    if (equalssign == -1 || pending == null)
                    {
                        throw new Exception(
                            string.Format(
                                "The file '{0}' has an invalid key/value pair on or near line {1}.",
                                _filename,
                                _linenumber
                                )
                            );
                    }
                    string key = currentline.Substring(0, equalssign);
                    string value = Regex.Replace(currentline.Substring(equalssign + 1), @"\\([\\rn])", m => m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value == "n" ? "\n" : "\\");
                    pending[key] = value;
                }
                currentline = _reader.ReadLine().SafeTrim();
                // Counts the line just read so that error text points at the right line.
                _linenumber++;
            }

            if (pending != null)
            {
                lstheaders.Add(pending);
            }

            if (String.Compare(currentline, "[Data]", true) == 0)
            {
                _firstrecordline = _linenumber + 1;
            }
            else if (string.IsNullOrWhiteSpace(currentline) && !allowemptydata)
            {
                // Reaching end of file without a [Data] line is an error unless the caller allowed
                // an empty data section.
                throw new Exception(
                    string.Format(
                        "The file '{0}' is missing a data section.",
                        _filename
                        )
                    );
            }

            Headers = lstheaders.ToArray();
        }

        /// <summary>
        /// Moves back to the first record in the data section.
        /// This means that the next call to ReadNextRecord()
        /// will read the first record.
        /// </summary>
        public void SeekToFirstRecord()
        {
            // Rewinding the base stream is not enough on its own. The StreamReader's buffer still
            // holds text from the old position and must be discarded before the header lines are
            // skipped again.
            _reader.BaseStream.Seek(0, SeekOrigin.Begin);
            _reader.DiscardBufferedData();
            for (int intseek = 0; intseek < _firstrecordline - 1; intseek++)
            {
                _reader.ReadLine();
            }
        }

        /// <summary>
        /// Reads the next record in the data section.
        /// </summary>
        /// <returns>Null if there are no more records, otherwise an array of strings.</returns>
        public string[] ReadNextRecord()
        {
            // The counter moves before the read, so it names the record's own line. The callback
            // adds one more for each continuation line that a quoted field pulls in.
            _linenumber++;
            return ParseFields(_reader.ReadLine(), _reader, ',',
                                    new Action(() =>
                                    {
                                        _linenumber++; //This only gets called when this class is parsing a multi-line string.
                                    }));
        }

        /// <summary>
        /// Closes the current file and disposes of resources.
        /// </summary>
        public void Close() => Dispose();

        /// <summary>
        /// Closes the current file and disposes of resources.
        /// </summary>
        public void Dispose()
        {
            if (_reader != null)
            {
                _reader.Close();
                _reader = null;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Splits one record. Null input means end of data and is passed back as null, and a line
        /// with no double quote goes to the cheaper FastSplit.
        /// </summary>
        private static string[] ParseFields(string text, StreamReader reader, char separator, Action lineincrementaction)
        {
            if (text == null)
            {
                return null;
            }
            else if (text.IndexOf("\"", StringComparison.OrdinalIgnoreCase) <= -1)
            {
                return FastSplit(text, separator);
            }
            else
            {
                List<string> lstfields = new List<string>();

                text = text.Trim();
                int beg = 0;
                while (text.Length > 0)
                {
                    // j scans from the field start to the next separator outside quotes. Quoted
                    // runs are skipped whole, so commas inside them stay in the field.
                    int j = beg;
                    while (j < text.Length && text[j] != separator)
                    {
                        if (text[j] != '"')
                        {
                            //field isn't a quoted string
                            j++;
                        }
                        else
                        {
                            //we found a quoted string, read whole string
                            //until we find a closing quote (or end of line)
                            j++;
                            // An opening quote that ends the line continues on the next line.
                            while (j == text.Length)
                            {
                                text += "\n" + (reader.ReadLine() ?? throw new Exception("A quoted string did not have a closing quote."));
                                lineincrementaction();
                            }
                            while (j < text.Length)
                            {
                                // When a quoted run reaches the end of the text without a closing
                                // quote, the next physical line is appended after a newline and
                                // scanning continues, so one record can cover several lines. End
                                // of file at this point is an error.
                                if (j == text.Length - 1)
                                {
                                    //we're on the last character
                                    if (text[j] != '"')
                                    {
                                        //add the next line to the string
                                        string strnewline = reader.ReadLine();
                                        if (strnewline == null)
                                        {
                                            throw new Exception("A quoted string did not have a closing quote.");
                                        }
                                        lineincrementaction();
                                        text += "\n";
                                        text += strnewline;
                                    }
                                    j++;
                                }
                                else if (text[j] == '"')
                                {
                                    // Two quotes in a row inside a quoted run are an escaped
                                    // quote, not its end. j+1 is in range because the
                                    // last-character case is handled above.
                                    if (text[j + 1] == '"')
                                    {
                                        //this is an escape quote, add a quote char and continue
                                        j += 2;
                                        continue;
                                    }
                                    else
                                    {
                                        j++;
                                        break; //found the closing quote
                                    }
                                }
                                else
                                {
                                    j++;
                                }
                            }
                        }
                    }
                    //add the string
                    string strfield = text.Substring(beg, j - beg).Trim();
                    // Only a field that is wholly wrapped in quotes loses them and has its doubled
                    // quotes collapsed, so "a""b" becomes a"b.
                    if (strfield.Length > 0 && strfield[0] == '"' && strfield[strfield.Length - 1] == '"')
                    {
                        strfield = strfield.Substring(1, strfield.Length - 2);
                        if (strfield.IndexOf("\"\"") >= 0)
                        {
                            strfield = FastReplace(strfield, "\"\"", "\"");
                        }
                    }
                    lstfields.Add(strfield);
                    // Ending on a separator leaves beg at the text length, so one more pass adds
                    // an empty last field; a,"b", gives a, b and an empty field.
                    if (j >= text.Length)
                    {
                        break;
                    }
                    beg = j + 1;
                }
                return lstfields.ToArray();
            }
        }

        /// <summary>
        /// Splits on every delimiter with no quote handling and trims each piece. n delimiters
        /// always give n+1 fields, so an empty line gives one empty field.
        /// </summary>
        private static string[] FastSplit(string src, char delim)
        {
            List<string> lstfields = new List<string>();

            int beg = 0;
            int end = 0;
            while ((end = src.IndexOf(delim, beg)) != -1)
            {
                lstfields.Add(src.Substring(beg, end - beg).Trim());
                beg = end + 1;
            }
            lstfields.Add(src.Substring(beg).Trim());

            return lstfields.ToArray();
        }

        private static string FastReplace(string original, string pattern, string replacement)
        {
            int count = 0;
            int position0 = 0;
            int position1;

            // Sizes the buffer for the worst case, where every pattern-length slice matches. When
            // the replacement is shorter, inc is negative and the buffer is just the original
            // length. For a""b with "" replaced by ", inc is 2 times -1, so 4 chars are allocated
            // and 3 are used.
            int inc = (original.Length / pattern.Length) * (replacement.Length - pattern.Length);
            char[] chars = new char[original.Length + Math.Max(0, inc)];
            while ((position1 = original.IndexOf(pattern, position0)) != -1)
            {
                for (int i = position0; i < position1; ++i)
                {
                    chars[count++] = original[i];
                }
                for (int i = 0; i < replacement.Length; ++i)
                {
                    chars[count++] = replacement[i];
                }
                position0 = position1 + pattern.Length;
            }
            // position0 stays 0 only when no match was found, so the original string is returned
            // unchanged.
            if (position0 == 0)
            {
                return original;
            }

            for (int i = position0; i < original.Length; ++i)
            {
                chars[count++] = original[i];
            }

            return new string(chars, 0, count);
        }
        #endregion
    }
}
