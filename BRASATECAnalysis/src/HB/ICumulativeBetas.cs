/*
 * Disposable per-index accumulator: Add feeds in fit and betas, and GetAverage returns averaged
 * results through its ref parameters.
 */
using System;

namespace BRASATEC.Analysis.HB
{
    public interface ICumulativeBetas : IDisposable
    {
        void GetAverage(int idx, ref double dFit, ref double[] adBeta, ref double[] adBetaSquared);
        void Add(int idx, double dFit, double[] adBeta, bool bInitialize = false);
    }
}
