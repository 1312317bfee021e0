/*
 * Produces standard normal draws with the polar form of the Box–Muller transform, and uses them to
 * build scaled scalars and correlated vectors. DrawNormal refills a private queue in batches
 * whenever it runs dry. Every other method takes its draws through DrawNormal, so values come out
 * in queue order across all calls on one instance. The vector methods fill the caller's array in
 * place: they multiply a fresh vector of standard draws by the supplied matrix and can add a mean
 * vector.
 */
using System;
using System.Collections.Generic;
using BRASATEC.Data;

namespace BRASATEC.Analysis
{
    public class BoxMullerNormalSampler : INormalDistributionSampler
    {
        IRandomNumberGenerator rand;

        const int QueueSize = 500;

        public BoxMullerNormalSampler(IRandomNumberGenerator rand)
        {
            this.rand = rand;
        }

       
        /// <summary>
        /// Buffer of pending standard draws. It is refilled only once empty, and each refill adds 2
        /// * QueueSize values.
        /// </summary>
        Queue<double> queue = new Queue<double>();

       

        public double DrawNormal()
        {
            double mult = 0;
            double x1 = 0;
            double x2 = 0;
            double w = 0;

            if (queue.Count == 0)
            {
                // Each pass accepts one point and enqueues two normals built from it, so with
                // QueueSize 500 a refill yields 1000 values.
                for (int i = 0; i < QueueSize; i++)
                {
                    do
                    {
                        x1 = rand.NextDouble(2d) - 1;
                        x2 = rand.NextDouble(2d) - 1;
                        w = x1 * x1 + x2 * x2;
                    } while (w <= 0 || w >= 1);
                    mult = Math.Sqrt((-2 * Math.Log(w)) / w);
                    queue.Enqueue(x2 * mult);
                    queue.Enqueue(x1 * mult);
                }
            }
            return queue.Dequeue();
        }


        public double DrawNormal(double dMean, double dVariance)
        {
            double dZ = DrawNormal();
            // Scales by the standard deviation sqrt(dVariance) and then shifts. For example, mean
            // 10, variance 4 and z = 0.5 give 0.5 * 2 + 10 = 11.
            return dZ * Math.Sqrt(dVariance) + dMean;
        }

        /// <summary>
        /// Scratch vector of standard draws. It is replaced on every DrawNormalVector call.
        /// </summary>
        double[] temp;

        /// <summary>
        /// Computes adVector = M z for independent standard draws z, so the result has covariance
        /// M·Mᵀ. Passing the lower factor from MatrixMath.Cholesky gives a covariance equal to the
        /// matrix that factor was built from. Only the top-left n×n block is read, where n is
        /// adVector.Length.
        /// </summary>
        public void DrawNormalVector(ref double[] adVector, double[,] aadCovariances)
        {
            int n = adVector.Length;
            temp = new double[n];

            for (int i = 0; i < n; i++)
            {
                temp[i] = DrawNormal();
            }
            adVector.InitializeZero();
            for (int r = 0; r < n; r++)
            {
                for (int c = 0; c < n; c++)
                {
                    adVector[r] += aadCovariances[r, c] * temp[c];
                }
            }
        }

        /// <summary>
        /// Same computation as the rectangular overload, reading the matrix as jagged rows.
        /// </summary>
        public void DrawNormalVector(ref double[] adVector, double[][] aadCovariances)
        {
            int n = adVector.Length;
            temp = new double[n];

            for (int i = 0; i < n; i++)
            {
                temp[i] = DrawNormal();
            }
            adVector.InitializeZero();
            for (int r = 0; r < n; r++)
            {
                for (int c = 0; c < n; c++)
                {
                    adVector[r] += aadCovariances[r][c] * temp[c];
                }
            }
        }

        public void DrawNormalVector(ref double[] adVector, double[] adMeans, double[,] aadCovariances)
        {
            int n = adVector.Length;
            temp = new double[n];

            for (int i = 0; i < n; i++)
            {
                temp[i] = DrawNormal();
            }
            // Starts each element at its mean so the loop below only adds the correlated term. An
            // adMeans longer than adVector makes CopyTo throw.
            adMeans.CopyTo(adVector, 0);
            for (int r = 0; r < n; r++)
            {
                for (int c = 0; c < n; c++)
                {
                    adVector[r] += aadCovariances[r, c] * temp[c];
                }
            }
        }

        public void DrawNormalVector(ref double[] adVector, double[] adMeans, double[][] aadCovariances)
        {
            int n = adVector.Length;
            temp = new double[n];

            for (int i = 0; i < n; i++)
            {
                temp[i] = DrawNormal();
            }
            adMeans.CopyTo(adVector, 0);
            for (int r = 0; r < n; r++)
            {
                for (int c = 0; c < n; c++)
                {
                    adVector[r] += aadCovariances[r][c] * temp[c];
                }
            }
        }

    }
}
