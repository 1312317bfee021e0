/*
 * Keeps a running draw count, a summed fit, and summed beta and squared-beta vectors for each
 * respondent, so that means and second moments can be read later. Create picks the backing store
 * once, from respondents times record bytes: a memory-mapped file for large totals, plain arrays
 * otherwise. Both stores sit behind ICumulativeBetas. Callers add one draw at a time with Add and
 * read results with GetAverage, which divides every total by the draw count. With bInitialize, both
 * stores overwrite the record with the draw as count 1; otherwise they add to what is held.
 */
using System.Linq;
using System.IO.MemoryMappedFiles;

namespace BRASATEC.Analysis.HB
{
    public class CumulativeBetas
    {
        /// <summary>
        /// Equals 33,554,432 (268,435,456 divided by 8); Create compares it with respondents times
        /// record length in bytes.
        /// </summary>
        private const long Threshold = 256 * 1024 * 1024 / sizeof(double);

        public static ICumulativeBetas Create(int iNumResps, int iNumBetas)
        {
            // Example: 10,000 respondents with 300 betas give 4 + 4,800 + 8 = 4,812-byte records
            // and 48,120,000 in all, above Threshold, so MMFList is used; 1,000 respondents with
            // 20 betas total 332,000 and get MemList.
            if ((long)iNumResps * (sizeof(int) + iNumBetas * 2 * sizeof(double) + sizeof(double)) > Threshold)
                return new MMFList(iNumResps, iNumBetas);

            return new MemList(iNumResps, iNumBetas);
        }

        /// <summary>
        /// One fixed-length record per respondent at idx times iRecordLength holds the int count,
        /// the fit sum, then the beta sums and the squared-beta sums; each call opens a view over
        /// that record alone.
        /// </summary>
        private class MMFList : ICumulativeBetas
        {
            private readonly int iNumRespondents;
            private readonly int iNumBetas;

            private readonly int iRecordLength;

            private MemoryMappedFile mmf;

            /// <summary>
            /// Byte offsets within a record; with 3 betas the count is at 0, fit at 4, betas at 12
            /// to 35 and squares at 36 to 59, in a 60-byte record.
            /// </summary>
            private const int iCountIdx = 0;
            private const int iFitIdx = sizeof(int);
            private const int iBetaArrayIdx = iFitIdx + sizeof(double);
            private readonly int iBetaSquaredArrayIdx;

            /// <summary>
            /// Scratch buffer of iNumBetas doubles shared by every read and write on this instance,
            /// so calls on one instance must not overlap.
            /// </summary>
            private double[] adTemp;

            public MMFList(int iNumResps, int iNumBetas)
            {
                iNumRespondents = iNumResps;
                this.iNumBetas = iNumBetas;

                iRecordLength = sizeof(int) + this.iNumBetas * 2 * sizeof(double) + sizeof(double);
                iBetaSquaredArrayIdx = iBetaArrayIdx + this.iNumBetas * sizeof(double);

                adTemp = new double[this.iNumBetas];

                // Sized for exactly iNumRespondents records, so idx must stay below the respondent
                // count.
                mmf = MemoryMappedFile.CreateNew(UniqueIdentifier.Generate(), (long)iNumRespondents * iRecordLength);
            }

            /// <summary>
            /// Replaces the caller's adBeta and adBetaSquared with new arrays of totals divided by
            /// the draw count; the arrays passed in are not written. Example: count 4 and a beta
            /// sum of 10 give 2.5.
            /// </summary>
            public void GetAverage(int idx, ref double dFit, ref double[] adBeta, ref double[] adBetaSquared)
            {
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor((long)idx * iRecordLength, iRecordLength, MemoryMappedFileAccess.Read))
                {
                    int iDrawCount = accessor.ReadInt32(iCountIdx);
                    dFit = accessor.ReadDouble(iFitIdx) / iDrawCount;
                    accessor.ReadArray(iBetaArrayIdx, adTemp, 0, iNumBetas);
                    // ToArray copies the means out before the next ReadArray overwrites adTemp
                    // with the squared sums.
                    adBeta = adTemp.Select(b => b / iDrawCount).ToArray();
                    accessor.ReadArray(iBetaSquaredArrayIdx, adTemp, 0, iNumBetas);
                    adBetaSquared = adTemp.Select(b => b / iDrawCount).ToArray();
                }
            }
            /// <summary>
            /// Example: count 2 and fit sum 5.0 plus a fit of 1.5 become count 3 and 6.5, which
            /// GetAverage reports as about 2.1667.
            /// </summary>
            public void Add(int idx, double dFit, double[] adBeta, bool bInitialize = false)
            {
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor((long)idx * iRecordLength, iRecordLength, MemoryMappedFileAccess.ReadWrite))
                {
                    if (bInitialize)
                    {
                        accessor.Write(iCountIdx, 1);
                        accessor.Write(iFitIdx, dFit);
                        accessor.WriteArray(iBetaArrayIdx, adBeta, 0, iNumBetas);
                        accessor.WriteArray(iBetaSquaredArrayIdx, adBeta.Select(b => b * b).ToArray(), 0, iNumBetas);
                    }
                    else
                    {
                        int i = accessor.ReadInt32(iCountIdx);
                        accessor.Write(iCountIdx, i + 1);

                        double d = accessor.ReadDouble(iFitIdx);
                        accessor.Write(iFitIdx, d + dFit);

                        // adTemp serves as the accumulator for both sums in turn, so each sum is
                        // written back before the next read replaces it.
                        accessor.ReadArray(iBetaArrayIdx, adTemp, 0, iNumBetas);
                        for (int b = 0; b < iNumBetas; b++)
                            adTemp[b] += adBeta[b];
                        accessor.WriteArray(iBetaArrayIdx, adTemp, 0, iNumBetas);

                        accessor.ReadArray(iBetaSquaredArrayIdx, adTemp, 0, iNumBetas);
                        for (int b = 0; b < iNumBetas; b++)
                            adTemp[b] += adBeta[b] * adBeta[b];
                        accessor.WriteArray(iBetaSquaredArrayIdx, adTemp, 0, iNumBetas);
                    }
                }
            }
            public void Dispose()
            {
                if (mmf != null)
                    mmf.Dispose();
            }
        }

        /// <summary>
        /// Holds the same totals in per-respondent arrays allocated up front and starting at zero,
        /// so the first Add leaves count 1 and the draw itself as the totals.
        /// </summary>
        private class MemList : ICumulativeBetas
        {
            private readonly int iNumBetas;

            private readonly int[] aiDrawCount;            // Draw Count
            private readonly double[] adFit;               // Fit
            private readonly double[][] aadBeta;           // Beta
            private readonly double[][] aadBetaSquared;    // BetaSquared

            public MemList(int iNumResps, int iNumBetas)
            {
                this.iNumBetas = iNumBetas;

                aiDrawCount = new int[iNumResps];
                adFit = new double[iNumResps];
                aadBeta = new double[iNumResps][];
                aadBetaSquared = new double[iNumResps][];

                for (int resp = 0; resp < iNumResps; resp++)
                {
                    aadBeta[resp] = new double[iNumBetas];
                    aadBetaSquared[resp] = new double[iNumBetas];
                }
            }

            /// <summary>
            /// A respondent with no Add yet has count 0, so the floating-point divisions give NaN
            /// instead of throwing.
            /// </summary>
            public void GetAverage(int idx, ref double dFit, ref double[] adBeta, ref double[] adBetaSquared)
            {
                dFit = adFit[idx] / aiDrawCount[idx];
                adBeta = aadBeta[idx].Select(b => b / aiDrawCount[idx]).ToArray();
                adBetaSquared = aadBetaSquared[idx].Select(b => b / aiDrawCount[idx]).ToArray();
            }

            /// <summary>
            /// Always adds to the totals; the squares are summed beside the plain values so
            /// GetAverage can return both moments.
            /// </summary>
            public void Add(int idx, double dFit, double[] adBeta, bool bInitialize = false)
            {
                if (bInitialize)
                {
                    aiDrawCount[idx] = 0;
                    adFit[idx] = 0;
                    aadBeta[idx] = new double[iNumBetas];
                    aadBetaSquared[idx] = new double[iNumBetas];
                }
                aiDrawCount[idx]++;
                adFit[idx] += dFit;
                for (int b = 0; b < iNumBetas; b++)
                {
                    aadBeta[idx][b] += adBeta[b];
                    aadBetaSquared[idx][b] += adBeta[b] * adBeta[b];
                }
            }
            public void Dispose()
            {
            }
        }
    }
}
