/*
 * Disposable store keyed by index and draw: Set writes a fit value and utilities, and Get reads
 * them back.
 */
using System;

namespace BRASATEC.Analysis.HB
{
    public interface ICumulativeDraws : IDisposable
    {
        void Get(int idx, int draw, ref double dFit, ref double[] adUtilities);
        void Set(int idx, int draw, double dFit, double[] adUtilities);
    }
}
