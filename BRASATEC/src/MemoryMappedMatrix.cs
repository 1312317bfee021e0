using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC
{
    /// <summary>
    /// A memory-mapped matrix of value type 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class MemoryMappedMatrix<T> : IDisposable where T : struct
    {
        #region Variables & Properties

        int valuesize;

        private const long PageSize = 1024 * 1024 * 32;     // 32 MB, this should be a few times large than typical rows/columns

        /// <summary>
        /// The number of rows in this matrix
        /// </summary>
        public int RowCount { get; private set; }

        /// <summary>
        /// The number of columns in this matrix
        /// </summary>
        public int ColumnCount { get; private set; }

        private int currentpage = -1;

        /// <summary>
        /// A Memory-Mapped file backed by the OS paging file.
        /// </summary>
        MemoryMappedFile mmf;

        /// <summary>
        /// The accessor we're currently using
        /// </summary>
        MemoryMappedViewAccessor accessor;

        long maxsize;

        #endregion

        #region Constructors

        /// <summary>
        /// Do not use constructor.  Use Static 'Create' method.
        /// </summary>
        private MemoryMappedMatrix()
        {
        }

        public static MemoryMappedMatrix<T> Create(int rows, int columns)
        {
            var mmap = new MemoryMappedMatrix<T>()
            {
                valuesize = Marshal.SizeOf(typeof(T)),
                RowCount = rows,
                ColumnCount = columns,
            };
            mmap.maxsize = (long)rows * columns * mmap.valuesize;
            try
            {
                mmap.mmf = MemoryMappedFile.CreateNew(UniqueIdentifier.Generate(), mmap.maxsize, MemoryMappedFileAccess.ReadWrite);
            }
            catch
            {
                throw new Exception("The matrix could not be created because the system could not allocate enough memory.");
            }

            return mmap;
        }

        #endregion

        ~MemoryMappedMatrix()
        {
            Dispose();
        }

        #region Public Indexers

        public T this[int r, int c]
        {
            get
            {
                var page = ComputePage(r, c);

                if (currentpage != page)
                {
                    if (accessor != null) accessor.Dispose();

                    long pagesize = 0;
                    if ((page + 1) * PageSize < this.maxsize)          // if the page size would extend past max total size, allocate least memory that will fit
                        pagesize = PageSize;
                    accessor = mmf.CreateViewAccessor(page * PageSize, pagesize, MemoryMappedFileAccess.ReadWrite);
                    currentpage = page;
                }

                var index = ComputeIndex(r, c) - page * PageSize;
                accessor.Read(index, out T val);
                return val;
            }
            set
            {
                var page = ComputePage(r, c);
                if (currentpage != page)
                {
                    if (accessor != null) accessor.Dispose();

                    long pagesize = 0;
                    if ((page + 1) * PageSize < this.maxsize)         // if the page size would extend past max total size, allocate least memory that will fit
                        pagesize = PageSize;
                    accessor = mmf.CreateViewAccessor(page * PageSize, pagesize, MemoryMappedFileAccess.ReadWrite);
                    currentpage = page;
                }

                var index = ComputeIndex(r, c) - page * PageSize;
                accessor.Write(index, ref value);
            }
        }

        public T[] GetRow(int r)
        {
            var page = this.ComputePage(r, 0);
            if (this.currentpage != page)
            {
                if (this.accessor != null)
                    this.accessor.Dispose();

                long pagesize = 0;
                if ((page + 1) * PageSize < this.maxsize)         // if the page size would extend past max total size, allocate least memory that will fit
                    pagesize = PageSize;
                this.accessor = this.mmf.CreateViewAccessor(page * PageSize, pagesize, MemoryMappedFileAccess.ReadWrite);
                this.currentpage = page;
            }

            var index = ComputeIndex(r, 0) - page * PageSize;
            var result = new T[this.ColumnCount];
            if (index + (long)this.ColumnCount * this.valuesize > this.accessor.Capacity)
            {
                // the row spans a page boundary, so read it value by value
                for (int c = 0; c < this.ColumnCount; c++)
                    result[c] = this[r, c];
                return result;
            }
            this.accessor.ReadArray(index, result, 0, this.ColumnCount);
            return result;
        }

        public T[] GetColumn(int c)
        {
            var list = new List<T>();
            for (int i = 0; i < RowCount; i++)
            {
                list.Add(this[i, c]);
            }
            return list.ToArray();
        }

        #endregion

        #region Private Methods

        private long ComputeIndex(int r, int c)
        {
            var result = ((long)r * ColumnCount + c) * valuesize;
            return result;
        }

        private int ComputePage(int r, int c)
        {
            var page = Convert.ToInt32(ComputeIndex(r, c) / PageSize);
            return page;
        }

        #endregion

        #region IDispose Members

        public void Dispose()
        {
            if (mmf != null)
            {
                mmf.Dispose();
                mmf = null;
            }
        }

        #endregion
    }
}
