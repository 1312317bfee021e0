/*
 * Reads a text file as a stream of space- or tab-separated tokens. It loads one non-blank line at
 * a time into a queue and hands tokens out from it, or returns whole lines when no tokens are
 * pending. The queue, the StreamReader and the Line and Token counters are shared. GetNextToken
 * refills the queue and resets Token, GetNextLine refuses to run while tokens remain, and
 * SeekToBegin rewinds and clears all of them together. The extension methods each read one token
 * and turn it into a number, using Line and Token to say where a bad value was found and returning
 * a marker value at end of file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;

namespace BRASATEC.Data.IO
{
    /// <summary>
    /// Reads a text file one token at a time.
    /// </summary>
    /// <remarks>
    /// A token is any characters separated by 1 or more spaces or tabs.  The tokens
    /// separate a newline character as well.
    /// 
    /// Use the GetNextToken() method to retrieve the next token from the file.
    /// Use the GetNextLine() method to retrieve the next line from the file.
    /// Use the SeekToBegin() method to move the reader back to the beginning of the file.
    /// Use the Close() method to shutdown the file reader.  Ideally, this method would
    /// be called by a finally block placed around the file reader code.
    /// </remarks>
    public class TokenFileReader : IDisposable
    {
        /// <summary>
        /// Opened with the StreamReader's default encoding handling, which detects a byte order
        /// mark and otherwise reads UTF-8.
        /// </summary>
        private StreamReader reader = null;

        /// <summary>
        /// The file name of the text file being read.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// The current line being read.
        /// </summary>
        public int Line { get; private set; }

        /// <summary>
        /// The current position (token) on the current line.
        /// </summary>
        public int Token { get; private set; }

        /// <summary>
        /// Tokens of the current line not yet returned. When it is empty, the next GetNextToken
        /// starts a new line.
        /// </summary>
        private Queue<string> queue = new Queue<string>();

        private TokenFileReader() { }

        /// <summary>
        /// Opens the specified file for reading.
        /// </summary>
        /// <param name="strFile">The name of the file to open.</param>
        /// <exception cref="FileNotFoundException">The specified file does not exist.</exception>
        public static TokenFileReader Open(string strFile)
        {
            // Checked first so that a missing file gives a message naming the file.
            if (!File.Exists(strFile))
            {
                throw new FileNotFoundException(string.Format("The file '{0}' could not be located.", strFile));
            }
            TokenFileReader reader = new TokenFileReader
            {
                FileName = strFile,
                reader = new StreamReader(strFile)
            };
            return reader;
        }

        /// <summary>
        /// Reads the next string token from the file.
        /// </summary>
        /// <returns>Returns a null string if the end of the file has been reached.</returns>
        /// <exception cref="IOException">The file could not be read.</exception>
        public string GetNextToken()
        {
            if (queue.Count == 0)
            {
                // Lines holding only whitespace are skipped and do not advance Line.
                string strline = reader.ReadLine();
                while (strline != null && strline.Trim().Length == 0)
                {
                    strline = reader.ReadLine();
                }
                if (strline == null)
                {
                    return null;
                }
                // Line advances once for each line that yields tokens, and Token restarts so that
                // the first token returned is at position 1.
                Line++;
                Token = 0;
                // Only spaces and tabs split tokens, and empty entries are dropped, so a, two
                // spaces, b, a tab and c gives the tokens a, b and c. A comma stays inside a
                // token. The line has a non-whitespace character, so at least one token is queued
                // and the Dequeue below has an item.
                string[] tokens = strline.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string t in tokens)
                {
                    queue.Enqueue(t);
                }
            }

            // Token becomes the one-based position of the token being returned, which the
            // extension methods put in their error text.
            Token++;
            return queue.Dequeue();
        }

        /// <summary>
        /// Gets the next line from the file.  Note that is call would break the
        /// responsibility of the queue which has loaded a read-in token.
        /// </summary>
        /// <returns>A string representing the next line, or null if the end of the file was reached.</returns>
        public string GetNextLine()
        {
            // Runs only when no tokens are pending, so a line is never split between the two
            // methods. After the last token of a line has been taken, this returns the following
            // line. Line advances even when the result is null at end of file.
            if (queue.Count == 0)
            {
                Line++;
                return reader.ReadLine();
            }
            else
            {
                throw new Exception("The token queue is not empty.  You cannot read part of a line.");
            }
        }

        /// <summary>
        /// Seeks from the beginning of the file.
        /// </summary>
        public void SeekToBegin()
        {
            // The reader's buffer must be discarded after rewinding the base stream, and the queue
            // cleared, or text from the old position would be returned.
            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            reader.DiscardBufferedData();
            Line = 0;
            Token = 0;
            queue.Clear();
        }

        /// <summary>
        /// Shuts down the file reader and closes the file.
        /// </summary>
        public void Close()
        {
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
        }

        /// <summary>
        /// Shuts down the file reader and closes the file.
        /// </summary>
        public void Dispose() => Close();
    }

    /// <summary>
    /// Provides extensions to parse data from a file.
    /// </summary>
    public static class TokenFileReaderExtensions
    {
        /// <summary>
        /// Gets the next token from the file and returns it as an integer, validating that while it is an integer, it is also greater than zero.
        /// </summary>
        /// <param name="reader">The file reader.</param>
        /// <param name="strErrorField">The field being read.  This is used in errors that get thrown.</param>
        /// <exception cref="Exception">The token is not a valid positive integer.</exception>
        /// <returns>The token from the file as a postive integer.  Returns -1 if EOF is reached.</returns>
        public static int GetPositiveInteger(this TokenFileReader reader, string strErrorField)
        {
            string strnext = reader.GetNextToken();

            // End of file is reported as -1 instead of an exception, so callers must test for it
            // before using the value.
            if (strnext == null)
            {
                return -1; //EOF
            }
            else if (strnext.IsPositiveInteger() == false)
            {
                throw new Exception(
                    string.Format(
                        "The {3} ({0}) on line {1}, position {2} is not valid.",
                        strnext,
                        reader.Line,
                        reader.Token,
                        strErrorField)
                    );
            }
            else
            {
                return Convert.ToInt32(strnext);
            }
        }

        /// <summary>
        /// Gets the next token from the file and returns it as an integer.
        /// </summary>
        /// <param name="reader">The file reader.</param>
        /// <param name="strErrorField">The field being read.  This is used in errors that get thrown.</param>
        /// <param name="iEOFCode">The integer to return at the end of the file.</param>
        /// <exception cref="Exception">The token is not a valid integer.</exception>
        /// <returns>The token from the file as an integer.</returns>
        public static int GetInteger(this TokenFileReader reader, string strErrorField, int iEOFCode = int.MaxValue)
        {
            string strnext = reader.GetNextToken();

            if (strnext == null)
            {
                // The caller chooses the end-of-file value, so it can pick one that cannot appear
                // in its data.
                return iEOFCode; //EOF
            }
            else if (strnext.IsInteger() == false)
            {
                throw new Exception(
                    string.Format(
                        "The {3} ({0}) on line {1}, position {2} is not valid.",
                        strnext,
                        reader.Line,
                        reader.Token,
                        strErrorField)
                    );
            }
            else
            {
                return Convert.ToInt32(strnext);
            }
        }

        /// <summary>
        /// Gets the next token from the file and returns it a number.
        /// </summary>
        /// <param name="reader">The file reader.</param>
        /// <param name="locale">The culture info to use to parse the token.</param>
        /// <param name="strErrorField">The field being read.  This is used in errors that get thrown.</param>
        /// <exception cref="Exception">The token is not a valid number.</exception>
        /// <returns>The token from the file as a double.  Returns NaN for EOF.</returns>
        public static double GetNumber(this TokenFileReader reader, CultureInfo locale, string strErrorField)
        {
            string strnext = reader.GetNextToken();

            if (strnext == null)
            {
                // End of file gives NaN, which callers must test with double.IsNaN because NaN
                // never equals itself.
                return double.NaN; //EOF
            }
            else if (strnext.IsNumber(locale, false) == false)
            {
                throw new Exception(
                    string.Format(
                        "The {3} ({0}) on line {1}, position {2} is not valid.",
                        strnext,
                        reader.Line,
                        reader.Token,
                        strErrorField)
                    );
            }
            else
            {
                // Parsed with the same culture used for validation, so decimal and group
                // separators are read the same way in both steps.
                return Convert.ToDouble(strnext, locale);
            }
        }
    }
}
