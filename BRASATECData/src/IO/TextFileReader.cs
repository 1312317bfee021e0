/*
 * Reads text straight from a FileStream one byte at a time, decoding each character itself instead
 * of using a buffered reader. From those characters it builds whitespace-separated tokens, quoted
 * strings and lines. The encoding is either given or sniffed from the file's byte order mark by
 * GetEncoding. ReadChar is the only place where bytes become characters: ReadToken,
 * ReadQuotedString, ReadLine and the typed Read methods all call it, while Peek and PeekToken look
 * ahead by reading and seeking back on the same stream. Because the position is tracked in bytes,
 * a seek to offset 0 makes the next ReadChar check the preamble again.
 */
using System;
using System.IO;
using System.Text;

namespace BRASATEC.Data.IO
{
    /// <summary>
    /// This file provides access to the TextFileReaderClass, which is a
    /// super-efficient class for reading text strings.
    ///
    /// Created: May 23, 2012
    /// </summary>
    [Obsolete("This class is deprecated in favor of TokenFileReader")]
    public class TextFileReader : IDisposable
    {
        #region Read-Only Properties

        /// <summary>
        /// Gets the filename for the current file open for reading.
        /// </summary>
        public string FileName => _fs.Name;

        /// <summary>
        /// Gets the current position in the file (the number of bytes read from the beginning).
        /// </summary>
        public ulong Position => Convert.ToUInt64(_fs.Position);
        #endregion

        #region Member Variables
        /// <summary>
        /// Used by ReadChar both to check the preamble at offset 0 and to decode. GetEncoding may
        /// return null when the file cannot be opened.
        /// </summary>
        private Encoding _encoding;
        private FileStream _fs;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Creates an instance of the class and opens a file for reading.
        /// </summary>
        public TextFileReader(string strFile)
        {
            // The file is opened twice: once briefly to sniff the encoding, then here for reading.
            _encoding = GetEncoding(strFile);
            _fs = new FileStream(strFile, FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Creates an instance of the class and opens a file for reading.
        /// </summary>
        public TextFileReader(string strFile, Encoding encoding)
        {
            _encoding = encoding;
            _fs = new FileStream(strFile, FileMode.Open, FileAccess.Read);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Reads an integer from the text file.
        /// </summary>
        public int ReadInt32() => Convert.ToInt32(ReadToken());

        /// <summary>
        /// Reads an unsigned integer from the text file.
        /// </summary>
        public uint ReadUInt32() => Convert.ToUInt32(ReadToken());

        /// <summary>
        /// Reads a double from the text file.
        /// </summary>
        public double ReadDouble() => Convert.ToDouble(ReadToken());

        /// <summary>
        /// Reads a string from the text file.
        /// </summary>
        public string ReadString() => ReadToken();

        /// <summary>
        /// Reads a string from a text file.  The string is any text between the
        /// first quotation mark and the next quotation mark.
        /// </summary>
        /// <exception cref="IOException">
        /// Thrown if the string does not have a starting quotation mark.
        /// </exception>
        public string ReadQuotedString()
        {
            // Whitespace before the opening quote is skipped. The string ends at the next quote
            // with no escape handling, and the quotes themselves are not returned.
            char c = ReadChar();
            while (Peek() != -1 && Char.IsWhiteSpace(c))
            {
                c = ReadChar();
            }
            if (Peek() == -1)
            {
                throw new IOException("Read beyond end of file.");
            }
            else if (c != '\"')
            {
                throw new IOException("Unexpected string layout.");
            }
            else
            {
                string str = string.Empty;
                c = ReadChar();
                while (Peek() != -1 && (c != '\"'))
                {
                    str += c.ToString();
                    c = ReadChar();
                }
                // The end of the file was reached without the closing quote; a closing quote that
                // is the file's last byte ends the string.
                if (c != '\"')
                {
                    throw new IOException("Unexpected end of file.");
                }
                return str;
            }
        }

        /// <summary>
        /// Reads a line from the text file.  This method partially breaks the
        /// efficiency of this class, since there is no way, in general, to
        /// predict the length of a line.  This method should be avoided if possible.
        /// </summary>
        public string ReadLine()
        {
            // A null result means no token remains, so trailing whitespace or blank lines at the
            // end produce no empty lines. Otherwise reading starts from the current position, so a
            // line that begins with spaces keeps them.
            if (!PeekToken())
            {
                return null;
            }

            char c = ReadChar();
            String str = string.Empty;
            // Characters are taken up to but not including the newline. Carriage returns are
            // dropped anywhere in the line, so CRLF and LF endings give the same text, and a last
            // line without a newline ends at end of file.
            while (c != '\n')
            {
                if (c != '\r') //Window compatibility.  Carriage returns should be ignored.
                {
                    str += c.ToString();
                }
                if (Peek() == -1) //Added to cascade along corrupted-ish files.
                {
                    break;
                }
                else //Read next char...
                {
                    c = ReadChar();
                }
            }
            return str;
        }
        /// <summary>
        /// Peeks at the next character in the file.
        /// </summary>
        public int Peek()
        {
            // Looks ahead one byte, not one character, and steps back so the position is
            // unchanged. The value returned is a raw byte, which is why callers compare it only
            // with -1.
            int intRet = _fs.ReadByte();
            if (intRet > -1)
            {
                _fs.Seek(-1, SeekOrigin.Current);
                return intRet;
            }
            return -1;
        }

        /// <summary>
        /// Peeks at the next token.  Returns true if the file pointer returns
        /// to its original position. Returns false if the file pointer does not
        /// return to its original position for some reason.  Always returns when
        /// the file pointer encounters the end of the file.
        /// </summary>
        public bool PeekToken()
        {
            try
            {
                // ReadToken throws when only whitespace remains, so false here means no further
                // token. On success the saved byte position is restored, so nothing is consumed.
                long lngCurrentPos = _fs.Position;
                ReadToken(); //This could throw.  It is conviently the last thing we do before we leave this try block.
                _fs.Seek(lngCurrentPos, SeekOrigin.Begin); //The entire purpose of our read method.
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Seeks to the specific offset (#of bytes) in the file, moving
        /// until iOffset is reached, using origin as a reference.
        /// </summary>
        /// <param name="iOffset">The number of bytes to seek.</param>
        /// <param name="origin">Where to seek from: SeekOrigin.Current, SeekOrigin.Start, SeekOrigin.End.</param>
        /// <returns>The new position in the file.</returns>
        public long Seek(long iOffset, SeekOrigin origin)
        {
            // Offsets are in bytes. Seeking to 0 makes the next ReadChar consume and check the
            // preamble again.
            long newpos = _fs.Seek(iOffset, origin);
            return newpos;
        }

        /// <summary>
        /// Closes the file reader.
        /// </summary>
        public void Close()
        {
            // A second call, such as Dispose after Close, does nothing.
            _fs?.Close();
            _fs = null;
        }

        /// <summary>
        /// Reads a character from the stream, advancing the position by one character.
        /// </summary>
        /// <returns></returns>
        public char ReadChar()
        {
            int intRead = 0;
            // At offset 0 the encoding's preamble must be present, and it is consumed before the
            // first character. An encoding whose preamble is empty skips this check.
            if (_fs.Position == 0)
            {
                byte[] bPreamble = _encoding.GetPreamble();
                if (bPreamble == null)
                {
                    throw new Exception("Could not get the preamble from the encoder.");
                }
                for (intRead = 0; intRead < bPreamble.Length; intRead++)
                {
                    if (_fs.ReadByte() != bPreamble[intRead])
                    {
                        throw new Exception("The file format does not match the encoder.");
                    }
                }
            }

            // Bytes are fed to a fresh decoder one at a time until it yields a character, so a
            // character made of two or more bytes is assembled within this call.
            // FileStream.ReadByte gives -1 at end of file, and that value ends the loop; a byte of
            // 255 is data like any other.
            Decoder decoder = _encoding.GetDecoder();
            int intByte = _fs.ReadByte();
            byte[] bytevalue = new byte[] { (Byte)intByte };
            char[] charvalue = new char[1];
            while (intByte != -1 && decoder.GetChars(bytevalue, 0, 1, charvalue, 0) == 0)
            {
                bytevalue[0] = (Byte)(intByte = _fs.ReadByte());
            }
            // Ending the loop on -1 is treated as reading past the end of the stream.
            if (intByte == -1) //Reading beyond the stream.
            {
                throw new Exception("Read beyond end of stream.");
            }
            return charvalue[0];
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Skips leading whitespace, including line breaks, then gathers characters up to the next
        /// whitespace, which is consumed. For two spaces followed by 12 34, this returns 12 and
        /// leaves the stream at 3.
        /// </summary>
        private string ReadToken()
        {
            char c = ReadChar();
            while (Peek() != -1 && Char.IsWhiteSpace(c)) //Reading past whitespace.
            {
                c = ReadChar();
            }
            // Only whitespace was left before end of file, so there is no token to return.
            if (Peek() == -1 && Char.IsWhiteSpace(c)) //Throw if we reached end of file.
            {
                throw new IOException("Read beyond end of file.");
            }
            string str = string.Empty;
            while (!Char.IsWhiteSpace(c))
            {
                str += c.ToString();
                if (Peek() == -1)
                {
                    break;
                }
                c = ReadChar();
            }

            return str;
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// Gets the character encoding from a file so
        /// that it may be read from the file efficiently.
        /// </summary>
        public static Encoding GetEncoding(string strFile)
        {
            // A file with no recognised byte order mark falls back to Encoding.Default, the system
            // code page encoding. A file that cannot be opened yields null.
            Encoding encoding = Encoding.Default;
            try
            {
                using (FileStream fs = new FileStream(strFile, FileMode.Open, FileAccess.Read))
                {
                    //Look for BigEndianUnicode.
                    byte bfirst = (Byte)fs.ReadByte();
                    int intread = 0;
                    // Each branch matches the first byte against one encoding's preamble and then
                    // the remaining bytes; a partial match leaves the default in place. The first
                    // bytes of the three preambles differ, so at most one branch runs.
                    if (bfirst == Encoding.BigEndianUnicode.GetPreamble()[0])
                    {
                        intread = 1;
                        for (; intread < Encoding.BigEndianUnicode.GetPreamble().Length; intread++)
                        {
                            if (fs.ReadByte() != Encoding.BigEndianUnicode.GetPreamble()[intread])
                            {
                                break;
                            }
                        }
                        if (intread == Encoding.BigEndianUnicode.GetPreamble().Length)
                        {
                            encoding = Encoding.BigEndianUnicode;
                        }
                    }
                    else if (bfirst == Encoding.Unicode.GetPreamble()[0])
                    {
                        intread = 1;
                        for (; intread < Encoding.Unicode.GetPreamble().Length; intread++)
                        {
                            if (fs.ReadByte() != Encoding.Unicode.GetPreamble()[intread])
                            {
                                break;
                            }
                        }
                        if (intread == Encoding.Unicode.GetPreamble().Length)
                        {
                            encoding = Encoding.Unicode;
                        }
                    }
                    else if (bfirst == Encoding.UTF8.GetPreamble()[0])
                    {
                        intread = 1;
                        for (; intread < Encoding.UTF8.GetPreamble().Length; intread++)
                        {
                            if (fs.ReadByte() != Encoding.UTF8.GetPreamble()[intread])
                            {
                                break;
                            }
                        }
                        if (intread == Encoding.UTF8.GetPreamble().Length)
                        {
                            encoding = Encoding.UTF8;
                        }
                    }
                }
            }
            catch
            {
                return null;
            }
            return encoding;
        }
        #endregion
        public void Dispose()
        {
            Close();
        }
    }
}
