/*
 * Builds CSV field and line text for a culture, quoting any value that holds a double quote or the
 * list separator and doubling its inner quotes, and guesses whether a parsed row is a header by
 * testing its values as numbers. CSVFileWriter formats each field it writes through FormatField.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BRASATEC.Data.IO
{
	/// <summary>
	/// Static class that defines constants for a CSV file filter and extension
	/// </summary>
	public static class CSVFile
	{

		/// <summary>
		/// Gets the file filter for CSV files
		/// </summary>
		public static readonly string FileFilter = "Comma-separated values (*.csv)|*.csv";
		/// <summary>
		/// Gets the file extension for CSV files
		/// </summary>
		public static readonly string FileExtension = ".csv";


		/// <summary>
		/// Formats an enumerable collection of strings as a CSV line using the specified CultureInfo
		/// </summary>
		/// <param name="columns">An enumerable collection of strings to format into a CSV line</param>
		/// <param name="culture">The CultureInfo to use for separators</param>
		/// <param name="bRemoveReturns">Whether to remove \r, \n, or \r\n from field values</param>
		/// <returns>The formatted string</returns>
		public static string FormatLine(IEnumerable<string> columns, CultureInfo culture, bool bRemoveReturns = true) {
			// Each value optionally has line breaks turned into spaces and is then quoted if
			// needed; with separator ',' the value He said "hi", ok becomes "He said ""hi"", ok".
			List<string> values = new List<string>();
			foreach(string s in columns) {
				string t = string.Copy(s);
				if(bRemoveReturns) {
					// \r\n is replaced first so a Windows line break becomes one space, not two.
					t = t.Replace("\r\n", " ");
					t = t.Replace("\r", " ");
					t = t.Replace("\n", " ");
				}
				if(t.Contains("\"") || t.Contains(culture.TextInfo.ListSeparator)) {
					values.Add(string.Format("\"{0}\"", t.Replace("\"", "\"\"")));
				} else {
					values.Add(t);
				}
			}
			return string.Join(culture.TextInfo.ListSeparator, values.ToArray());
		}

		/// <summary>
		/// Formats a string as a CSV file field using the specified CultureInfo
		/// </summary>
		/// <param name="field">The field to format</param>
		/// <param name="culture">The CultureInfo to use for separators</param>
		/// <param name="bRemoveReturns">Whether to remove \r, \n, or \r\n from the field</param>
		/// <returns>The formatted field</returns>
		public static string FormatField(string field, CultureInfo culture, bool bRemoveReturns = true) {
			if(bRemoveReturns) {
				field = field.Replace("\r\n", " ");
				field = field.Replace("\r", " ");
				field = field.Replace("\n", " ");
			}
			if(field.Contains("\"") || field.Contains(culture.TextInfo.ListSeparator)) {
				return string.Format("\"{0}\"", field.Replace("\"", "\"\""));
			}
			return field;
		}

		/// <summary>
		/// Formats an object as a CSV file field using the specified CultureInfo
		/// </summary>
		/// <param name="field">The field to format</param>
		/// <param name="culture">The CultureInfo to use for separators</param>
		/// <param name="bRemoveReturns">Whether to remove \r, \n, or \r\n from the field</param>
		/// <returns>The formatted field</returns>
		public static string FormatField(object field, CultureInfo culture, bool bRemoveReturns = true) {
			// Strings get quoting; doubles use the given culture so the decimal separator matches
			// it; anything else uses ToString() under the current culture and is never quoted.
			if(field is string) {
				return FormatField((string)field, culture, bRemoveReturns);
			} else if(field is double) {
				return ((double)field).ToString(culture);
			} else {
				return field.ToString();
			}
		}

		/// <summary>
		/// Determines whether an array of strings is likely to be a header row in a CSV file
		/// </summary>
		/// <param name="tokens">Array of strings to test</param>
		/// <param name="culture">The CultureInfo to test for numbers</param>
		/// <returns>True, if it is likely a header row; otherwise False</returns>
		public static bool IsNumericFileHeaderLine(string[] tokens, CultureInfo culture) {
			// Index 0 is skipped, so a label or ID in the first column is ignored. The first other
			// value that fails to parse marks a header: ID, Age, Score gives true, while 17, 3.5,
			// 2 gives false under a culture using '.' decimals. A row with zero or one token gives
			// false.
			for(int ii = 1; ii < tokens.Length; ii++) {
				double value;
				if(!double.TryParse(tokens[ii], NumberStyles.Number, culture, out value)) {
					return true;
				}
			}
			return false;
		}
	}
}
