/*
 * Lists the ways an attribute of a conjoint model can be coded, and gives each member a
 * Description attribute with its display text.
 */
using System.ComponentModel;

namespace BRASATEC.Data.Conjoint {
	/// <summary>
	/// No explicit values are given, so members are numbered from zero in the order they are
	/// declared. Inserting or reordering members changes the integer that represents each later
	/// member.
	/// </summary>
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
    Excluded,
    [Description("Categorical dummy")]
    CategoricalDummy,
    [Description("Covariate")]
    Covariate,
    [Description("Linear count nonzero")]
    LinearCountNonzero,
    [Description("Linear coded")]
    LinearCoded,
    [Description("Linear steps")]
    LinearSteps,
    [Description("Reverse Browns linear")]
    ReverseBrownsLinear,
    [Description("Fixed price series")]
    FixedPriceSeries,
    [Description("Polynomial")]
    Polynomial,
    [Description("Non-informative")]
    NonInformative,
    [Description("Price")]
    Price,
    [Description("Constant")]
    Constant }
}
