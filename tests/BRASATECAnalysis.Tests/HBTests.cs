/*
 * Tests parts of the hierarchical Bayes estimation. These are drawing a covariance matrix from
 * simulated betas, and the stores for current betas, cumulative betas and draws at small and very
 * large sizes. They also cover the prior covariance matrices for effects, dummy and MaxDiff
 * models, and the convergence graph. CheckStores runs one set, get and average sequence against
 * any trio of stores at a chosen last index, so small and large stores face identical checks.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using BRASATEC.Analysis.HB;
using BRASATEC.Data;
using Xunit;

namespace BRASATEC.Analysis.Tests
{
    public class HBTests
    {
        [Fact]
        public void CovarianceDrawLandsNearKnownVariances()
        {
            var normals = new ZigguratGaussianSampler(new MTRandomGenerator());
            const int resps = 3000;
            using (var betas = CurrentBetas.Create(resps, 1, 2))
            {
                for (int i = 0; i < resps; i++)
                    betas.Set(i, 0, new[] { 1.0 }, new[] { normals.DrawNormal(1, 4), normals.DrawNormal(-1, 1) });
                var cov = new CovarianceMatrix();
                cov.Initialize(2, 1, resps, normals, betas, new[] { new[] { 1.0, 0 }, new[] { 0, 1.0 } });
                cov.DrawCovariances(new[] { new[] { 1.0, -1 } });
                Assert.InRange(cov.Covariances[0][0], 3.5, 4.5);
                Assert.InRange(cov.Covariances[1][1], 0.85, 1.15);
                Assert.InRange(cov.Covariances[0][1], -0.3, 0.3);
                // Covariances times their inverse should give the identity, checked here on the
                // diagonal.
                var product = cov.Covariances.Multiply(cov.InverseCovariances);
                Assert.Equal(1.0, product[1][1], 8);
            }
        }

        static void CheckStores(ICurrentBetas current, ICumulativeBetas cumulative, ICumulativeDraws draws, int last)
        {
            // Writing at the highest index exercises the end of each store.
            current.Set(last, -2.5, new[] { 1.0 }, new[] { 0.5, 1.5 });
            double ll = 0; var z = new double[1]; var b = new double[2];
            current.Get(last, ref ll, ref z, ref b);
            Assert.Equal(-2.5, ll);
            Assert.Equal(new[] { 0.5, 1.5 }, b.Take(2));

            // The true flag starts the totals afresh, so the first Add (fit 9, betas 10, 1) is
            // dropped by the second. The average covers fits 0.5, 0.7, 0.9, giving 0.7, and first
            // betas 1, 3, 5, giving a mean of 3.
            cumulative.Add(last, 9, new[] { 10.0, 1 }, true);
            cumulative.Add(last, 0.5, new[] { 1.0, 2 }, true);
            cumulative.Add(last, 0.7, new[] { 3.0, 2 });
            cumulative.Add(last, 0.9, new[] { 5.0, 2 });
            double fit = 0; var mean = new double[2]; var squares = new double[2];
            cumulative.GetAverage(last, ref fit, ref mean, ref squares);
            Assert.Equal(0.7, fit, 10);
            Assert.Equal(new[] { 3.0, 2 }, mean.Take(2));
            // squares holds mean squares: (1 + 9 + 25)/3 − 3² = 8/3, the variance of 1, 3, 5. The
            // constant second beta has variance 0.
            Assert.Equal(Math.Sqrt(8.0 / 3), Math.Sqrt(squares[0] - mean[0] * mean[0]), 10);
            Assert.Equal(0.0, squares[1] - mean[1] * mean[1], 10);

            draws.Set(last, 1, 0.25, new[] { 4.0, 5, 6 });
            double rlh = 0; var u = new double[3];
            draws.Get(last, 1, ref rlh, ref u);
            Assert.Equal(0.25, rlh);
            Assert.Equal(new[] { 4.0, 5, 6 }, u);
        }

        [Fact]
        public void BetaAndDrawStoresInMemoryAndOnDisk()
        {
            using (var current = CurrentBetas.Create(10, 1, 2))
            using (var cumulative = CumulativeBetas.Create(10, 2))
            using (var draws = CumulativeDraws.Create(10, 5, 3))
                CheckStores(current, cumulative, draws, 9);
            // Sizes this large are expected to select a store type other than MemList, so the same
            // checks run on that other storage.
            using (var current = CurrentBetas.Create(2100000, 1, 2))
            using (var cumulative = CumulativeBetas.Create(1100000, 2))
            using (var draws = CumulativeDraws.Create(300000, 5, 3))
            {
                Assert.NotEqual("MemList", current.GetType().Name);
                Assert.NotEqual("MemList", cumulative.GetType().Name);
                Assert.NotEqual("MemList", draws.GetType().Name);
                CheckStores(current, cumulative, draws, 99999);
            }
        }

        /// <summary>
        /// A NaN in the Cholesky factor, a non-positive determinant or any exception counts as not
        /// positive definite.
        /// </summary>
        static bool IsPositiveDefinite(double[][] m)
        {
            try { return m.Cholesky().All(row => row.All(v => !double.IsNaN(v))) && m.Determinant() > 0; }
            catch { return false; }
        }

        [Fact]
        public void PriorCovarianceMatrices()
        {
            var model = AnalysisTests.Model();
            model.AddInteraction(1, 2); // with the excluded attribute: no parameters
            var effects = PriorCovarianceMatrix.Effects(2.0, model, true);
            Assert.Equal(model.GetCodedParameterCount(VariableCodingMethod.Effects, false, true), effects.Length);
            Assert.Equal(effects, effects.Transpose());
            Assert.True(IsPositiveDefinite(effects));
            // For the first, 3-level attribute with variance 2, the diagonal is 2·2/3 and the
            // entry between its two parameters is −2/3.
            Assert.Equal(2.0 * 2 / 3, effects[0][0], 10);
            Assert.Equal(-2.0 / 3, effects[0][1], 10);
            Assert.Equal(2.0, effects.Last().Last());

            var dummy = PriorCovarianceMatrix.Dummy(1.5, model, false);
            Assert.True(IsPositiveDefinite(dummy));
            var maxdiff = PriorCovarianceMatrix.MaxDiff(1.0, 4);
            Assert.Equal(maxdiff, maxdiff.Transpose());
            Assert.True(IsPositiveDefinite(maxdiff));
        }

        [Fact]
        public void DrawsConvergenceGraph()
        {
            using (new UtilityGraph().CreateGraph()) { } // no iterations set yet
            using (var graph = new UtilityGraph { Title = "Convergence", TotalIterations = 100, ConvergencePoint = 50 })
            {
                using (var empty = graph.CreateGraph())
                {
                    for (int i = 0; i < 100; i++)
                        graph.AddIteration(i, new[] { Math.Sin(i / 10.0), -1 + i / 100.0 });
                    // Iteration 100 is past the 100 configured iterations (0 to 99), so adding it
                    // is expected to throw.
                    Assert.Throws<Exception>(() => graph.AddIteration(100, new[] { 1.0 }));
                    var file = Path.GetTempFileName() + ".png";
                    // Saving and reloading the PNG checks its size, and that at least 21 pixels
                    // carry exactly the first series colour.
                    using (var bmp = graph.CreateGraph(new Size(320, 240)))
                        bmp.Save(file, System.Drawing.Imaging.ImageFormat.Png);
                    using (var back = new Bitmap(file))
                    {
                        Assert.Equal(new Size(320, 240), back.Size);
                        var series = UtilityGraph.GraphColors[0].ToArgb();
                        int hits = 0;
                        for (int x = 0; x < back.Width; x++)
                            for (int y = 0; y < back.Height; y++)
                                if (back.GetPixel(x, y).ToArgb() == series) hits++;
                        Assert.True(hits > 20, $"{hits} pixels of the first series");
                    }
                }
            }
        }
    }
}
