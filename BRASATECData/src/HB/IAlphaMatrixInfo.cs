/*
 * Declares the settings that AlphaMatrixInfo implements: the matrix type and its default, the
 * custom prior means and variances, the covariate list with setters for single entries, and coding
 * of raw covariate values into a design row.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;

namespace BRASATEC.Data.HB {
	public interface IAlphaMatrixInfo {
    /// <summary>
    /// Gets or sets the <see cref="AlphaMatrixType"/>.
    /// </summary>
    AlphaMatrixType Type { get; set; }
    AlphaMatrixType DefaultType { get; }

    double[] CustomPriorAlphaMeans { get; set; }
    double[,] CustomPriorAlphaVariances { get; set; }

    int NumCovariates { get; }
    int NumIncludedCovariates { get; }
    IEnumerable<CovariateVariableInfo> CovariateInfo { get; set; }

    void SetCovariate(int idx, bool bInclude, string strLabel, CovariateType enumType, int iNumCategories);
    void SetIncludeCovariate(int idx, bool include);

    int NumCodedCovariates { get; }
    double[] CodeCovariates(double[] adVariables);
	}
}
