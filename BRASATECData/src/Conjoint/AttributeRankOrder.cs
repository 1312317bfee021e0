/*
 * Gives an attribute's level ordering as none, best to worst, or worst to best, each with a fixed
 * integer value.
 */
using System.ComponentModel;

namespace BRASATEC.Data.Conjoint {
  public enum AttributeRankOrder : int {
    [Description("None")]
    None = 0,
    [Description("Best to Worst")]
    BestToWorst = 1,
    [Description("Worst to Best")]
    WorstToBest = 2
  }
}
