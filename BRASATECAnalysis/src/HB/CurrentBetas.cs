/*
 * Holds the latest state of each respondent: a log-likelihood, a covariate vector Z and a beta
 * vector, overwritten on each write rather than accumulated. Create chooses between a
 * memory-mapped file and in-memory arrays by comparing respondents times record bytes with
 * Threshold, and both implement ICurrentBetas. Reads copy into arrays the caller supplies, so
 * these must be at least as long as the covariate and beta counts. Writes either replace the whole
 * record or only the log-likelihood and betas, leaving Z as it was.
 */
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;

namespace BRASATEC.Analysis.HB
{
    public static class CurrentBetas
    {
        private const long Threshold = 256 * 1024 * 1024 / sizeof(double);

        public static ICurrentBetas Create(int iNumResps, int iNumCovariates, int iNumBetas)
        {
            // Example: 20,000 respondents with 2 covariates and 200 betas need 16 + 1,600 + 8 =
            // 1,624 bytes each and 32,480,000 in all, just under 33,554,432, so MemList is used.
            if ((long)iNumResps * (iNumCovariates * sizeof(double) + iNumBetas * sizeof(double) + sizeof(double)) > Threshold)
                return new MMFList(iNumResps, iNumCovariates, iNumBetas);

            return new MemList(iNumResps, iNumCovariates, iNumBetas);
        }

        /// <summary>
        /// One record per respondent at idx times iRecordLength; each call opens a view over that
        /// record alone.
        /// </summary>
        private class MMFList : ICurrentBetas
        {
            private readonly int iNumRespondents;
            private readonly int iNumCovariates;
            private readonly int iNumBetas;

            private readonly int iRecordLength;

            private MemoryMappedFile mmf;

            /// <summary>
            /// Record layout puts the log-likelihood at 0, Z from 8 and the betas after Z; with 2
            /// covariates and 5 betas, the betas start at 24 and the record is 64 bytes.
            /// </summary>
            private const int LogLikelihoodIdx = 0;
            private const int ZArrayIdx = sizeof(double);
            private readonly int iBetaArrayIdx;

            public MMFList(int iNumResps, int iNumCovariates, int iNumBetas)
            {
                iNumRespondents = iNumResps;
                this.iNumCovariates = iNumCovariates;
                this.iNumBetas = iNumBetas;

                iRecordLength = iNumCovariates * sizeof(double) + iNumBetas * sizeof(double) + sizeof(double);

                iBetaArrayIdx = ZArrayIdx + this.iNumCovariates * sizeof(double);

                mmf = MemoryMappedFile.CreateNew(UniqueIdentifier.Generate(), (long)iNumRespondents* iRecordLength);

            }

            public void Get(int idx, ref double dLogLikelihood, ref double[] adZ, ref double[] adBeta)
            {
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor((long)idx * iRecordLength, iRecordLength, MemoryMappedFileAccess.Read))
                {
                    dLogLikelihood = accessor.ReadDouble(LogLikelihoodIdx);
                    accessor.ReadArray(ZArrayIdx, adZ, 0, iNumCovariates);
                    accessor.ReadArray(iBetaArrayIdx, adBeta, 0, iNumBetas);
                }
            }

            /// <summary>
            /// Skips the log-likelihood and reads only Z and the betas into the caller's arrays.
            /// </summary>
            public void Get(int idx, ref double[] adZ, ref double[] adBeta)
            {
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor((long)idx * iRecordLength, iRecordLength, MemoryMappedFileAccess.Read))
                {
                    accessor.ReadArray(ZArrayIdx, adZ, 0, iNumCovariates);
                    accessor.ReadArray(iBetaArrayIdx, adBeta, 0, iNumBetas);
                }
            }
            public void Set(int idx, double dLogLikelihood, double[] adZ, double[] adBeta)
            {
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor((long)idx * iRecordLength, iRecordLength, MemoryMappedFileAccess.Write))
                {
                    accessor.Write(LogLikelihoodIdx, dLogLikelihood);
                    accessor.WriteArray(ZArrayIdx, adZ, 0, iNumCovariates);
                    accessor.WriteArray(iBetaArrayIdx, adBeta, 0, iNumBetas);
                }
            }

            /// <summary>
            /// Writes only the log-likelihood and betas, so the stored Z bytes keep their previous
            /// values.
            /// </summary>
            public void Set(int idx, double dLogLikelihood, double[] adBeta)
            {
                using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor((long)idx * iRecordLength, iRecordLength, MemoryMappedFileAccess.Write))
                {
                    accessor.Write(LogLikelihoodIdx, dLogLikelihood);
                    accessor.WriteArray(iBetaArrayIdx, adBeta, 0, iNumBetas);
                }
            }

            public void Dispose()
            {
                if (mmf != null)
                    mmf.Dispose();
            }
        }

        /// <summary>
        /// Per-respondent arrays are allocated once and values are copied into and out of them, so
        /// stored data never shares an array with the caller.
        /// </summary>
        private class MemList : ICurrentBetas
        {
            private readonly double[] adLogLikelihood;                      // LhW
            private readonly double[][] aadZ;                               // Z
            private readonly double[][] aadBeta;                            // Beta

            public MemList(int iNumResps, int iNumCovariates, int iNumBetas)
            {
                adLogLikelihood = new double[iNumResps];
                aadZ = new double[iNumResps][];
                aadBeta = new double[iNumResps][];

                for (int resp = 0; resp < iNumResps; resp++)
                {
                    aadZ[resp] = new double[iNumCovariates];
                    aadBeta[resp] = new double[iNumBetas];
                }
            }

            public void Get(int idx, ref double dLogLikelihood, ref double[] adZ, ref double[] adBeta)
            {
                dLogLikelihood = adLogLikelihood[idx];
                aadZ[idx].CopyTo(adZ, 0);
                aadBeta[idx].CopyTo(adBeta, 0);
            }

            public void Get(int idx, ref double[] adZ, ref double[] adBeta)
            {
                aadZ[idx].CopyTo(adZ, 0);
                aadBeta[idx].CopyTo(adBeta, 0);
            }

            /// <summary>
            /// Copies element by element into the stored arrays, so adZ and adBeta must not be
            /// longer than the sizes given at construction.
            /// </summary>
            public void Set(int idx, double dLogLikelihood, double[] adZ, double[] adBeta)
            {
                adLogLikelihood[idx] = dLogLikelihood;
                adZ.CopyTo(aadZ[idx], 0);
                adBeta.CopyTo(aadBeta[idx], 0);
            }

            public void Set(int idx, double dLogLikelihood, double[] adBeta)
            {
                adLogLikelihood[idx] = dLogLikelihood;
                adBeta.CopyTo(aadBeta[idx], 0);
            }

            public void Dispose()
            {
            }
        }
    }
}
