/*
 * Disposable per-index store of log-likelihood, z and beta arrays. Overloads let callers read
 * without the log-likelihood, or write without z.
 */
using System;

namespace BRASATEC.Analysis.HB
{
    public interface ICurrentBetas : IDisposable
    {
        void Get(int idx, ref double dLogLikelihood, ref double[] adZ, ref double[] adBeta);
        void Get(int idx, ref double[] adZ, ref double[] adBeta);
        void Set(int idx, double dLogLikelihood, double[] adZ, double[] adBeta);
        void Set(int idx, double dLogLikelihood, double[] adBeta);
    }
}
