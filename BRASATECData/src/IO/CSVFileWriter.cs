/*
 * Creates or overwrites a text file and writes one row per AddLine call, separating fields with
 * the culture's list separator and formatting each one through CSVFile.FormatField. The
 * StreamWriter stays open until Close or Dispose flushes and releases it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace BRASATEC.Data.IO
{
	/// <summary>
	/// A comma-separated values file writer that is compatible with Microsoft Excel (TM) CSV files
	/// </summary>
	public class CSVFileWriter : IDisposable {

		private StreamWriter writer = null;
		private CultureInfo locale;
		
		private CSVFileWriter() { }
		// The stream may have been finalized first; its closed file must not throw on the finalizer thread.
		~CSVFileWriter() { try { Close(); } catch(ObjectDisposedException) { } }
		
		/// <summary>
		/// Create a comma-separated value (CSV) file for writing.  The separator character is determined by
		/// the specified locale.  To close the file and flush the stream, any buffers, call the <see cref="Close"/> method.
		/// </summary>
		/// <param name="strFile">The full path and file name to create.</param>
		/// <param name="locale">The locale or culture information to use in determining the separator character.</param>
		/// <returns>A CSV writer object on success; otherwise, null.</returns>
		public static CSVFileWriter Create(string strFile, CultureInfo locale) {
			// With Encoding.UTF8 the StreamWriter writes a UTF-8 byte order mark at the start of
			// the file.
			return CSVFileWriter.Create(strFile, Encoding.UTF8, locale);
		}

		/// <summary>
		/// Create a comma-separated value (CSV) file for writing.  The separator character is determined by
		/// the specified locale.  To close the file and flush the stream, any buffers, call the <see cref="Close"/> method.
		/// </summary>
		/// <param name="strFile">The full path and file name to create.</param>
		/// <param name="encoding">The text encoding to use when writing the CSV file.</param>
		/// <param name="locale">The locale or culture information to use in determining the separator character.</param>
		/// <returns>A CSV writer object on success; otherwise, null.</returns>
		public static CSVFileWriter Create(string strFile, Encoding encoding, CultureInfo locale) {
			// append is false, so an existing file is truncated.
			return new CSVFileWriter {
				writer = new StreamWriter(strFile, false, encoding),
				locale = locale
			};
		}

		/// <summary>
		/// Adds a row with one or more items appended to the CSV file with a linefeed or carriage return appended to the end.
		/// </summary>
		/// <param name="items">One or more objects to be written on the same row.</param>
		public void AddLine(params object[] items) {
			// A null or empty item list still writes a line break, giving an empty row; string
			// fields have their line breaks replaced by spaces.
			if(items != null && items.Length > 0) {
				writer.Write(CSVFile.FormatField(items[0], locale));
				for(int ii = 1; ii < items.Length; ii++) {
					writer.Write(locale.TextInfo.ListSeparator);
					writer.Write(CSVFile.FormatField(items[ii], locale));
				}
			}
			writer.WriteLine();
		}

		/// <summary>
		/// Closes the CSV file.
		/// </summary>
		public void Close() {
			if(writer != null) {
				writer.Close();
				writer = null;
			}
		}

		/// <summary>
		/// Closes the CSV file.
		/// </summary>
		public void Dispose() {
			Close();
		}
	}
}
