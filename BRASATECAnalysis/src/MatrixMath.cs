/*
 * Dense linear algebra as extension methods on rectangular (double[,]) and jagged (double[][])
 * arrays, with most operations written once per layout. Determinant, Inverse and Cholesky run
 * their row operations on a Clone() or Copy() of the input rather than on the argument itself.
 * Multiply and PMultiply compute the same products, and PMultiply splits output rows or columns
 * across Parallel.For. Cholesky returns a lower factor L with L·Lᵀ equal to a positive-definite
 * input, the kind of matrix BoxMullerNormalSampler.DrawNormalVector multiplies by to correlate
 * independent draws. Shape mismatches throw a plain Exception carrying a message.
 */
using BRASATEC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BRASATEC.Analysis
{
    public static class MatrixMath
    {

        /// <summary>
        /// Reduces a copy to upper-triangular form by Gaussian elimination and returns the product
        /// of its diagonal, flipping the sign once per row exchange. Example [[0,2],[3,4]]: the
        /// zero pivot triggers a swap to [[3,4],[0,2]] with det = -1. Nothing then needs
        /// eliminating, and the result is -1 * 3 * 2 = -6, matching 0*4 - 2*3.
        /// </summary>
        public static double Determinant(this double[,] mtrx)
        {
            double[,] M = (double[,])mtrx.Clone();
            if (M.RowCount() != M.ColumnCount())
            {
                throw new Exception("Could not invert the matrix because the matrix is not square.");
            }
            int n = M.RowCount();

            // find determinant
            double det = 1;
            double butterFly = 0;
            double ratio = 0;
            // Stops one short of n because the last row has no rows beneath it to eliminate. For n
            // = 1 the loop is skipped and the single entry is returned.
            for (int i = 0; i < (n - 1); i++)
            {
                //partial pivot
                if (M[i, i] == 0)
                {
                    // Exchanges row i with each later row that holds a non-zero in column i, one
                    // after another. Every exchange is a genuine row swap, so one sign flip per
                    // swap keeps det correct. Row i ends with a non-zero pivot whenever any
                    // candidate exists.
                    for (int k = i + 1; k < n; k++)
                    {
                        if (M[k, i] != 0)
                        {
                            //swap the rows
                            for (int j = 0; j < n; j++)
                            {
                                butterFly = M[i, j];
                                M[i, j] = M[k, j];
                                M[k, j] = butterFly;
                            }
                            det *= -1;
                        }
                    }
                }
                // No row at or below i has a non-zero in this column, so the matrix is singular
                // and its determinant is 0.
                if (M[i, i] == 0)
                {
                    return 0;
                }
                //row reduce
                for (int k = i + 1; k < n; k++)
                {
                    if (M[k, i] != 0)
                    {
                        // Subtracting a multiple of the pivot row leaves the determinant
                        // unchanged. Columns before i are already zero in both rows, so j can
                        // start at i.
                        ratio = M[k, i] / M[i, i];

                        for (int j = i; j < n; j++)
                        {
                            //take ratio of first non-zero element and current row
                            M[k, j] -= ratio * M[i, j];
                        }

                    }
                }
            }
            // M is now upper triangular, and its determinant is the product of its diagonal
            // entries.
            for (int i = 0; i < n; i++)
            {
                det *= M[i, i];
            }
            return det;
        }



        /// <summary>
        /// Same elimination as the rectangular overload, run on mtrx.Copy(). Only the first row's
        /// length is compared with the row count, and an empty outer array throws when M[0] is
        /// read.
        /// </summary>
        public static double Determinant(this double[][] mtrx)
        {
            double[][] M = mtrx.Copy();
            if (M.Length != M[0].Length)
            {
                throw new Exception("Could not invert the matrix because the matrix is not square.");
            }
            int n = M.Length;
            // find determinant
            double det = 1;
            double butterFly = 0;
            double ratio = 0;
            for (int i = 0; i < (n - 1); i++)
            {
                //partial pivot
                if (M[i][i] == 0)
                {
                    for (int k = i + 1; k < n; k++)
                    {
                        if (M[k][i] != 0)
                        {
                            //swap the rows
                            for (int j = 0; j < n; j++)
                            {
                                butterFly = M[i][j];
                                M[i][j] = M[k][j];
                                M[k][j] = butterFly;
                            }
                            det *= -1;
                        }
                    }
                }
                if (M[i][i] == 0)
                {
                    return 0;
                }
                //row reduce
                for (int k = i + 1; k < n; k++)
                {
                    if (M[k][i] != 0)
                    {
                        ratio = M[k][i] / M[i][i];

                        for (int j = i; j < n; j++)
                        {
                            //take ratio of first non-zero element and current row
                            M[k][j] -= ratio * M[i][j];
                        }

                    }
                }
            }
            for (int i = 0; i < n; i++)
            {
                det *= M[i][i];
            }
            return det;
        }

        /// <summary>
        /// Gauss–Jordan elimination on a clone, with each row operation repeated on an identity
        /// matrix; when M reaches the identity, i_mtrx holds the inverse. Example [[2,1],[1,1]]:
        /// step 0 halves row 0 and subtracts it from row 1. Step 1 doubles row 1 and clears row 0's
        /// second entry, leaving [[1,-1],[-1,2]].
        /// </summary>
        public static double[,] Inverse(this double[,] mtrx)
        {
            double[,] M = (double[,])mtrx.Clone();
            if (M.RowCount() != M.ColumnCount())
            {
                throw new Exception("Could not invert the matrix because the matrix is not square.");
            }
            int n = M.RowCount();
            int i = 0;
            int j = 0;
            int l = 0;

            // create Identity matrix
            double[,] i_mtrx = new double[n, n];

            // fill I matrix
            for (i = 0; i < n; i++)
            {
                i_mtrx[i, i] = 1;
            }
            double diag_fact = 0;
            double off_diag_fact = 0;

            // fill diagonal 
            for (i = 0; i < n; i++)
            {
                diag_fact = M[i, i];
                // Rows are never exchanged, so each pivot must be non-zero when its step is
                // reached, after earlier eliminations have changed it. For example, [[0,1],[1,0]]
                // throws here even though it is invertible.
                if (diag_fact == 0)
                {
                    throw new Exception("Could not invert the matrix because a value of zero was found in the diagonal.  There may not be variation in one or more independent variables.");
                }
                // Divides the pivot row so the pivot becomes 1. The same division on i_mtrx keeps
                // both matrices under identical row operations.
                for (j = 0; j < n; j++)
                {
                    //row reduce
                    M[i, j] /= diag_fact;
                    // repeat on I
                    i_mtrx[i, j] /= diag_fact;

                }
                // Clears column i in every other row, both above and below, so after step n-1 the
                // left side is the identity.
                for (l = 0; l < n; l++)
                {
                    if (l != i)
                    {
                        // Captured before the j loop because that loop sets M[l, i] to zero when j
                        // reaches i, since M[i, i] is now 1.
                        off_diag_fact = M[l, i];
                        for (j = 0; j < n; j++)
                        {
                            M[l, j] -= off_diag_fact * M[i, j];
                            i_mtrx[l, j] -= off_diag_fact * i_mtrx[i, j];
                        }
                    }
                }
            }
            return i_mtrx;
        }

        /// <summary>
        /// Jagged version of the same Gauss–Jordan steps. Ones are written on the diagonal of
        /// AllocateMatrix(n) to form the starting identity, and the squareness check compares only
        /// the first row's length.
        /// </summary>
        public static double[][] Inverse(this double[][] mtrx)
        {
            double[][] M = mtrx.Copy();
            if (M.Length != M[0].Length)
            {
                throw new Exception("Could not invert the matrix because the matrix is not square.");
            }
            int n = M.Length;
            int i = 0;
            int j = 0;
            int l = 0;

            // create Identity matrix
            double[][] i_mtrx = CollectionExtensions.AllocateMatrix<double>(n);

            // fill I matrix
            for (i = 0; i < n; i++)
            {
                i_mtrx[i][i] = 1;
            }
            double diag_fact = 0;
            double off_diag_fact = 0;

            // fill diagonal 
            for (i = 0; i < n; i++)
            {
                diag_fact = M[i][i];
                if (diag_fact == 0)
                {
                    throw new Exception("Could not invert the matrix because a value of zero was found in the diagonal.  There may not be variation in one or more independent variables.");
                }
                for (j = 0; j < n; j++)
                {
                    //row reduce
                    M[i][j] /= diag_fact;
                    // repeat on I
                    i_mtrx[i][j] /= diag_fact;

                }
                for (l = 0; l < n; l++)
                {
                    if (l != i)
                    {
                        off_diag_fact = M[l][i];
                        for (j = 0; j < n; j++)
                        {
                            M[l][j] -= off_diag_fact * M[i][j];
                            i_mtrx[l][j] -= off_diag_fact * i_mtrx[i][j];
                        }
                    }
                }
            }
            return i_mtrx;
        }

        /// <summary>
        /// Standard triple loop: each output cell is the dot product of a row of A with a column of
        /// B. The result is RowCount(A) × ColumnCount(B); a 2×3 times 3×4, for example, gives 2×4.
        /// </summary>
        public static double[,] Multiply(this double[,] mtrxA, double[,] mtrxB)
        {
            //Matrix multiplication of type mtrxA * mtrxB = mtrxOut
            //only possible if number of columns in A equals number of rows in B
            if (mtrxA.ColumnCount() != (mtrxB.RowCount()))
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            int iNumRows = mtrxA.RowCount();
            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxA.ColumnCount();
            double[,] mtrxOut = new double[iNumRows, iNumCols];

            double dSum = 0;

            for (int r = 0; r < iNumRows; r++)
            {
                for (int c = 0; c < iNumCols; c++)
                {
                    dSum = 0;
                    for (int k = 0; k < iNumCommon; k++)
                    {
                        dSum += mtrxA[r, k] * mtrxB[k, c];
                    }
                    // The new array starts at zero, so += stores dSum.
                    mtrxOut[r, c] += dSum;
                }
            }
            return mtrxOut;
        }

        /// <summary>
        /// Same product for jagged arrays. Caching mtrxA[r] in mtrxARow avoids indexing the outer
        /// array again inside the k loop.
        /// </summary>
        public static double[][] Multiply(this double[][] mtrxA, double[][] mtrxB)
        {
            //Matrix multiplication of type mtrxA * mtrxB = mtrxOut
            //only possible if number of columns in A equals number of rows in B
            if (mtrxA.ColumnCount() != (mtrxB.RowCount()))
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            int iNumRows = mtrxA.RowCount();
            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxA.ColumnCount();

            double[][] mtrxOut = CollectionExtensions.AllocateMatrix<double>(iNumRows, iNumCols);

            var dSum = 0.0;
            double[] mtrxARow = null;

            for (int r = 0; r < iNumRows; r++)
            {
                mtrxARow = mtrxA[r];
                for (int c = 0; c < iNumCols; c++)
                {
                    dSum = 0;
                    for (int k = 0; k < iNumCommon; k++)
                    {
                        dSum += mtrxARow[k] * mtrxB[k][c];
                    }
                    mtrxOut[r][c] += dSum;
                }
            }
            return mtrxOut;
        }


        /// <summary>
        /// Matrix times column vector: out[r] is row r of A dotted with mtrxB, so the output length
        /// equals A's row count.
        /// </summary>
        public static double[] Multiply(this double[,] mtrxA, double[] mtrxB)
        {
            //Matrix multiplication of type mtrxA * mtrxB = mtrxOut
            //only possible if number of columns in A equals number of rows in B
            if (mtrxA.ColumnCount() != (mtrxB.Length))
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            int iNumRows = mtrxA.RowCount();
            int iNumCommon = mtrxA.ColumnCount();
            double[] mtrxOut = new double[iNumRows];

            double dSum = 0;

            //iterate over rows in mtrxA
            for (int r = 0; r < iNumRows; r++)
            {
                dSum = 0;
                //iterate over common elements (columns of mtrxA & rows of mtrxB)
                for (int i = 0; i < iNumCommon; i++)
                {
                    dSum += mtrxA[r, i] * mtrxB[i];
                }
                mtrxOut[r] += dSum;
            }

            return mtrxOut;
        }

        /// <summary>
        /// Jagged form of the matrix–vector product, with the row of A cached in adRow.
        /// </summary>
        public static double[] Multiply(this double[][] mtrxA, double[] mtrxB)
        {
            //Matrix multiplication of type mtrxA * mtrxB = mtrxOut
            //only possible if number of columns in A equals number of rows in B
            if (mtrxA.ColumnCount() != (mtrxB.Length))
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            int iNumRows = mtrxA.RowCount();
            int iNumCommon = mtrxA.ColumnCount();
            double[] mtrxOut = new double[iNumRows];

            double dSum = 0;
            double[] adRow = null;

            //iterate over rows in mtrxA
            for (int r = 0; r < iNumRows; r++)
            {
                dSum = 0;
                adRow = mtrxA[r];
                //iterate over common elements (columns of mtrxA & rows of mtrxB)
                for (int i = 0; i < iNumCommon; i++)
                {
                    dSum += adRow[i] * mtrxB[i];
                }
                mtrxOut[r] += dSum;
            }

            return mtrxOut;
        }


        /// <summary>
        /// Row vector times matrix: out[c] sums mtrxA[r] * B[r, c] over the rows. For example,
        /// [1,2] times [[1,2],[3,4]] gives [1*1 + 2*3, 1*2 + 2*4] = [7,10].
        /// </summary>
        public static double[] Multiply(this double[] mtrxA, double[,] mtrxB)
        {
            //Matrix multiplication of type mtrxA * mtrxB = mtrxOut
            //only possible if number of columns in A equals number of rows in B
            if (mtrxA.Length != (mtrxB.RowCount()))
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            int iNumRows = mtrxB.RowCount();
            int iNumCols = mtrxB.ColumnCount();
            double[] mtrxOut = new double[iNumCols];

            for (int c = 0; c < iNumCols; c++)
            {
                for (int r = 0; r < iNumRows; r++)
                {
                    mtrxOut[c] += mtrxA[r] * mtrxB[r, c];
                }
            }

            return mtrxOut;
        }

        public static double[] Multiply(this double[] mtrxA, double[][] mtrxB)
        {
            //Matrix multiplication of type mtrxA * mtrxB = mtrxOut
            //only possible if number of columns in A equals number of rows in B
            if (mtrxA.Length != (mtrxB.RowCount()))
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            int iNumRows = mtrxB.RowCount();
            int iNumCols = mtrxB.ColumnCount();
            double[] mtrxOut = new double[iNumCols];

            for (int c = 0; c < iNumCols; c++)
            {
                for (int r = 0; r < iNumRows; r++)
                {
                    mtrxOut[c] += mtrxA[r] * mtrxB[r][c];
                }
            }

            return mtrxOut;
        }

        /// <summary>
        /// Same product as Multiply, with output rows split across Parallel.For. Each iteration
        /// writes only its own row r, and each cell adds its terms in the same k order as the
        /// sequential overload, so the values match.
        /// </summary>
        public static double[,] PMultiply(this double[,] mtrxA, double[,] mtrxB)
        {
            //Matrix multiplication of type mtrxA * mtrxB = mtrxOut
            //only possible if number of columns in A equals number of rows in B
            if (mtrxA.ColumnCount() != (mtrxB.RowCount()))
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            int iNumRows = mtrxA.RowCount();
            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxA.ColumnCount();
            double[,] mtrxOut = new double[iNumRows, iNumCols];

            Parallel.For(0, iNumRows, r =>
            {
                // Declared inside the lambda so that each row iteration has its own accumulator.
                var dSum = 0.0;
                for (int c = 0; c < iNumCols; c++)
                {
                    dSum = 0;
                    for (int k = 0; k < iNumCommon; k++)
                    {
                        dSum += mtrxA[r, k] * mtrxB[k, c];
                    }
                    mtrxOut[r, c] += dSum;
                }
            });
            return mtrxOut;
        }

        /// <summary>
        /// Jagged counterpart; iteration r is the only writer to mtrxOut[r].
        /// </summary>
        public static double[][] PMultiply(this double[][] mtrxA, double[][] mtrxB)
        {
            //Matrix multiplication of type mtrxA * mtrxB = mtrxOut
            //only possible if number of columns in A equals number of rows in B
            if (mtrxA.ColumnCount() != (mtrxB.RowCount()))
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            int iNumRows = mtrxA.RowCount();
            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxA.ColumnCount();

            double[][] mtrxOut = CollectionExtensions.AllocateMatrix<double>(iNumRows, iNumCols);

            Parallel.For(0, iNumRows, r =>
            {
                var dSum = 0.0;
                for (int c = 0; c < iNumCols; c++)
                {
                    dSum = 0;
                    for (int k = 0; k < iNumCommon; k++)
                    {
                        dSum += mtrxA[r][k] * mtrxB[k][c];
                    }
                    mtrxOut[r][c] += dSum;
                }
            });
            return mtrxOut;
        }

        /// <summary>
        /// Parallel over output rows, where iteration r owns mtrxOut[r] and sums in the same order
        /// as Multiply.
        /// </summary>
        public static double[] PMultiply(this double[,] mtrxA, double[] mtrxB)
        {
            //Matrix multiplication of type mtrxA * mtrxB = mtrxOut
            //only possible if number of columns in A equals number of rows in B
            if (mtrxA.ColumnCount() != (mtrxB.Length))
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            int iNumRows = mtrxA.RowCount();
            int iNumCommon = mtrxA.ColumnCount();
            double[] mtrxOut = new double[iNumRows];

            Parallel.For(0, iNumRows, r =>
            {
                double dSum = 0;
                for (int i = 0; i < iNumCommon; i++)
                {
                    dSum += mtrxA[r, i] * mtrxB[i];
                }
                mtrxOut[r] += dSum;
            });
            return mtrxOut;
        }

        public static double[] PMultiply(this double[][] mtrxA, double[] mtrxB)
        {
            //Matrix multiplication of type mtrxA * mtrxB = mtrxOut
            //only possible if number of columns in A equals number of rows in B
            if (mtrxA.ColumnCount() != (mtrxB.Length))
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            int iNumRows = mtrxA.RowCount();
            int iNumCommon = mtrxA.ColumnCount();
            double[] mtrxOut = new double[iNumRows];

            Parallel.For(0, iNumRows, r =>
            {
                double dSum = 0;
                for (int i = 0; i < iNumCommon; i++)
                {
                    dSum += mtrxA[r][i] * mtrxB[i];
                }
                mtrxOut[r] += dSum;
            });
            return mtrxOut;
        }


        /// <summary>
        /// Parallel over output columns, because each element of a row-vector product belongs to
        /// one column of B. Iteration c is the only writer of mtrxOut[c] and accumulates into it
        /// directly.
        /// </summary>
        public static double[] PMultiply(this double[] mtrxA, double[,] mtrxB)
        {
            //Matrix multiplication of type mtrxA * mtrxB = mtrxOut
            //only possible if number of columns in A equals number of rows in B
            if (mtrxA.Length != (mtrxB.RowCount()))
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxB.RowCount();
            double[] mtrxOut = new double[iNumCols];

            Parallel.For(0, iNumCols, c =>
            {
                for (int i = 0; i < iNumCommon; i++)
                {
                    mtrxOut[c] += mtrxA[i] * mtrxB[i, c];
                }

            });
            return mtrxOut;
        }


        /// <summary>
        /// Jagged counterpart of the column-parallel row-vector product.
        /// </summary>
        public static double[] PMultiply(this double[] mtrxA, double[][] mtrxB)
        {
            //Matrix multiplication of type mtrxA * mtrxB = mtrxOut
            //only possible if number of columns in A equals number of rows in B
            if (mtrxA.Length != (mtrxB.RowCount()))
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxB.RowCount();
            double[] mtrxOut = new double[iNumCols];

            Parallel.For(0, iNumCols, c =>
            {
                for (int i = 0; i < iNumCommon; i++)
                {
                    mtrxOut[c] += mtrxA[i] * mtrxB[i][c];
                }

            });
            return mtrxOut;
        }



        /// <summary>
        /// The output swaps the input's dimensions: an n×m input yields an m×n result with out[c,
        /// r] = in[r, c].
        /// </summary>
        public static double[,] Transpose(this double[,] mtrx)
        {
            int nCol = mtrx.ColumnCount();
            int nRow = mtrx.RowCount();
            double[,] mtrxOut = new double[nCol, nRow];
            for (int c = 0; c < nCol; c++)
            {
                for (int r = 0; r < nRow; r++)
                {
                    mtrxOut[c, r] = mtrx[r, c];
                }
            }
            return mtrxOut;
        }

        /// <summary>
        /// Jagged transpose. The output is allocated as nCol rows of nRow entries.
        /// </summary>
        public static double[][] Transpose(this double[][] mtrx)
        {
            int nCol = mtrx.ColumnCount();
            int nRow = mtrx.RowCount();
            double[][] mtrxOut = CollectionExtensions.AllocateMatrix<double>(nCol, nRow);
            for (int c = 0; c < nCol; c++)
            {
                for (int r = 0; r < nRow; r++)
                {
                    mtrxOut[c][r] = mtrx[r][c];
                }
            }
            return mtrxOut;
        }


        /// <summary>
        /// Each entry a of A multiplies a copy of B placed at block row iArow*Brows and block
        /// column iAcol*Bcols, giving an (Arows*Brows) × (Acols*Bcols) result. Example: A 2×2 and B
        /// 3×3 give 6×6, with A[1,0] times B filling rows 3–5 and columns 0–2.
        /// </summary>
        public static double[,] Kronecker(this double[,] mtrxA, double[,] mtrxB)
        {
            int Arows = mtrxA.RowCount();
            int Acols = mtrxA.ColumnCount();
            int Brows = mtrxB.RowCount();
            int Bcols = mtrxB.ColumnCount();
            double a = 0.0;
            int row = 0;
            int col = 0;
            double[,] mtrxOut = new double[Arows * Brows, Acols * Bcols];
            for (int iArow = 0; iArow < Arows; iArow++)
            {
                for (int iAcol = 0; iAcol < Acols; iAcol++)
                {

                    a = mtrxA[iArow, iAcol];
                    row = iArow * Brows;
                    // Block offsets for the current A entry. row is reset here for each A entry
                    // because the loop below advances it.
                    col = iAcol * Bcols;
                    for (int itterM = 0; itterM < Brows; itterM++)
                    {
                        for (int itterN = 0; itterN < Bcols; itterN++)
                        {
                            mtrxOut[row, col + itterN] += a * mtrxB[itterM, itterN];
                        }
                        // Moves to the next output row within the current block.
                        row++;
                    }
                }
            }
            return mtrxOut;
        }

        /// <summary>
        /// Jagged form with the same block placement.
        /// </summary>
        public static double[][] Kronecker(this double[][] mtrxA, double[][] mtrxB)
        {
            int Arows = mtrxA.RowCount();
            int Acols = mtrxA.ColumnCount();
            int Brows = mtrxB.RowCount();
            int Bcols = mtrxB.ColumnCount();
            double a = 0.0;
            int row = 0;
            int col = 0;
            double[][] mtrxOut = CollectionExtensions.AllocateMatrix<double>(Arows * Brows, Acols * Bcols);
            for (int iArow = 0; iArow < Arows; iArow++)
            {
                for (int iAcol = 0; iAcol < Acols; iAcol++)
                {

                    a = mtrxA[iArow][iAcol];
                    row = iArow * Brows;
                    col = iAcol * Bcols;
                    for (int itterM = 0; itterM < Brows; itterM++)
                    {
                        for (int itterN = 0; itterN < Bcols; itterN++)
                        {
                            mtrxOut[row][col + itterN] += a * mtrxB[itterM][itterN];
                        }
                        row++;
                    }
                }
            }
            return mtrxOut;
        }

        /// <summary>
        /// Vector form: out[i*Brows + m] = a[i] * b[m]. For example, [1,2] and [3,4] give
        /// [3,4,6,8].
        /// </summary>
        public static double[] Kronecker(this double[] mtrxA, double[] mtrxB)
        {
            int Arows = mtrxA.Length;
            int Brows = mtrxB.Length;
            double a = 0.0;
            int row = 0;
            double[] mtrxOut = new double[Arows * Brows];
            for (int iArow = 0; iArow < Arows; iArow++)
            {

                a = mtrxA[iArow];
                row = iArow * Brows;
                for (int itterM = 0; itterM < Brows; itterM++)
                {
                    mtrxOut[row] += a * mtrxB[itterM];
                    row++;
                }
            }
            return mtrxOut;
        }

        /// <summary>
        /// Element-wise sum on a clone of A; both operands must have equal row and column counts.
        /// </summary>
        public static double[,] Add(this double[,] mtrxA, double[,] mtrxB)
        {
            if (mtrxA.RowCount() != mtrxB.RowCount() || mtrxA.ColumnCount() != mtrxB.ColumnCount())
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            double[,] mtrxOut = (double[,])mtrxA.Clone();
            int nrow = mtrxOut.RowCount();
            int ncol = mtrxOut.ColumnCount();
            for (int r = 0; r < nrow; r++)
            {
                for (int c = 0; c < ncol; c++)
                {
                    mtrxOut[r, c] += mtrxB[r, c];
                }
            }
            return mtrxOut;
        }

        /// <summary>
        /// Jagged sum, built on mtrxA.Copy() with the same shape check.
        /// </summary>
        public static double[][] Add(this double[][] mtrxA, double[][] mtrxB)
        {
            if (mtrxA.RowCount() != mtrxB.RowCount() || mtrxA.ColumnCount() != mtrxB.ColumnCount())
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            double[][] mtrxOut = mtrxA.Copy();
            int nrow = mtrxOut.RowCount();
            int ncol = mtrxOut.ColumnCount();
            for (int r = 0; r < nrow; r++)
            {
                for (int c = 0; c < ncol; c++)
                {
                    mtrxOut[r][c] += mtrxB[r][c];
                }
            }
            return mtrxOut;
        }




        /// <summary>
        /// Sums the pairwise products; two empty vectors give 0.
        /// </summary>
        public static double Dot(this double[] a, double[] b)
        {
            if (a.Length != b.Length)
            {
                throw new Exception("The dimensions of the vectors are not compatible");
            }
            double dSum = 0.0;
            for (int iItter = 0; iItter < a.Length; iItter++)
            {
                dSum += a[iItter] * b[iItter];
            }
            return dSum;
        }

        /// <summary>
        /// Element-wise A minus B on a clone of A, after the same shape check as Add.
        /// </summary>
        public static double[,] Subtract(this double[,] mtrxA, double[,] mtrxB)
        {
            if (mtrxA.RowCount() != mtrxB.RowCount() || mtrxA.ColumnCount() != mtrxB.ColumnCount())
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            double[,] mtrxOut = (double[,])mtrxA.Clone();
            int nrow = mtrxOut.RowCount();
            int ncol = mtrxOut.ColumnCount();
            for (int r = 0; r < nrow; r++)
            {
                for (int c = 0; c < ncol; c++)
                {
                    mtrxOut[r, c] -= mtrxB[r, c];
                }
            }
            return mtrxOut;
        }

        /// <summary>
        /// Jagged difference, built on mtrxA.Copy().
        /// </summary>
        public static double[][] Subtract(this double[][] mtrxA, double[][] mtrxB)
        {
            if (mtrxA.RowCount() != mtrxB.RowCount() || mtrxA.ColumnCount() != mtrxB.ColumnCount())
            {
                throw new Exception("The dimensions of the matrices are not compatible");
            }
            double[][] mtrxOut = mtrxA.Copy();
            int nrow = mtrxOut.RowCount();
            int ncol = mtrxOut.ColumnCount();
            for (int r = 0; r < nrow; r++)
            {
                for (int c = 0; c < ncol; c++)
                {
                    mtrxOut[r][c] -= mtrxB[r][c];
                }
            }
            return mtrxOut;
        }


        /// <summary>
        /// Column-by-column Cholesky factorization into a lower factor L, with L·Lᵀ equal to the
        /// input for a symmetric positive-definite matrix. Step k scales column k from the diagonal
        /// down by 1/sqrt(A[k,k]). It then subtracts that column's outer product from the working
        /// copy, which zeroes row and column k for later steps. Example [[4,2],[2,5]]: step 0 gives
        /// column [2,1] and leaves [[0,0],[0,4]]; step 1 sets L[1,1] = 2, so L = [[2,0],[1,2]].
        /// </summary>
        public static double[,] Cholesky(this double[,] mtrx)
        {
            double[,] A = (double[,])mtrx.Clone();
            int n = A.RowCount();
            double[,] L = new double[n, n];
            int y = 0, x = 0;
            double sum_y = 0;
            double sum_x = 0;
            for (int k = 0; k < n; k++)
            {
                sum_y = A[k, k];
                // A non-positive pivot sets the scale to 0, so that column of L becomes all zeros
                // and no exception is thrown.
                if (sum_y > 0)
                {
                    sum_y = 1 / Math.Sqrt(sum_y);
                }
                else
                {
                    sum_y = 0;
                }
                // Copy column
                for (y = k; y < n; y++)
                {
                    L[y, k] = A[y, k] * sum_y;
                }  // End for y                
                // Rows y < k have L[y, k] = 0 and are left unchanged, even though the loop covers
                // all n×n entries.
                for (y = 0; y < n; y++)
                {
                    sum_x = L[y, k];
                    for (x = 0; x < n; x++)
                    {
                        A[y, x] -= sum_x * L[x, k];
                    }  // End for x
                }  // End for y
            }   // End for k

            return L;
        }


        /// <summary>
        /// Jagged version of the same factorization. L comes from AllocateMatrix(n), and only its
        /// lower triangle is written.
        /// </summary>
        public static double[][] Cholesky(this double[][] mtrx)
        {
            double[][] A = mtrx.Copy();
            int n = A.RowCount();
            double[][] L = CollectionExtensions.AllocateMatrix<double>(n);
            int y = 0, x = 0;
            double sum_y = 0;
            double sum_x = 0;
            for (int k = 0; k < n; k++)
            {
                sum_y = A[k][k];
                if (sum_y > 0)
                {
                    sum_y = 1 / Math.Sqrt(sum_y);
                }
                else
                {
                    sum_y = 0;
                }
                // Copy column
                for (y = k; y < n; y++)
                {
                    L[y][k] = A[y][k] * sum_y;
                }  // End for y
                for (y = 0; y < n; y++)
                {
                    sum_x = L[y][k];
                    for (x = 0; x < n; x++)
                    {
                        A[y][x] -= sum_x * L[x][k];
                    }  // End for x
                }  // End for y
            }   // End for k

            return L;
        }

    }
}
