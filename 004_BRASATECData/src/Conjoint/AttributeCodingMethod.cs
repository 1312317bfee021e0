using System.ComponentModel;

namespace BRASATEC.Data.Conjoint {
	public enum AttributeCodingMethod {
    [Description("Part-worth")]
    PartWorth, 
    [Description("Linear")]
    Linear, 
    [Description("User-specified")]
    UserSpecified, 
    [Description("Log-linear")]
    LogLinear, 
    [Description("Piecewise")]
    Piecewise, 
    [Description("Excluded")]
    Excluded }
}
