/*
 * Marks a covariate as categorical, coded into dummy columns, or continuous, used as is.
 */
using System.ComponentModel;

namespace BRASATEC.Data.HB {
  public enum CovariateType {
    [Description("Categorical")]
    Categorical,
    [Description("Continuous")]
    Continuous
  }
}
