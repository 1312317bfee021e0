/*
 * Draws a new covariance matrix, and its inverse, for the per-respondent coefficient vectors in a
 * hierarchical Bayes sampler. Initialize must run first: it stores the sizes and collaborators,
 * starts both matrices at the identity, scales the prior, and picks which routine DrawCovariances
 * points at. Each draw builds a scatter matrix from the prior plus the residuals of every
 * respondent's current betas around alpha, then inverts it and takes its Cholesky factor. It then
 * sums the outer products of ietah normal vectors drawn with that factor into InverseCovariances,
 * and inverts that sum to refresh Covariances. adZ and adTemp are scratch buffers shared by both
 * routines and refilled by currentbetas.Get for each respondent.
 */
using BRASATEC.Data.Conjoint;
using BRASATEC.Data;

namespace BRASATEC.Analysis.HB
{
  public class CovarianceMatrix
  {
    public delegate void DrawCovariancesHandler(double[][] alpha);
    private readonly int priordegreesoffreedom = 5;
    private int respcount, varcount, covariatecount;
    private ZigguratGaussianSampler normals;
    private ICurrentBetas currentbetas;
    private double[][] priorcovariances, aadCovariances;
    private double[] adZ, adTemp;
    private int ietah;
    private double dCache;
    private double[] adCache;
    public double[][] Covariances { get; private set; }
    public double[][] InverseCovariances { get; private set; }

    public void Initialize(int varcount, int covariatecount, int respcount, ZigguratGaussianSampler normals, ICurrentBetas currentbetas, double[][] priorcovariances)
    {
      this.varcount = varcount;
      this.covariatecount = covariatecount;
      this.respcount = respcount;
      this.normals = normals;
      this.currentbetas = currentbetas;

      adZ = new double[this.covariatecount];
      adTemp = new double[this.varcount];

      // Number of normal vectors summed per draw: respondents plus variables plus the prior's 5.
      // For example, 100 respondents and 3 variables give 108.
      ietah = this.respcount + this.varcount + priordegreesoffreedom;

      // initialize covariances to identity
      Covariances = CollectionExtensions.AllocateMatrix<double>(this.varcount);
      for (int j = 0; j < this.varcount; j++) Covariances[j][j] = 1;
      InverseCovariances = MatrixMath.Inverse(Covariances);

      // initialize sampling function handle
      if (this.covariatecount == 1)
        DrawCovariances = DrawCovariancesNoCovariates;
      else
        DrawCovariances = DrawCovariancesFromCovariates;

      // The caller's prior is copied before scaling, so its matrix is left unchanged; with 3
      // variables each entry is multiplied by 8.
      this.priorcovariances = priorcovariances.Copy();
      for (int i = 0; i < this.varcount; i++)
        for (int j = 0; j < this.varcount; j++)
          this.priorcovariances[i][j] *= (this.varcount + priordegreesoffreedom);
    }

    public DrawCovariancesHandler DrawCovariances { get; private set; }

    private void DrawCovariancesNoCovariates(double[][] alpha)
    {
      aadCovariances = priorcovariances.Copy();

      double[] adAlpha = alpha[0];
      for (int i = 0; i < respcount; i++)
      {
        currentbetas.Get(i, ref adZ, ref adTemp);
        // Residual of this respondent's betas from the population mean, added below as an outer
        // product into the scatter matrix.
        for (int j = 0; j < varcount; j++) adTemp[j] -= adAlpha[j];

        for (int j = 0; j < varcount; j++)
        {
          dCache = adTemp[j];
          adCache = aadCovariances[j];
          for (int k = 0; k < varcount; k++)
            adCache[k] += dCache * adTemp[k];
        }
      }

      aadCovariances = MatrixMath.Inverse(aadCovariances);
      aadCovariances = MatrixMath.Cholesky(aadCovariances);

      // Zeroed in place rather than reallocated, so the InverseCovariances array keeps its
      // identity between draws, while Covariances gets a new matrix from Inverse each time.
      InverseCovariances.InitializeZero();
      for (int i = 0; i < ietah; i++)
      {
        normals.DrawNormalVector(ref adTemp, aadCovariances);

        for (int j = 0; j < varcount; j++)
        {
          dCache = adTemp[j];
          adCache = InverseCovariances[j];
          for (int k = 0; k < varcount; k++)
            adCache[k] += dCache * adTemp[k];
        }
      }

      Covariances = MatrixMath.Inverse(InverseCovariances);
    }

    private void DrawCovariancesFromCovariates(double[][] alpha)
    {
      aadCovariances = priorcovariances.Copy();

      for (int i = 0; i < respcount; i++)
      {
        currentbetas.Get(i, ref adZ, ref adTemp);
        // Subtracts the sum over covariates of z_j times row j of alpha, so alpha holds one row of
        // varcount coefficients per covariate.
        for (int j = 0; j < covariatecount; j++)
        {
          dCache = adZ[j];
          adCache = alpha[j];
          for (int k = 0; k < varcount; k++)
            adTemp[k] -= dCache * adCache[k];
        }

        for (int j = 0; j < varcount; j++)
        {
          dCache = adTemp[j];
          adCache = aadCovariances[j];
          for (int k = 0; k < varcount; k++)
            adCache[k] += dCache * adTemp[k];
        }
      }

      aadCovariances = MatrixMath.Inverse(aadCovariances);
      aadCovariances = MatrixMath.Cholesky(aadCovariances);

      InverseCovariances.InitializeZero();
      for (int i = 0; i < ietah; i++)
      {
        normals.DrawNormalVector(ref adTemp, aadCovariances);

        for (int j = 0; j < varcount; j++)
        {
          dCache = adTemp[j];
          adCache = InverseCovariances[j];
          for (int k = 0; k < varcount; k++)
            adCache[k] += dCache * adTemp[k];
        }
      }

      Covariances = MatrixMath.Inverse(InverseCovariances);
    }
  }
}
