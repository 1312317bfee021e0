/*
 * Opens a delimited text file, reads its first row as column labels, and then returns one row at a
 * time as an array of strings. Open checks that there is data after any byte order mark and takes
 * the separator from the culture's list separator. It parses the header with a separate
 * StreamReader and keeps a second one open from the start of the file. The header read and
 * ReadLine both go through ParseFields, which splits plain lines with FastSplit and scans quoted
 * lines character by character, pulling in further lines when a quoted value spans a line break.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace BRASATEC.Data.IO
{
	/// <summary>
	/// A comma-separated values file reader that is compatible with Microsoft Excel (TM) CSV files
	/// </summary>
	public class CSVFileReader : IDisposable {
		

		/// <summary>
		/// Gets the locale or culture information that the CSV file was saved in.
		/// </summary>
		public CultureInfo Locale { get; private set; }

		/// <summary>
		/// Gets the number of columns in the file.  This is determined by the number of
		/// headers in the first line of the file.
		/// </summary>
		public int ColumnCount { get; private set; }

		/// <summary>
		/// Gets the column labels for each column in the file.  This is defined by the first line
		/// of the file.
		/// </summary>
		public string[] ColumnLabels { get; private set; }

		/// <summary>
		/// Gets the current line number in the file.  This corresponds to the last line read in the 
		/// file.
		/// </summary>
		public int Line { get; private set; }

		/// <summary>
		/// Positioned at the start of the file, so the first ReadLine after Open returns the header
		/// row again; null once Close has run.
		/// </summary>
		private StreamReader reader = null;
		/// <summary>
		/// Set by Open; SeekToBegin uses it to decide whether to skip preamble bytes.
		/// </summary>
		private bool bContainsByteOrderMark = false;
		private char separator;
		
		private CSVFileReader() { Line = 0; }
		~CSVFileReader() { Close(); }
		
		/// <summary>
		/// Open a comma-separated value file for reading.  The separator character is determined by
		/// the specified locale.  To close the file, call the <see cref="Close"/> method.
		/// </summary>
		/// <param name="file">The full path and file name to open.</param>
		/// <param name="locale">The locale or culture information to use in determining the separator character.</param>
		/// <returns>A CSV reader object on success; otherwise, null.</returns>
		public static CSVFileReader Open(string file, CultureInfo locale) {
			// check if the file exists
			if(!File.Exists(file)) {
				// A missing file gives null rather than an exception, whereas an empty file or an
				// unusable separator throws below.
				return null;
			}
			
			// check if the file has a byte-order mark and at least some data after it
			bool bContainsByteOrderMark = false;
			bool bIsDataPresent = false;
            FileInfo info = new FileInfo(file);
			using(FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                byte[] preamble = new byte[3];
                // If nothing can be read, bIsDataPresent stays false and the empty-file exception
                // follows.
                if(stream.Read(preamble, 0, 3) > 0) {

					// the file can have one of three encoding byte mark prefixes
					byte[] utf8bom = Encoding.UTF8.GetPreamble();
					byte[] utf16bom = Encoding.Unicode.GetPreamble();
					byte[] utf32bom = Encoding.UTF32.GetPreamble();

					// test for the three byte marks
					if(preamble.Truncate(utf8bom.Length).CompareTo(utf8bom)) {
						bContainsByteOrderMark = true;
						bIsDataPresent = info.Length > utf8bom.Length;
					} else if(preamble.Truncate(utf16bom.Length).CompareTo(utf16bom)) {
						bContainsByteOrderMark = true;
						bIsDataPresent = info.Length > utf16bom.Length;
					} else if(preamble.Truncate(utf32bom.Length).CompareTo(utf32bom)) {
						bContainsByteOrderMark = true;
						bIsDataPresent = info.Length > utf32bom.Length;
					}
					// no byte order mark, all bytes are data
					else {
						bIsDataPresent = info.Length > 0;
					}
				}
			}

			// check that the file contains some data
			if(!bIsDataPresent) {
				throw new Exception("The file contains no data.");
			}
		
			// get the separator character
			string listSeparator = locale.TextInfo.ListSeparator;
			// ParseFields splits on a single char, so a longer list separator is rejected; a
			// culture whose list separator is ';' splits on ';'.
			if(listSeparator.Length > 1) {
				throw new Exception("The list separator has more than one character.");
			}
			char separator = listSeparator[0];
			
			// read the header
			string[] labels = null;
			// The no-op callback keeps a multi-line quoted header label from advancing Line.
			using(StreamReader reader = new StreamReader(file)) {
				labels = CSVFileReader.ParseFields(reader.ReadLine(), reader, separator, ()=> { return; });
			}

			// return the CSV reader
			CSVFileReader csv = new CSVFileReader {
				reader = new StreamReader(file),
				bContainsByteOrderMark = bContainsByteOrderMark,
				separator = separator,
				Locale = locale,
				ColumnLabels = labels
			};
			csv.ColumnCount = csv.ColumnLabels.Length;
			return csv;
		}

		/// <summary>
		/// Resets the CSV file to read from the beginning of the file.
		/// </summary>
		public void SeekToBegin() {
			if(bContainsByteOrderMark) {
				// Skips the mark using the preamble length of the encoding the reader detected,
				// for example 3 bytes for UTF-8.
				reader.BaseStream.Seek(reader.CurrentEncoding.GetPreamble().Length, SeekOrigin.Begin);
			} else {
				reader.BaseStream.Seek(0, SeekOrigin.Begin);
			}
			// Without this, ReadLine would go on returning text buffered before the seek.
			reader.DiscardBufferedData();
			Line = 0;
		}

		/// <summary>
		/// Reads the next row in the CSV file.  The first row read will also store the columns of data.
		/// </summary>
		/// <returns>An array of fields read from the next line in the file, or null if the end of the file has been reached.</returns>
		public string[] ReadLine() {
			// Line counts physical lines: one here and one more for each continuation line
			// ParseFields reads, so a record spanning three lines adds three. It still rises when
			// the end of the file returns null.
			Line++;
			return ParseFields(reader.ReadLine(), reader, separator, ()=>{ Line++; });
		}
		
		/// <summary>
		/// Closes the CSV file.
		/// </summary>
		public void Close() {
			// Nulling the reader makes later Close or Dispose calls do nothing.
			if(reader != null) {
				reader.Close();
				reader = null;
			}
		}

		/// <summary>
		/// Gets the contents of the first row of a CSV file for a given CSV file name and locale.
		/// </summary>
		/// <param name="strFile">File name to retrieve the first row from.</param>
		/// <param name="locale">The locale (or CultureInfo) that the CSV file was saved in.</param>
		/// <returns>An array of items that make up the first row of the CSV file.</returns>
		public static string[] GetFirstRow(string strFile, CultureInfo locale) {
			// A missing file gives null, as Open does.
			using (CSVFileReader reader = CSVFileReader.Open(strFile, locale)) {
				return reader?.ColumnLabels;
			}
		}

		/// <summary>
		/// Closes the CSV file.
		/// </summary>
		public void Dispose() {
			Close();
		}
		
		/// <summary>
		/// Null text means end of file and yields null. A line without a double quote goes to
		/// FastSplit. A quoted line is scanned by position, and a quoted value that reaches the
		/// line end unclosed is joined to the next line with a newline while lineincrementaction is
		/// called.
		/// </summary>
		private static string[] ParseFields(string text, StreamReader reader, char separator, Action lineincrementaction) {
			
			// check if the text could be null
			if(text == null) {
				return null;
			}

			// check if the text has quotes
			if(text.IndexOf("\"", StringComparison.OrdinalIgnoreCase) > -1) {
				List<string> fields = new List<string>();

				// parse the text into fields
				text = text.Trim();
				int position = 0;
				while(text.Length > 0) {
					int pos = position;
					while(pos < text.Length && text[pos] != separator) {

						// this field is quoted
						if(text[pos] == '"') {
							// Inside quotes a separator does not end the field, so a,"b,c",d gives
							// a, then b,c, then d.
							pos++;
							while(pos < text.Length) {
								if(pos == text.Length - 1) {

									// the quote is on the last character in the line
									if(text[pos] != '"') {
										// With no further line the record cannot be completed, so
										// an exception is thrown.
										string additionaltext = reader.ReadLine();
										if(additionaltext == null) {
											throw new Exception("A quoted string did not have a closing quote.");
										}
										lineincrementaction();
										text += "\n";
										text += additionaltext;
									}
									pos++;
								} else if(text[pos] == '"') {
									// A doubled quote is an escaped quote and does not close the
									// field.
									if(text[pos + 1] == '"') {
										pos += 2;
										continue;
									} else {
										pos++;
										break;
									}
								} else {
									pos++;
								}
							}
						} else {
							pos++;
						}
					}

					// Fields are trimmed, and wrapping quotes are removed with doubled quotes
					// collapsed, so "say ""hi""" becomes say "hi".
					string token = text.Substring(position, pos - position).Trim();
					if(token.Length > 0 && token[0] == '"' && token[token.Length - 1] == '"') {
						token = token.Substring(1, token.Length - 2);
						if(token.IndexOf("\"\"") >= 0) {
							token = CSVFileReader.FastReplace(token, "\"\"", "\"");
						}
					}
					fields.Add(token);
					if(pos >= text.Length) {
						break;
					}
					// The next field starts after the separator, so a trailing separator as in
					// a,"b", yields a final empty field from a zero-length substring.
					position = pos + 1;
				}
				return fields.ToArray();
			}

			return CSVFileReader.FastSplit(text, separator);
		}

		/// <summary>
		/// Splits at every delim and trims each piece; with ';' the text 1;;2; gives 1, empty, 2,
		/// empty, and text without a separator gives one field.
		/// </summary>
		private static string[] FastSplit(string src, char delim) {

			// split the string
			List<string> tokens = new List<string>();
			int start = 0;
			int index = 0;
			while((index = src.IndexOf(delim, start)) != -1) {
				tokens.Add(src.Substring(start, index - start).Trim());
				start = index + 1;
			}
			tokens.Add(src.Substring(start).Trim());
			return tokens.ToArray();
		}

		/// <summary>
		/// Copies original into a char buffer left to right, writing replacement for each
		/// non-overlapping match. With a one-quote replacement diff is negative, so the original
		/// length suffices; a""b becomes a"b.
		/// </summary>
		private static string FastReplace(string original, string pattern, string replacement) {
			int count = 0;
			int position0 = 0;
			int position1;
			int diff = (original.Length / pattern.Length) * (replacement.Length - pattern.Length);
			char[] chars = new char[original.Length + System.Math.Max(0, diff)];
			while((position1 = original.IndexOf(pattern, position0)) != -1) {
				for(int i = position0; i < position1; ++i) {
					chars[count++] = original[i];
				}
				for(int i = 0; i < replacement.Length; ++i) {
					chars[count++] = replacement[i];
				}
				position0 = position1 + pattern.Length;
			}
			// With no match nothing was copied, so the original string is returned.
			if(position0 == 0) {
				return original;
			}
			for(int i = position0; i < original.Length; ++i) {
				chars[count++] = original[i];
			}
			return new string(chars, 0, count);
		}
	}
}
