/*
 * Selects how the alpha matrix is specified: default, custom prior, or covariates.
 */
namespace BRASATEC.Data.HB {
	public enum AlphaMatrixType {
		Default,
    CustomPrior,
    Covariates
	}
}
