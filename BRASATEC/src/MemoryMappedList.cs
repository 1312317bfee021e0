/*
 * Stores a growing list of objects in an unnamed memory-mapped file by binary-serializing each
 * item and writing it right after the previous one. A parallel in-memory list of offset/length
 * records is the only index into the mapping, so reads go through it to map exactly one item's
 * bytes and deserialize them. Items can only be appended, never changed or removed.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;

namespace BRASATEC
{
    public class MemoryMappedList<T> : IDisposable
    {
        private struct IndexRecord
        {
            public long Offset { get; set; }
            public int Length { get; set; }
        }

        private MemoryMappedFile _mmf;
        private List<IndexRecord> _indices = new List<IndexRecord>();
        private readonly BinaryFormatter _formatter = new BinaryFormatter();

        public MemoryMappedList()
        {
            // The mapping is created once at a fixed capacity just under 1 GB; all items together
            // must fit inside it, since it never grows.
            _mmf = MemoryMappedFile.CreateNew(UniqueIdentifier.Generate(),
                1024 * 1024 * 1024 - 1, MemoryMappedFileAccess.ReadWrite);
        }
		
		~MemoryMappedList()
		{
			Dispose();
		}

        // indexers

        public int Count
        {
            get { return _indices.Count; }
        }

        public T this[int idx]
        {
            get
            {
                if (idx < 0 || idx > _indices.Count - 1)
                    throw new IndexOutOfRangeException();
                // Each read maps only this item's byte range and deserializes a new instance, so
                // changes to the returned object are not stored back.
                using (var stream = _mmf.CreateViewStream(_indices[idx].Offset, _indices[idx].Length))
                    return (T)_formatter.Deserialize(stream);
            }
        }

        // mutators

        public void Add(T t)
        {
            using (var ms = new MemoryStream())
            {
                _formatter.Serialize(ms, t);
                // The length recorded for the item is the length of the array GetBuffer returns,
                // and the indexer later maps exactly that many bytes.
                var buf = ms.GetBuffer();

                long offset = 0;
                if (_indices.Count > 0)
                {
                    // Items are packed end to end: if the first takes 200 bytes at offset 0, the
                    // second starts at offset 200.
                    offset = _indices.Last().Offset + _indices.Last().Length;
                }

                using (var stream = _mmf.CreateViewStream(offset, buf.Length))
                {
                    stream.Write(buf, 0, buf.Length);
                }

                // The record is added only after the write succeeds, so a failed write leaves
                // Count and the index unchanged.
                _indices.Add(new IndexRecord()
                {
                    Offset = offset,
                    Length = buf.Length
                });
            }
        }

        public void AddRange(params T[] array)
        {
            foreach (var item in array)
                Add(item);
        }

        public void AddRange(IEnumerable<T> array)
        {
            foreach (var item in array)
                Add(item);
        }

        /// <summary>
        /// Lazy: each step deserializes one item, and Count is read again on every pass of the
        /// loop.
        /// </summary>
        public IEnumerable<T> ToEnumerable()
        {
            for (int i = 0; i < this.Count; i++)
                yield return this[i];
        }

        public void Dispose()
        {
            if (_mmf != null)
            {
                _mmf.Dispose();
                _mmf = null;
            }
        }
    }
}
