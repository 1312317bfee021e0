/*
 * Names the three outcomes an estimation run can report.
 */
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis.HB
{
    public enum EstimationResult
    {
        Success,
        Canceled,
        Failure,
    }
}
