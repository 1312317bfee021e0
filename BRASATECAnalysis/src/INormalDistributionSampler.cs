/*
 * Draws normal random values: a scalar, either with no arguments or with a given mean and
 * variance, or a vector written into the caller's array from a rectangular or jagged covariance
 * matrix, optionally with means.
 */
namespace BRASATEC.Analysis
{
    public interface INormalDistributionSampler
    {
        double DrawNormal();
        double DrawNormal(double dMean, double dVariance);

        // Expectation = 0
        void DrawNormalVector(ref double[] adVector, double[,] aadCovariances);

        // Expectation = 0
        void DrawNormalVector(ref double[] adVector, double[][] aadCovariances);

        void DrawNormalVector(ref double[] adVector, double[] adMeans, double[,] aadCovariances);
        void DrawNormalVector(ref double[] adVector, double[] adMeans, double[][] aadCovariances);
    }
}
