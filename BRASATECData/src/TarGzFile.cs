using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.IO.Compression;

namespace BRASATEC.Data
{
    public class TarGzFile
    {
		#region Nested types

		/// <summary>
		/// Header structure for files containing information about said file
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 512)]
		internal struct FileHeader
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
			public byte[] _name;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] _mode;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] _uid;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] _gid;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
			public byte[] _size;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
			public byte[] _mtime;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] _chksum;
			public byte _typeflag;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
			public byte[] _linkname;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public byte[] _magic;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public byte[] _version;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] _uname;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] _gname;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] _devmajor;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] _devminor;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 155)]
			public byte[] _prefix;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
			public byte[] _pad;

			/// <summary>
			/// Accessor for the name from the <see cref="TarGzFile.FileHeader._name"/> and <see cref="TarGzFile.FileHeader._prefix"/> byte arrays
			/// </summary>
			/// <value>Tar file name</value>
			public string Name
			{
				get
				{
					// "ustar " as written here, or POSIX "ustar\0", whose prefix is joined to the name by a slash
					if (_magic[0] != 0 && TrimNull(Encoding.ASCII.GetString(_magic)) == "ustar")
					{
						string prefix = TrimNull(Encoding.ASCII.GetString(_prefix));
						return prefix + (prefix.Length > 0 && _magic[5] == 0 ? "/" : "") + TrimNull(Encoding.ASCII.GetString(_name));
					}

					return TrimNull(Encoding.ASCII.GetString(_name));
				}
				set
				{
					byte[] lName = Encoding.ASCII.GetBytes(value);
					if (lName.Length <= 100)
					{
						Array.Copy(lName, 0, _name, 0, lName.Length);
					}
					else
					{
						Array.Copy(lName, lName.Length - 100, _name, 0, 100);
						Array.Copy(lName, 0, _prefix, 0, lName.Length - 100);
					}
				}
			}

			/// <summary>
			/// Accessor for the file size from the <see cref="TarGzFile.FileHeader._size"/> byte array
			/// </summary>
			/// <value>File size</value>
			public long Size
			{
				get
				{
					return Convert.ToInt64(
						TrimNull(Encoding.ASCII.GetString(_size)),
						8
						);
				}
				set
				{
					if (value >= 8589934592 /* 8GB */) throw new Exception("The maximum size for files in the archive is 8GB.");

					string outString = String.Format("{0} ", Convert.ToString(value, 8)).PadLeft(12);
					Encoding.ASCII.GetBytes(outString).CopyTo(_size, 0);
				}
			}

			/// <summary>
			/// Accessor for the last modified date/time from the <see cref="TarGzFile.FileHeader._mtime"/> byte array
			/// </summary>
			/// <value>Last modified date + time</value>
			public DateTime ModifiedTime
			{
				get
				{
					return DateTime.SpecifyKind(TimeTToDateTime(Convert.ToInt32(
															TrimNull(
																Encoding.ASCII.GetString(_mtime)), 8)), DateTimeKind.Utc);
				}
				set
				{
					int epoch = DateTimeToTimeT(value);

					string outString = ("     " + Convert.ToString(epoch, 8)) + ' ';
					byte[] modTimeArray = Encoding.ASCII.GetBytes(outString.Substring(outString.Length - 12));

					Array.Copy(modTimeArray, 0, _mtime, 0, modTimeArray.Length);
				}
			}


			/// <summary>
			/// Static helper function to create a header block that is guaranteed to be initialized correctly to produce 
			/// a properly initialized tar gz header block that can be written to the tar gz file.
			/// </summary>
			/// <returns>Properly initialized tar header block</returns>
			public static FileHeader CreateHeaderBlock()
			{
				var lHeader = new FileHeader()
				{
					_name = new byte[100],
					_mode = new byte[8],
					_uid = new byte[8],
					_gid = new byte[8],
					_size = new byte[12],
					_mtime = new byte[12],
					_chksum = new byte[8],
					_linkname = new byte[100],
					_magic = new byte[6],
					_version = new byte[2],
					_uname = new byte[32],
					_gname = new byte[32],
					_devmajor = new byte[8],
					_devminor = new byte[8],
					_prefix = new byte[155],
					_pad = new byte[12]
				};

				Array.Copy(Encoding.ASCII.GetBytes("ustar "), 0, lHeader._magic, 0, 6);
				lHeader._version[0] = 0x30;   //'0'
				lHeader._version[1] = 0x30;   //'0'
				return lHeader;
			}

			/// <summary>
			/// Static helper function to create a FileHeader object and populate it from the passed byte array.
			/// </summary>
			/// <param name="abytData">File header bytes</param>
			/// <returns>New FileHeader object initialized based on the passed byte array</returns>
			public static FileHeader ToFileHeader(byte[] abytData)
			{
				int lSize = Marshal.SizeOf(typeof(FileHeader));
				if (lSize > abytData.Length) return CreateHeaderBlock();

				IntPtr lPtr = Marshal.AllocHGlobal(lSize);
				Marshal.Copy(abytData, 0, lPtr, lSize);
				var lRet = (FileHeader) Marshal.PtrToStructure(lPtr, typeof(FileHeader));
				Marshal.FreeHGlobal(lPtr);
				return lRet;
			}

			/// <summary>
			/// Convenience function to return the FileHeader as a byte array.
			/// </summary>
			/// <param name="header">Header object</param>
			/// <returns>Byte array copy of the FileHeader object</returns>
			public static byte[] FromFileHeader(FileHeader header)
			{
				int lSize = Marshal.SizeOf(typeof(FileHeader));
				var lRet = new byte[lSize];
				IntPtr lPtr = Marshal.AllocHGlobal(lSize);
				Marshal.StructureToPtr(header, lPtr, false);
				Marshal.Copy(lPtr, lRet, 0, lSize);
				Marshal.FreeHGlobal(lPtr);
				return lRet;
			}

			/// <summary>
			/// Verifies the checksum of a given FileHeader structure
			/// </summary>
			/// <returns>True if checksum verfication is successful otherwise false</returns>
			public bool VerifyChecksum()
			{
				int lUnsignedChecksumResult = Convert.ToInt32(Encoding.ASCII.GetString(_chksum, 0, 6).Trim(), 8);

				return lUnsignedChecksumResult == ComputeChecksum();
			}

			/// <summary>
			/// Computes the checksum of a given FileHeader structure
			/// </summary>
			/// <returns>The computed checksum value</returns>
			public int ComputeChecksum()
			{
				byte[] lBlanks = Encoding.ASCII.GetBytes(new string(' ', 8));

				//Set the checksum field to blanks
				Array.Copy(lBlanks, 0, _chksum, 0, lBlanks.Length);

				//serialize the header
				int lHeaderSize = 512;
				IntPtr lPtr = Marshal.AllocHGlobal(lHeaderSize);
				Marshal.StructureToPtr(this, lPtr, false);
				var lHeaderBytes = new byte[lHeaderSize];
				Marshal.Copy(lPtr, lHeaderBytes, 0, lHeaderSize);
				Marshal.FreeHGlobal(lPtr);

				//compute the checksum
				int sum = 0;

				Array.ForEach(lHeaderBytes, (x) => { sum += x; });

				//Set the resulting checksum into the header
				var lCheckSum = "000000" + Convert.ToString(sum, 8);
				lBlanks = Encoding.ASCII.GetBytes(lCheckSum.Substring(lCheckSum.Length - 6));
				Array.Copy(lBlanks, 0, _chksum, 0, lBlanks.Length);
				_chksum[6] = 0x0;
				_chksum[7] = 0x20; // ' '
				
				//return checksum
				return sum;
			}

			internal enum FileType : byte
			{
				File_Old = 0x00,
				File = 0x30,
				HardLink = 0x31,
				SymLink = 0x32,
				CharSpecial = 0x33,
				BlockSpecial = 0x34,
				Directory = 0x35,
				Fifo = 0x36,
				File_Contiguous = 0x37,
				GnuLongLink = 0x4B,
				GnuLongName = 0x4C,
				GnuSparseFile = 0x53,
				GnuVolumeHeader = 0x56,
			}

			private static readonly DateTime _unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

			/// <summary>
			/// Convert a DateTime object into a Tar-compatible timestamp
			/// </summary>
			/// <param name="dt">Timestamp to compute</param>
			/// <returns>Tar-compatible timestamp</returns>
			public static int DateTimeToTimeT(DateTime dt)
			{
				return (int)(dt - _unixEpoch).TotalSeconds;
			}

			/// <summary>
			/// Convert a Tar-compatible timestamp into a DateTime structure
			/// </summary>
			/// <param name="seconds">Timestamp to compute</param>
			/// <returns>Representative DateTime object</returns>
			public static DateTime TimeTToDateTime(int seconds)
			{
				return _unixEpoch.AddSeconds(seconds);
			}

			/// <summary>
			/// Convenience function that removes nulls and whitespace from both ends of file header fields
			/// </summary>
			/// <param name="str">File header string</param>
			/// <returns>String sans nulls</returns>
			public static string TrimNull(string str)
			{
				return str.Trim(' ', '\0');
			}
		}

        #endregion

        private const int BufferSize = 1048576; // 1 megabyte

        private TarGzFile() 
        { }

        /// <summary>
        /// Creates a tar archive containing the specified files and/or folders
        /// </summary>
        /// <param name="strArchive">The archive file to create</param>
        /// <param name="strSourceFolder">The source files to pack</param>
        /// <param name="bIncludeSubFolders">Specifies whether to include sub folders</param>
        public static void CreateArchive(string strArchive, string strSourceFolder, bool bIncludeSubFolders)
        {
            if (string.IsNullOrEmpty(strArchive))
            {
                throw new InvalidOperationException("You must specify an output file.");
            }
            if (Directory.Exists(strArchive))
            {
                throw new InvalidOperationException("The output file you specified is a directory.");
            }
            if (!strSourceFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                strSourceFolder += Path.DirectorySeparatorChar.ToString();
            }

            int lFilesPacked = 0;
            try
            {
                using (var gzStream = new GZipStream(File.Open(strArchive, FileMode.Create, FileAccess.ReadWrite, FileShare.None), CompressionMode.Compress))
                {
                    foreach (string strItem in Directory.GetFileSystemEntries(strSourceFolder))
                    {
                        if (Directory.Exists(strItem) & bIncludeSubFolders)
                        {
                            AddDirectory(strItem, strSourceFolder, gzStream);
                        }
                        else if (Directory.Exists(strItem))
                        {
                            continue; // sub folders are left out
                        }
                        else if (File.Exists(strItem))
                        {
                            AddFile(strItem, strSourceFolder, gzStream);
                        }
                        else
                        {
                            throw new InvalidOperationException(string.Format("The file you specified ({0}) was not found.", strItem));
                        }
                        lFilesPacked++;
                    }

                    if (lFilesPacked < 1)
                    {
                        throw new InvalidOperationException("Specify one or more input files to place into the archive.");
                    }

                    // The tar format requires that the end of the archive consist of two 512-byte blocks filled with zeros.
                    var lZeroBlock = new byte[512];
                    gzStream.Write(lZeroBlock, 0, lZeroBlock.Length);
                    gzStream.Write(lZeroBlock, 0, lZeroBlock.Length);
                }
            }
            catch (Exception)
            {
                try
                {
                    File.Delete(strArchive);
                }
                catch
                {
                }
                throw;
            }
        }

        private static void AddDirectory(string strFolder, string strSourceFolder, Stream streamOut)
        {
            if (!strFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                strFolder += Path.DirectorySeparatorChar.ToString();
            }

            var lHeader = FileHeader.CreateHeaderBlock();
            lHeader.Name = strFolder.Replace(strSourceFolder, "").TrimEnd(Path.DirectorySeparatorChar);
            lHeader._typeflag = (byte)FileHeader.FileType.Directory;
            lHeader.Size = 0;
            lHeader.ModifiedTime = File.GetLastWriteTimeUtc(strFolder);
            lHeader.ComputeChecksum();

            var lBlock = FileHeader.FromFileHeader(lHeader);
            streamOut.Write(lBlock, 0, lBlock.Length);

            // Iterate all files in folder
            foreach (var strFile in Directory.GetFiles(strFolder))
            {
                AddFile(strFile, strSourceFolder, streamOut);
            }

            // Iterate all subfolders in folder
            foreach (var strSubFolder in Directory.GetDirectories(strFolder))
            {
                AddDirectory(strSubFolder, strSourceFolder, streamOut);
            }
        }

        private static void AddFile(string strFileName, string strSourceFolder, Stream streamOut)
        {
            FileHeader lHeader = FileHeader.CreateHeaderBlock();
            lHeader.Name = strFileName.Replace(strSourceFolder, "");
            lHeader._typeflag = (byte)FileHeader.FileType.File;
            var lInfo = new FileInfo(strFileName);
            lHeader.Size = lInfo.Length;
            lHeader.ModifiedTime = lInfo.LastWriteTimeUtc;
            lHeader.ComputeChecksum();

            byte[] bHeader = FileHeader.FromFileHeader(lHeader);
            streamOut.Write(bHeader, 0, bHeader.Length);

            using (FileStream lFileStream = File.Open(strFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Array.Clear(bHeader, 0, bHeader.Length);

                while (lFileStream.Read(bHeader, 0, bHeader.Length) > 0)
                {
                    streamOut.Write(bHeader, 0, bHeader.Length);
                    Array.Clear(bHeader, 0, bHeader.Length);
                }
            }
        }

        /// <summary>
        /// Get a list of files currently in the archive.
        /// </summary>
        /// <param name="strArchive">Tar file to scan</param>
        /// <returns>List of file paths inside the tar file</returns>
        public static IEnumerable<string> GetFileList(string strArchive)
        {
            if (!File.Exists(strArchive))
            {
                throw new InvalidOperationException("The specified file does not exist.");
            }

            var lList = new List<string>();

            var lBuffer = new byte[512];

            using (var gzStream = new GZipStream(File.Open(strArchive, FileMode.Open, FileAccess.Read), CompressionMode.Decompress))
            {
                while (ReadFully(gzStream, lBuffer, lBuffer.Length) > 0)
                {
                    var lHeader = FileHeader.ToFileHeader(lBuffer);
                    if (String.IsNullOrEmpty(lHeader.Name)) break;

                    if (!lHeader.VerifyChecksum()) throw new Exception("header checksum is invalid.");

                    if (lHeader._typeflag == (byte)FileHeader.FileType.File)
                    {
                        lList.Add(lHeader.Name);
                    }

                    long lFullBlockCount = lHeader.Size > 0 ? (lHeader.Size - 1L) / 512L + 1L : 0L;
                    for (long i = 0; i < lFullBlockCount; i++)
                    {
                        ReadFully(gzStream, lBuffer, lBuffer.Length);
                    }
                }
            }

            return lList;
        }

        /// <summary>
        /// Extract the contents of the tar file
        /// </summary>
        /// <param name="strArchive">Tar file to extract</param>
        /// <param name="strDestinationFolder">Folder to put extracted contents in</param>
        public static void ExtractToFolder(string strArchive, string strDestinationFolder)
        {
            if (!File.Exists(strArchive))
            {
                throw new InvalidOperationException("The specified file does not exist.");
            }

            var lHeaderBuffer = new byte[512];
            var lDataBuffer = new byte[BufferSize];
            var folderModTimes = new Dictionary<string, DateTime>();

            using (var gzStream = new GZipStream(File.Open(strArchive, FileMode.Open, FileAccess.Read), CompressionMode.Decompress))
            {
                while (ReadFully(gzStream, lHeaderBuffer, lHeaderBuffer.Length) > 0)
                {
                    var lHeader = FileHeader.ToFileHeader(lHeaderBuffer);
                    if (String.IsNullOrEmpty(lHeader.Name)) break;

                    if (!lHeader.VerifyChecksum()) throw new Exception("header checksum is invalid.");
                    
                    var fileName = Path.Combine(strDestinationFolder, lHeader.Name);
                    if (!IsInsideFolder(strDestinationFolder, fileName))
                    {
                        throw new InvalidOperationException(String.Format("The entry ({0}) lies outside the destination folder.", lHeader.Name));
                    }
                    switch ((FileHeader.FileType)lHeader._typeflag)
                    {
                        case FileHeader.FileType.Directory:
                            if (!Directory.Exists(fileName))
                            {
                                Directory.CreateDirectory(fileName);
                            }
                            folderModTimes.Add(fileName, lHeader.ModifiedTime);
                            break;

                        case FileHeader.FileType.File_Old:
                        case FileHeader.FileType.File:
                        case FileHeader.FileType.File_Contiguous:
                            if (!Directory.Exists(Path.GetDirectoryName(fileName)))
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                            }
                            using (var fileStream = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite))
                            {
                                long lRemainingBytes = lHeader.Size;
                                while (lRemainingBytes > BufferSize)
                                {
                                    ReadFully(gzStream, lDataBuffer, BufferSize);
                                    fileStream.Write(lDataBuffer, 0, BufferSize);
                                    lRemainingBytes -= BufferSize;
                                }
                                if (lRemainingBytes > 0)
                                {
                                    ReadFully(gzStream, lDataBuffer, CeilingMultiple((int)lRemainingBytes));
                                    fileStream.Write(lDataBuffer, 0, (int)lRemainingBytes);
                                }
                                fileStream.Close();
                            }
                            break;

                        case FileHeader.FileType.CharSpecial:
                        case FileHeader.FileType.BlockSpecial:
                        case FileHeader.FileType.GnuVolumeHeader:
                            // These files are unsupported.
                            break;

                        default:
                            throw new Exception(String.Format("unsupported entry type ({0})", lHeader._typeflag));
                    }
                }
            }

            // Fix folder times after adding files to directory has updated folder timestamp
            if (folderModTimes.Count > 0)
            {
                foreach (var sFolder in folderModTimes.Keys)
                {
                    Directory.SetLastWriteTimeUtc(sFolder, folderModTimes[sFolder]);
                }
            }
        }

        /// <summary>
        /// Get the contents of a specific file inside the tar file
        /// </summary>
        /// <param name="strArchive">Tar file to scan</param>
        /// <param name="strFile">File path inside tar to extract</param>
        /// <returns>String containing text data</returns>
        public static string ExtractSingleFileContents(string strArchive, string strFile)
        {
            if (!File.Exists(strArchive))
            {
                throw new InvalidOperationException("The specified file does not exist.");
            }

            var lHeaderBuffer = new byte[512];
            var lDataBuffer = new byte[BufferSize];

            using (var gzStream = new GZipStream(File.Open(strArchive, FileMode.Open, FileAccess.Read), CompressionMode.Decompress))
            {
                while (ReadFully(gzStream, lHeaderBuffer, lHeaderBuffer.Length) > 0)
                {
                    var lHeader = FileHeader.ToFileHeader(lHeaderBuffer);
                    if (String.IsNullOrEmpty(lHeader.Name)) break;

                    if (!lHeader.VerifyChecksum()) throw new Exception("header checksum is invalid.");

                    switch ((FileHeader.FileType)lHeader._typeflag)
                    {
                        case FileHeader.FileType.File_Old:
                        case FileHeader.FileType.File:
                        case FileHeader.FileType.File_Contiguous:
                            if (String.Compare(lHeader.Name, strFile, true) == 0)
                            {
                                var tempFile = Path.GetTempFileName();
                                using (var fileStream = File.Open(tempFile, FileMode.Create, FileAccess.ReadWrite))
                                {
                                    long lRemainingBytes = lHeader.Size;
                                    while (lRemainingBytes > BufferSize)
                                    {
                                        ReadFully(gzStream, lDataBuffer, BufferSize);
                                        fileStream.Write(lDataBuffer, 0, BufferSize);
                                        lRemainingBytes -= BufferSize;
                                    }
                                    if (lRemainingBytes > 0)
                                    {
                                        ReadFully(gzStream, lDataBuffer, CeilingMultiple((int)lRemainingBytes));
                                        fileStream.Write(lDataBuffer, 0, (int)lRemainingBytes);
                                    }
                                    fileStream.Close();
                                }
                                var strActualOutput = File.ReadAllText(tempFile);
                                try
                                {
                                    File.Delete(tempFile);
                                }
                                catch
                                {
                                }
                                return strActualOutput;
                            }
                            else
                            {
                                long lFullBlockCount = lHeader.Size;
                                while (lFullBlockCount > BufferSize)
                                {
                                    ReadFully(gzStream, lDataBuffer, BufferSize);
                                    lFullBlockCount -= BufferSize;
                                }
                                if (lFullBlockCount > 0)
                                {
                                    ReadFully(gzStream, lDataBuffer, CeilingMultiple((int)lFullBlockCount));
                                }
                            }
                            break;

                        case FileHeader.FileType.CharSpecial:
                        case FileHeader.FileType.BlockSpecial:
                        case FileHeader.FileType.GnuVolumeHeader:
                        case FileHeader.FileType.Directory:
                            // These are usually metadata or pragma entries to other files
                            // Skip them
                            break;

                        default:
                            throw new Exception(String.Format("unsupported entry type ({0})", lHeader._typeflag));
                    }
                }
            }

            throw new FileNotFoundException();
        }

        private static bool IsInsideFolder(string strFolder, string strPath)
        {
            var lSeparator = Path.DirectorySeparatorChar.ToString();
            var lBase = Path.GetFullPath(string.IsNullOrEmpty(strFolder) ? "." : strFolder);
            if (!lBase.EndsWith(lSeparator))
            {
                lBase += lSeparator;
            }
            var lFull = Path.GetFullPath(strPath);
            return lFull.StartsWith(lBase, StringComparison.OrdinalIgnoreCase)
                || string.Equals(lFull + lSeparator, lBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads count bytes, or up to the end of the stream: a decompressing stream may return
        /// fewer bytes than asked from one Read, and the archive's blocks must stay aligned.
        /// </summary>
        private static int ReadFully(Stream stream, byte[] buffer, int count)
        {
            int total = 0, read;
            while (total < count && (read = stream.Read(buffer, total, count - total)) > 0)
            {
                total += read;
            }
            return total;
        }

        private static int CeilingMultiple(int num, int multiple = 512)
        {
            int result = num / multiple + 1;
            if (num > 0 && (num % multiple) == 0) result--;
            return result * multiple;
        }
    }
}
