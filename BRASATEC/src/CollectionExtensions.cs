using System.Linq;

namespace BRASATEC
{
    /// <summary>
    /// Collection Extension methods
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Determines equality between two arrays by comparing sequences
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool Compare<T>(this System.Collections.Generic.IEnumerable<T> a, System.Collections.Generic.IEnumerable<T> b)
        {
            if (a == null && b == null)
            {
                return true;
            }
            else if (a == null || b == null)
            {
                return false;
            }
            else
            {
                return a.SequenceEqual(b);
            }
        }

        /// <summary>
        /// Determines equality between this sequence and another sequence, handling nulls
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool CompareTo<T>(this System.Collections.Generic.IEnumerable<T> a, System.Collections.Generic.IEnumerable<T> b)
        {
            if (b == null)
            {
                return false;
            }
            else
            {
                return a.SequenceEqual(b);
            }
        }

        /// <summary>
        /// Determines equality between this sequence and another sequence, handling nulls
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a">Sequence A</param>
        /// <param name="b">Sequence B</param>
        /// <param name="comparer">A comparator for the points in the respective sequnces</param>
        /// <returns></returns>
        public static bool CompareTo<T>(this System.Collections.Generic.IEnumerable<T> a, System.Collections.Generic.IEnumerable<T> b, System.Collections.Generic.IEqualityComparer<T> comparer)
        {
            if (b == null)
            {
                return false;
            }
            else
            {
                return a.SequenceEqual(b, comparer);
            }
        }

        /// <summary>
        /// Returns true if any of the elements in b is an element in a
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool ContainsAny<T>(this System.Collections.Generic.IEnumerable<T> a, params T[] b)
        {
            foreach (T bparam in b)
            {
                if (a.Contains(bparam))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if any of the elements in b is an element in a
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool ContainsAny<T>(this System.Collections.Generic.IEnumerable<T> a, System.Collections.Generic.IEnumerable<T> b)
        {
            foreach (T item in b)
            {
                if (a.Contains(item))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Allocates memory for an array of zeros.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        public static void InitializeZero<T>(this T[] a)
        {
            System.Array.Clear(a, 0, a.Length);
        }

        /// <summary>
        /// Allocates memory for an matrix of zeros.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        public static void InitializeZero<T>(this T[,] a)
        {
            System.Array.Clear(a, 0, a.Length);
        }

        /// <summary>
        /// Allocates memory for an jagged matrix of zeros.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        public static void InitializeZero<T>(this T[][] a)
        {
            for (int i = 0; i < a.RowCount(); i++)
            {
                System.Array.Clear(a[i], 0, a[i].Length);
            }
        }

        /// <summary>
        /// Initializes an array a with val at each index
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="val"></param>
        public static void Initialize<T>(this T[] a, T val)
        {
            for (int i = 0; i < a.Length; i++)
            {
                a[i] = val;
            }
        }

        /// <summary>
        /// Initializes a matrix a with val at each index
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="val"></param>
        public static void Initialize<T>(this T[,] a, T val)
        {
            for (int i = 0; i < a.RowCount(); i++)
            {
                for (int j = 0; j < a.ColumnCount(); j++)
                {
                    a[i, j] = val;
                }
            }
        }

        /// <summary>
        /// Initializes a jagged matrix a with val at each index
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="val"></param>
        public static void Initialize<T>(this T[][] a, T val)
        {
            for (int i = 0; i < a.RowCount(); i++)
            {
                for (int j = 0; j < a.ColumnCount(); j++)
                {
                    a[i][j] = val;
                }
            }
        }

        /// <summary>
        /// Initialize an identity matrix with val
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="val"></param>
        public static void InitializeIdentity<T>(this T[][] a, T val)
        {
            for (int i = 0; i < a.RowCount(); i++)
            {
                System.Array.Clear(a[i], 0, a[i].Length);
                a[i][i] = val;
            }
        }

        /// <summary>
        /// Returns the index of the first element in the sequence that satisfies a given predicate
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="col"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static int IndexOf<T>(this System.Collections.Generic.IEnumerable<T> col, System.Func<T, bool> predicate)
        {
            return System.Array.FindIndex(col.ToArray(), (T t) => predicate(t));
        }

        /// <summary>
        /// Returns the indices of all elements in the sequence that satisfy a given predicate
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="col"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static System.Collections.Generic.IEnumerable<int> IndicesOf<T>(this System.Collections.Generic.IEnumerable<T> col, System.Func<T, bool> predicate)
        {
            System.Collections.Generic.List<T> lst = col.ToList();
            for (int i = 0; i < lst.Count; i++)
            {
                if (predicate(lst[i]))
                {
                    yield return i;
                }
            }
        }

        /// <summary>
        /// Allocates memory for a square jagged matrix.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="size"></param>
        /// <returns></returns>
        public static T[][] AllocateMatrix<T>(int size)
        {
            T[][] mtrx = new T[size][];
            for (int i = 0; i < size; i++)
            {
                mtrx[i] = new T[size];
            }
            return mtrx;
        }

        /// <summary>
        /// Allocates memory for a matrix with a given number of rows and columns.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rows"></param>
        /// <param name="columns"></param>
        /// <returns></returns>
        public static T[][] AllocateMatrix<T>(int rows, int columns)
        {
            T[][] mtrx = new T[rows][];
            for (int i = 0; i < rows; i++)
            {
                mtrx[i] = new T[columns];
            }
            return mtrx;
        }

        /// <summary>
        /// Returns the number of rows in a matrix
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static int RowCount<T>(this T[,] t)
        {
            return t.GetLength(0);
        }

        /// <summary>
        /// Returns the number of rows in a jagged matrix
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static int RowCount<T>(this T[][] t)
        {
            return t.Length;
        }

        /// <summary>
        /// Returns the number of columns in a matrix
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static int ColumnCount<T>(this T[,] t)
        {
            return t.GetLength(1);
        }

        /// <summary>
        /// Returns the number of columns in a jagged matrix
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static int ColumnCount<T>(this T[][] t)
        {
            if (t.Length == 0)
            {
                return 0;
            }
            else
            {
                return t[0].Length;
            }
        }

        /// <summary>
        /// Adds a list of elements to a List.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lst"></param>
        /// <param name="collection"></param>
        public static void AddRange<T>(this System.Collections.Generic.List<T> lst, params T[] collection)
        {
            lst.AddRange((System.Collections.Generic.IEnumerable<T>)collection);
        }

        /// <summary>
        /// Adds a list of elements to a hashset.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="set"></param>
        /// <param name="collection"></param>
        public static void AddRange<T>(this System.Collections.Generic.HashSet<T> set, params T[] collection)
        {
            foreach (T item in collection)
            {
                set.Add(item);
            }
        }

        /// <summary>
        /// Adds a list of elements to a hashset.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="set"></param>
        /// <param name="collection"></param>
        public static void AddRange<T>(this System.Collections.Generic.HashSet<T> set, System.Collections.Generic.IEnumerable<T> collection)
        {
            foreach (T item in collection)
            {
                set.Add(item);
            }
        }

        /// <summary>
        /// Copies an array.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <returns></returns>
        public static T[] Copy<T>(this T[] array)
        {
            return (T[])array.Clone();
        }

        /// <summary>
        /// Copies a jagged matrix.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public static T[][] Copy<T>(this T[][] matrix)
        {
            T[][] newMtrx = new T[matrix.RowCount()][];
            for (int j = 0; j < newMtrx.RowCount(); j++)
            {
                newMtrx[j] = new T[matrix[j].Count()];
                for (int i = 0; i < newMtrx[j].Count(); i++)
                {
                    newMtrx[j][i] = matrix[j][i];
                }
            }
            return newMtrx;
        }

        /// <summary>
        /// Copies a matrix.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public static T[,] Copy<T>(this T[,] matrix)
        {
            T[,] newMtrx = new T[matrix.RowCount(), matrix.ColumnCount()];
            for (int j = 0; j < newMtrx.RowCount(); j++)
            {
                for (int i = 0; i < newMtrx.ColumnCount(); i++)
                {
                    newMtrx[j, i] = matrix[j, i];
                }
            }
            return newMtrx;
        }

        /// <summary>
        /// Creates a copy of a dictionary, also cloning each value
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static System.Collections.Generic.Dictionary<TKey, TValue> Copy<TKey, TValue>(this System.Collections.Generic.Dictionary<TKey, TValue> dic) where TValue : System.ICloneable
        {
            return dic.ToDictionary(x => x.Key, x => (TValue)x.Value.Clone());
        }

        /// <summary>
        /// Creates a copy of a dictionary, also cloning each value
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static SerializableDictionary<TKey, TValue> Copy<TKey, TValue>(this SerializableDictionary<TKey, TValue> dic) where TValue : System.ICloneable
        {
            SerializableDictionary<TKey, TValue> copy = new SerializableDictionary<TKey, TValue>();
            foreach (var key in dic.Keys)
            {
                copy[key] = (TValue)dic[key].Clone();
            }
            return copy;
        }

        /// <summary>
        /// Returns an array of ordered values with the respect to the key sequence
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dic"></param>
        /// <param name="keys"></param>
        /// <param name="throwonmissingkey"></param>
        /// <returns></returns>
        public static TValue[] GetValuesAsOrderedArray<TKey, TValue>(this System.Collections.Generic.Dictionary<TKey, TValue> dic, System.Collections.Generic.IEnumerable<TKey> keys, bool throwonmissingkey = true)
        {
            if (throwonmissingkey)
            {
                TKey[] missingkeys = keys.Where(k => !dic.ContainsKey(k)).ToArray();
                if (missingkeys.Count() > 0)
                {
                    string str = string.Join(", ", missingkeys.Select(k => k.ToString()).ToArray());
                    throw new System.Exception(string.Format("The following keys could not be found in the dictionary: {0}", str));
                }
            }

            return keys.Select(k => dic.ContainsKey(k) ? dic[k] : default(TValue)).ToArray();
        }

        /// <summary>
        /// Returns the value of the key converted to a certain type.
        /// If the key doesnt exist, return the default value of the type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dictionary"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static T GetValueAsType<T>(this System.Collections.Generic.IDictionary<string, string> dictionary, string key)
        {
            if (!dictionary.ContainsKey(key))
            {
                return default(T);
            }
            else
            {
                return (T)System.Convert.ChangeType(dictionary[key], typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Returns the value of the key converted to a certain type.
        /// If the key doesnt exist, return the default value of the type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dictionary"></param>
        /// <param name="key"></param>
        /// <param name="defaultvalue"></param>
        /// <returns></returns>
        public static T GetValueAsType<T>(this System.Collections.Generic.IDictionary<string, string> dictionary, string key, T defaultvalue)
        {
            if (!dictionary.ContainsKey(key))
            {
                return defaultvalue;
            }
            else
            {
                return (T)System.Convert.ChangeType(dictionary[key], typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Concatenates two arrays into along their columns.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        [System.Diagnostics.Contracts.Pure]
        public static double[,] ConcatColumns(this double[,] a, double[,] b)
        {
            if (a.RowCount() != b.RowCount())
            {
                throw new System.Exception("Cannot concatenate matrices with a different number of rows.");
            }

            int rowSize = a.RowCount();
            int colSize1 = a.ColumnCount();
            int colSize2 = b.ColumnCount();

            double[,] mtrx = new double[rowSize, colSize1 + colSize2];

            for (int i = 0; i < rowSize; i++)
            {
                // Copy the first matrix
                for (int j = 0; j < colSize1; j++)
                {
                    mtrx[i, j] = a[i, j];
                }

                // Copy the second matrix
                for (int j = 0; j < colSize2; j++)
                {
                    mtrx[i, j + colSize1] = b[i, j];
                }
            }

            return mtrx;
        }

        /// <summary>
        /// Concatenates two arrays into along their columns.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        [System.Diagnostics.Contracts.Pure]
        public static double[][] ConcatColumns(this double[][] a, double[][] b)
        {
            if (a.RowCount() != b.RowCount())
            {
                throw new System.Exception("Cannot concatenate matrices with a different number of rows.");
            }
            int rowSize = a.RowCount();
            int colSize1 = a.ColumnCount();
            int colSize2 = b.ColumnCount();

            double[][] mtrx = AllocateMatrix<double>(rowSize, colSize1 + colSize2);

            for (int i = 0; i < rowSize; i++)
            {
                // Copy the first matrix
                for (int j = 0; j < colSize1; j++)
                {
                    mtrx[i][j] = a[i][j];
                }

                // Copy the second matrix
                for (int j = 0; j < colSize2; j++)
                {
                    mtrx[i][j + colSize1] = b[i][j];
                }
            }

            return mtrx;
        }

        /// <summary>
        /// Concatenates an array and an array into along their columns.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        [System.Diagnostics.Contracts.Pure]
        public static double[,] ConcatColumn(this double[,] a, double[] b)
        {
            if (a.RowCount() != b.Length)
            {
                throw new System.Exception("Cannot concatenate matrices with a different number of rows.");
            }

            int rowSize = a.RowCount();
            int colSize1 = a.ColumnCount();

            double[,] mtrx = new double[rowSize, colSize1 + 1];

            for (int i = 0; i < rowSize; i++)
            {
                // Copy the first matrix
                for (int j = 0; j < colSize1; j++)
                {
                    mtrx[i, j] = a[i, j];
                }

                // Copy the second matrix
                mtrx[i, colSize1] = b[i];
            }

            return mtrx;
        }

        /// <summary>
        /// Concatenates two matrices along their rows.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static double[,] ConcatRows(this double[,] a, double[,] b)
        {
            if (a.ColumnCount() != b.ColumnCount())
            {
                throw new System.Exception("Cannot concatenate matrices with a different number of columns.");
            }

            int colSize = a.ColumnCount();
            int rowSize1 = a.RowCount();
            int rowSize2 = b.RowCount();

            double[,] mtrx = new double[rowSize1 + rowSize2, colSize];

            for (int i = 0; i < rowSize1; i++)
            {
                // Copy the first matrix
                for (int j = 0; j < colSize; j++)
                {
                    mtrx[i, j] = a[i, j];
                }
            }

            for (int i = 0; i < rowSize2; i++)
            {
                // Copy the second matrix
                for (int j = 0; j < colSize; j++)
                {
                    mtrx[i + rowSize1, j] = b[i, j];
                }
            }

            return mtrx;
        }

        /// <summary>
        /// Returns a sequence of elements that are zero-centered.
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static System.Collections.Generic.IEnumerable<double> ZeroCenter(this System.Collections.Generic.IEnumerable<double> a)
        {
            return a.Select(d => d - a.Average());
        }

        /// <summary>
        /// Serializes a matrix to a file using a comma deliminater.
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="strFile"></param>
        public static void ToFile<T>(this T[,] matrix, string strFile)
        {
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(strFile, false, System.Text.Encoding.UTF8))
            {
                for (int i = 0; i < matrix.RowCount(); i++)
                {
                    sw.Write(matrix[i, 0]);
                    for (int j = 1; j < matrix.ColumnCount(); j++)
                    {
                        sw.Write(",{0}", matrix[i, j]);
                    }
                    sw.WriteLine();
                }
            }
        }

        /// <summary>
        /// Serializes a matrix to a file using a comma deliminater.
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="strFile"></param>
        public static void ToFile<T>(this T[][] matrix, string strFile)
        {
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(strFile, false, System.Text.Encoding.UTF8))
            {
                for (int i = 0; i < matrix.RowCount(); i++)
                {
                    sw.Write(matrix[i][0]);
                    for (int j = 1; j < matrix.ColumnCount(); j++)
                    {
                        sw.Write(",{0}", matrix[i][j]);
                    }
                    sw.WriteLine();
                }
            }
        }

        /// <summary>
        /// Returns a string that represents the array.
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static string FormatString<T>(this T[] array)
        {
            return string.Join(",", array);
        }

        /// <summary>
        /// Returns a string that represents the matrix.
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public static string FormatString<T>(this T[][] matrix)
        {
            System.Text.StringBuilder strb = new System.Text.StringBuilder();
            for (int i = 0; i < matrix.RowCount(); i++)
            {
                strb.Append(matrix[i][0]);
                for (int j = 1; j < matrix.ColumnCount(); j++)
                {
                    strb.AppendFormat(",{0}", matrix[i][j]);
                }
                strb.AppendLine();
            }
            return strb.ToString();
        }

        /// <summary>
        /// Returns a string that represents the matrix.
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public static string FormatString<T>(this T[,] matrix)
        {
            System.Text.StringBuilder strb = new System.Text.StringBuilder();
            for (int i = 0; i < matrix.RowCount(); i++)
            {
                strb.Append(matrix[i, 0]);
                for (int j = 1; j < matrix.ColumnCount(); j++)
                {
                    strb.AppendFormat(",{0}", matrix[i, j]);
                }
                strb.AppendLine();
            }
            return strb.ToString();
        }

        /// <summary>
        /// Returns an array that contains the diagonal of the matrix.
        /// </summary>
        /// <param name="mtrx"></param>
        /// <returns></returns>
        public static double[] DiagonalOf(this double[][] mtrx)
        {
            if (mtrx.RowCount() != mtrx.ColumnCount())
            {
                throw new System.Exception("The matrix is not square.");
            }

            double[] ret = new double[mtrx.RowCount()];
            for (int i = 0; i < mtrx.RowCount(); i++)
            {
                ret[i] = mtrx[i][i];
            }

            return ret;
        }

        /// <summary>
        /// Returns an array that contains the diagonal of the matrix.
        /// </summary>
        /// <param name="mtrx"></param>
        /// <returns></returns>
        public static double[] DiagonalOf(this double[,] mtrx)
        {
            if (mtrx.RowCount() != mtrx.ColumnCount())
            {
                throw new System.Exception("The matrix is not square.");
            }

            double[] ret = new double[mtrx.RowCount()];
            for (int i = 0; i < mtrx.RowCount(); i++)
            {
                ret[i] = mtrx[i, i];
            }

            return ret;
        }

        /// <summary>
        /// Concatenates an IEnumberable with a single instance of the object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static System.Collections.Generic.IEnumerable<T> Concat<T>(this System.Collections.Generic.IEnumerable<T> x, T y)
        {
            if (x == null)
                throw new System.ArgumentNullException("x");
            if (y == null)
                throw new System.ArgumentNullException("y");
            System.Collections.Generic.List<T> lst = x.ToList();
            lst.Add(y);
            return lst;
        }

        /// <summary>
        /// Joins two lists together, and optionally returns a distinct list
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="distinct"></param>
        /// <returns></returns>
        public static System.Collections.Generic.IEnumerable<T> Join<T>(this System.Collections.Generic.IEnumerable<T> x, System.Collections.Generic.IEnumerable<T> y, bool distinct = false)
        {
            if (x == null)
                throw new System.ArgumentNullException("x");
            if (y == null)
                throw new System.ArgumentNullException("y");
            System.Collections.Generic.List<T> lst = x.ToList();
            lst.AddRange(y);
            if (distinct)
                return lst.Distinct();
            return lst;
        }

        /// <summary>
        /// Returns a subset of an array
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static T[] Subset<T>(this T[] array, int start, int length)
        {
            T[] subset = new T[length];
            System.Array.Copy(array, start, subset, 0, length);
            return subset;
        }

        /// <summary>
        /// Returns a subset of an array
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        public static T[] Subset<T>(this T[] array, int start)
        {
            T[] subset = new T[array.Length - start];
            System.Array.Copy(array, start, subset, 0, subset.Length);
            return subset;
        }

        /// <summary>
        /// Truncates an array to a length provided.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static T[] Truncate<T>(this T[] array, int length)
        {
            return Subset(array, 0, System.Math.Min(length, array.Length));
        }

        /// <summary>
        /// Casts a matrix of dimension two to a jagged matrix.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public static T[][] ToJaggedMatrix<T>(this T[,] matrix)
        {
            T[][] ret = CollectionExtensions.AllocateMatrix<T>(matrix.RowCount(), matrix.ColumnCount());
            for (int i = 0; i < matrix.RowCount(); i++)
            {
                for (int j = 0; j < matrix.ColumnCount(); j++)
                {
                    ret[i][j] = matrix[i, j];
                }
            }
            return ret;
        }

        /// <summary>
        /// Creates a masked array where the elements where mask is false are removed.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="mask"></param>
        /// <returns></returns>
        public static T[] Mask<T>(this T[] array, bool[] mask)
        {
            if (array.Length != mask.Length)
            {
                throw new System.Exception("The dimensions don't match");
            }
            return array.Where((t, i) => mask[i]).ToArray();
        }

        /// <summary>
        /// Creates a masked matrix where the rows where mask is false are removed.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="matrix"></param>
        /// <param name="mask"></param>
        /// <returns></returns>
        public static T[][] Mask<T>(this T[][] matrix, bool[] mask)
        {
            if (matrix.RowCount() != mask.Length)
            {
                throw new System.Exception("The dimensions don't match");
            }
            return matrix.Where((t, i) => mask[i]).ToArray();
        }

        /// <summary>
        /// Creates an array from an existing array and adds the elements where mask it true.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="mask"></param>
        /// <returns></returns>
        public static T[] Unmask<T>(this T[] array, bool[] mask)
        {
            T[] ret = new T[mask.Length];

            int index = 0;
            for (int i = 0; i < ret.Length; i++)
            {
                if (mask[i])
                {
                    ret[i] = array[index++];
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns an element-wise and of two arrays.
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static bool[] And(this bool[] first, bool[] second)
        {
            if (first.Length != second.Length)
            {
                throw new System.Exception("The dimensions don't match");
            }
            return first.Zip(second, (x, y) => x && y).ToArray();
        }

        /// <summary>
        /// Returns an element-wise or of two arrays.
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static bool[] Or(this bool[] first, bool[] second)
        {
            if (first.Length != second.Length)
            {
                throw new System.Exception("The dimensions don't match");
            }
            return first.Zip(second, (x, y) => x || y).ToArray();
        }

        /// <summary>
        /// If the collection is an array, it casts it to an array and returns it, otherwise it calls ToArray
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static T[] AsArray<T>(this System.Collections.Generic.IEnumerable<T> collection)
        {
            if (collection is T[])
            {
                return collection as T[];
            }
            else
            {
                return collection.ToArray();
            }
        }

        /// <summary>
        /// If the collection is a list, it casts it to a list and returns it, otherwise it calls ToList.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<T> AsList<T>(this System.Collections.Generic.IEnumerable<T> collection)
        {
            if (collection is System.Collections.Generic.List<T>)
            {
                return collection as System.Collections.Generic.List<T>;
            }
            else
            {
                return collection.ToList();
            }
        }

        /// <summary>
        /// Returns true if the given obj is equivelant to any of the elements in the array.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="array"></param>
        /// <returns></returns>
        public static bool IsOneOf<T>(this T obj, params T[] array)
        {
            foreach (var element in array)
            {
                if (Equals(element, obj))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a copy of the sequence minus any elements that are in the exceptions array
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exceptions"></param>
        /// <returns></returns>
        public static System.Collections.Generic.IEnumerable<T> Except<T>(this System.Collections.Generic.IEnumerable<T> source, params T[] exceptions)
        {
            return source.Except((System.Collections.Generic.IEnumerable<T>)exceptions);
        }

        /// <summary>
        /// Returns true if the containing collection has every element that the lookup contains
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="container"></param>
        /// <param name="lookup"></param>
        /// <returns></returns>
        public static bool ContainsAll<T>(this System.Collections.Generic.IEnumerable<T> container, System.Collections.Generic.IEnumerable<T> lookup)
        {
            return !lookup.Except(container).Any();
        }

        /// <summary>
        /// Shuffles a sequence
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="rand"></param>
        /// <returns></returns>
        public static System.Collections.Generic.IEnumerable<T> Shuffle<T>(this System.Collections.Generic.IEnumerable<T> source, System.Random rand = null)
        {
            System.Collections.Generic.List<T> lst = source.ToList();
            System.Collections.Generic.List<T> shuffledlst = new System.Collections.Generic.List<T>();
            System.Random random = rand ?? new System.Random();
            while (lst.Count > 0)
            {
                int index = random.Next(0, lst.Count);
                shuffledlst.Add(lst[index]);
                lst.RemoveAt(index);
            }
            return shuffledlst;
        }

        /// <summary>
        /// Returns the transpose of a matrix
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="mtrx"></param>
        /// <returns></returns>
        public static T[][] Transpose<T>(this T[][] mtrx)
        {
            int rows = mtrx.ColumnCount();
            int columns = mtrx.RowCount();

            T[][] transpose = AllocateMatrix<T>(rows, columns);

            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    transpose[r][c] = mtrx[c][r];
                }
            }

            return transpose;
        }

        /// <summary>
        /// Performs an exclusive OR on a collection of integers
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static int Xor(this System.Collections.Generic.IEnumerable<int> collection)
        {
            return collection.Aggregate((acc, val) => acc ^ val);
        }
    }
}
