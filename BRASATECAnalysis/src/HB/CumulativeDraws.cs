/*
 * Stores a scalar dRLH and a beta vector for every respondent-and-draw pair behind
 * ICumulativeDraws. Create chooses a memory-mapped file when the total byte size passes Threshold
 * and a pair of dictionaries otherwise. Set writes a pair, and Get copies it back into the
 * caller's beta array, which must hold at least the beta count.
 */
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;

namespace BRASATEC.Analysis.HB
{
    public static class CumulativeDraws
    {
        private const long Threshold = 256 * 1024 * 1024 / sizeof(double);

        public static ICumulativeDraws Create(int iNumResps, int iNumDraws, int iNumUtilities)
        {
            // Example: 500 respondents, 1,000 draws and 10 utilities give 500 × 1,000 × 88 =
            // 44,000,000, above 33,554,432, so the mapped store is chosen.
            if ((long)iNumResps * iNumDraws * (iNumUtilities * sizeof(double) + sizeof(double)) > Threshold)
                return new MMFList(iNumResps, iNumDraws, iNumUtilities);
            return new MemList();
        }

        /// <summary>
        /// Records are laid out draw by draw, with all respondents of draw 0 first, then draw 1;
        /// each record is dRLH followed by the betas.
        /// </summary>
        private class MMFList : ICumulativeDraws
        {
            private readonly int iNumRespondents;
            private readonly int iNumDraws;
            private readonly int iNumBetas;

            private readonly int iRecordLength;

            private MemoryMappedFile mmf;

            public MMFList(int iNumResps, int iNumDraws, int iNumBetas)
            {
                iNumRespondents = iNumResps;
                this.iNumDraws = iNumDraws;
                this.iNumBetas = iNumBetas;
                iRecordLength = this.iNumBetas * sizeof(double) + sizeof(double);

                mmf = MemoryMappedFile.CreateNew(UniqueIdentifier.Generate(), (long)iNumRespondents * iNumDraws * iRecordLength);
            }

            public void Get(int resp, int draw, ref double dRLH, ref double[] adBeta)
            {
                // Example: with 100 respondents and 88-byte records, respondent 3 of draw 2 starts
                // at (2 × 100 + 3) × 88 = 17,864.
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor(((long)draw * iNumRespondents + resp) * iRecordLength, iRecordLength, MemoryMappedFileAccess.Read))
                {
                    dRLH = accessor.ReadDouble(0);
                    accessor.ReadArray(sizeof(double), adBeta, 0, iNumBetas);
                }
            }

            public void Set(int resp, int draw, double dRLH, double[] adBeta)
            {
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor(((long)draw * iNumRespondents + resp) * iRecordLength, iRecordLength, MemoryMappedFileAccess.Write))
                {
                    accessor.Write(0, dRLH);
                    accessor.WriteArray(sizeof(double), adBeta, 0, iNumBetas);
                }
            }

            public void Dispose()
            {
                if (mmf != null)
                    mmf.Dispose();
            }
        }

        /// <summary>
        /// Grows as pairs are set, so it needs no sizes; Get on a pair never set throws
        /// KeyNotFoundException from the dictionary lookup.
        /// </summary>
        private class MemList : ICumulativeDraws
        {
            private Dictionary<long, double> dicRLH = new Dictionary<long, double>();

            private readonly Dictionary<long, double[]> dicBeta = new Dictionary<long, double[]>();

            public void Get(int resp, int draw, ref double dRLH, ref double[] adBeta)
            {
                // Packs resp into the upper 32 bits and draw into the lower 32; resp 3 and draw 2
                // give 12,884,901,890.
                long key = ((long)resp << 32) | (long)draw;

                dRLH = dicRLH[key];
                dicBeta[key].CopyTo(adBeta, 0);
            }

            public void Set(int resp, int draw, double dRLH, double[] adBeta)
            {
                long key = ((long)resp << 32) | (long)draw;

                dicRLH[key] = dRLH;
                // Stores a clone, so later changes to the caller's array do not alter the stored
                // draw.
                dicBeta[key] = (double[])adBeta.Clone();
            }

            public void Dispose()
            {
            }
        }
    }
}
