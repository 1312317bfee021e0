using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// An array of respondents that is backed by a file for generation of out-of-core algorithms.
    /// </summary>
    /// <typeparam name="T">The respondent type that implements IMemoryMappedFileSerialization.</typeparam>
    public class RespondentList<T> : IDisposable where T : Application.IMemoryMappedFileSerialization, new()
    {
        /// <summary>
        /// The size to cache in memory in bytes
        /// </summary>
        public const int CacheSize = 128 * 1024 * 1024;

        private MemoryMappedFile _mmf = null;
        private string _fileName = string.Empty;
        private List<long> _offsets = new List<long>();
        private List<int> _lengths = new List<int>();
        private Application.Cache<int, T> _cache = new Application.Cache<int, T>(RespondentList<T>.CacheSize);

        /// <summary>
        /// Constructs an instance
        /// </summary>
        public RespondentList()
        {
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~RespondentList()
        {
            Dispose();
        }

        /// <summary>
        /// Gets the count of respondents within the list.
        /// </summary>
        public int Count { get { return _offsets.Count; } }

        /// <summary>
        /// Gets a respondent at a given index
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public T this[int idx]
        {
            get
            {
                if (idx < 0 || idx > Count - 1)
                {
                    throw new IndexOutOfRangeException();
                }

                var resp = _cache[idx];
                if(resp == null)
                {
                    using (var accessor = _mmf.CreateViewAccessor(_offsets[idx], _lengths[idx], MemoryMappedFileAccess.Read))
                    {
                        resp = new T();
                        resp.Deserialize(accessor, true);
                        _cache.Add(idx, resp);
                    }
                }

                return resp;
            }
        }

        /// <summary>
        /// Provides a respondent writer that can write a respondent list to local disk to be accessed within read-only mode.
        /// </summary>
        public class RespondentListWriter : IDisposable
        {
            internal RespondentList<T> _list = null;
            internal BinaryWriter _writer = null;
            internal WritingFinishedHandler _finished = null;

            /// <summary>
            /// Adds a respondent to the list.
            /// </summary>
            /// <param name="resp">The respondent</param>
            public void Add(T resp)
            {
                int iLength = resp.GetSerializedSize(true);
                long iOffset = 0;
                if (_list.Count > 0)
                {
                    iOffset = _list._offsets.Last() + _list._lengths.Last();
                }

                resp.Serialize(_writer, true);
                _list._offsets.Add(iOffset);
                _list._lengths.Add(iLength);
            }

            /// <summary>
            /// Adds a collection of respondents to the list.
            /// </summary>
            /// <param name="resps">Collection of respondents</param>
            public void AddRange(params T[] resps)
            {
                foreach(T resp in resps)
                {
                    Add(resp);
                }
            }

            /// <summary>
            /// Adds a collection of respondents to the list.
            /// </summary>
            /// <param name="resps">Collection of respondents</param>
            public void AddRange(IEnumerable<T> resps)
            {
                foreach (T resp in resps)
                {
                    Add(resp);
                }
            }

            /// <summary>
            /// Closes the writer.
            /// </summary>
            public void Close()
            {
                if(_writer != null)
                {
                    _writer.Close();
                    _writer = null;
                }

                if(_finished != null)
                {
                    _finished();
                }
            }

            /// <summary>
            /// Disposes of the writer.
            /// </summary>
            public void Dispose()
            {
                Close();
            }
        }

        internal delegate void WritingFinishedHandler();

        /// <summary>
        /// Creates a respondent data writer to write a respondent list to disk to be accessed in read-only mode.
        /// </summary>
        /// <returns></returns>
        public RespondentListWriter GetWriter()
        {
            if(File.Exists(_fileName))
            {
                Dispose();
                _offsets.Clear();
                _lengths.Clear();
                _cache = new Application.Cache<int, T>(RespondentList<T>.CacheSize);
            }

            _fileName = System.IO.Path.GetTempFileName();
            RespondentListWriter writer = new RespondentListWriter() { _list = this, _writer = new BinaryWriter(File.Create(_fileName)), _finished = () => { if (_mmf == null) { if (File.Exists(_fileName) == false) { throw new Exception("The respondent list has not been created."); } _mmf = MemoryMappedFile.CreateFromFile(_fileName, FileMode.Open, UniqueIdentifier.Generate(), new FileInfo(_fileName).Length, MemoryMappedFileAccess.Read); } } };

            return writer;
        }

        /// <summary>
        /// Releases all resources
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_mmf != null)
                {
                    _mmf.Dispose();
                    _mmf = null;
                }

                if (File.Exists(_fileName))
                {
                    File.Delete(_fileName);
                }

                if (_cache != null)
                {
                    _cache.Dispose();
                    _cache = null;
                }
            }
            catch
            {
            }
        }
    }
}
