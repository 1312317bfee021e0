using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data;

namespace BRASATEC.Analysis
{
    public class ZigguratGaussianSampler : INormalDistributionSampler
    {
        private const int __blockCount = 128;

        private const double __R = 3.442619855899;                     // Marsaglia's _R (the right-most x-coordinate)

        private const double __A = 0.00991256303526217;                // Marsaglia's _A (the area of each block)
        private const double __UIntToU = 1.0 / uint.MaxValue;

        private readonly BRASATEC.Data.IRandomNumberGenerator _rng;      // RNG used for Monte Carlo Simulations

        //
        // Table _x is read but never written to.  It stores the right x value of each
        // block, with __R=_x[0] and 0=_x[128].
        //
        private readonly double[] _x;
        
        //
        // Table _y is read but never written to.
        //
        private readonly double[] _y;
        
        //
        // Store x[i+1]/x[i] scaled to the uint range to allow the acceptance test
        // to be done using integer precision.
        //
        private readonly uint[] _xComp;
        
        //
        // Required for sampling the leftmost block
        //
        private readonly double _A_Div_Y0;
        
        public ZigguratGaussianSampler(BRASATEC.Data.IRandomNumberGenerator rng)
        {
            _rng = rng;

            _x = new double[__blockCount + 1];
            _y = new double[__blockCount];

            _x[0] = __R;
            _y[0] = GaussianPdfDenorm(__R);

            // The constant A is the constant area of each block, which is the area
            // of the right-most 'tower' layer plus the area of the Gaussian tail.

            _x[1] = __R;
            _y[1] = _y[0] + __A / _x[1];

            for (int i = 2; i < __blockCount; i++)
            {
                _x[i] = GaussianPdfDenormInv(_y[i - 1]);
                _y[i] = _y[i - 1] + __A / _x[i];
            }
            _x[__blockCount] = 0;
            _A_Div_Y0 = __A / _y[0];

            _xComp = new uint[__blockCount];
            _xComp[0] = (uint)((__R * _y[0] / __A) * uint.MaxValue);
            for (int i = 1; i < __blockCount - 1; i++)
            {
                _xComp[i] = (uint)((_x[i + 1] / _x[i]) * uint.MaxValue);
            }

            _xComp[__blockCount - 1] = 0;
        }
        
        public double DrawNormal()
        {

            int i;
            double sig;
            uint u;
            double x;

            // The low 7 bits of a random byte select the block and the high bit selects the sign.
            
            do
            {
                byte rand = _rng.NextByte();
                i = rand & 0x7f; // lowest  7-bits for table in 128 blocks
                sig = ((rand & 0x80) == 0) ? -1.0 : 1.0; // highest 1-bit for sign                
                u = _rng.NextUInt32();

                if (i == 0)
                {
                    if (u < _xComp[0])
                    {
                        return u * __UIntToU * _A_Div_Y0 * sig;
                    }
                    return SampleTail() * sig;
                }

                // For performance reasons it is important here not to recalculate the
                // constant _xComp[i]/uint.MaxValue as a double.
                if (u < _xComp[i]) 
                {
                    return u * __UIntToU * _x[i] * sig;
                }

                x = u * __UIntToU * _x[i];

            }
            while (!(_y[i - 1] + (((_y[i] - _y[i - 1]) * _rng.NextDouble())) < GaussianPdfDenorm(x)));
            return x*sig;
        }

        public double DrawNormal(double mu, double variance)
        {
            return mu + DrawNormal() * Math.Sqrt(variance);
        }


        double GaussianPdfDenorm(double x)
        {
            return Math.Exp(-(x * x / 2));
        }

        double GaussianPdfDenormInv(double y)
        {
            return Math.Sqrt(-2.0 * Math.Log(y));
        }


        /// <summary>
        /// Samples from the tail of the distribution, i.e. the part beyond _R.
        /// </summary>
        private double SampleTail()
        {
            double x, y;
            do
            {
                x = -Math.Log(_rng.NextDoubleNonZero()) / __R;
                y = -Math.Log(_rng.NextDoubleNonZero());
            } while (y + y < x * x);
            return __R + x;
        }

        double[] temp;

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
