/*
 * Implements IRandomNumberGenerator over System.Random. Seed swaps in a new Random, restarting the
 * sequence from that seed, and the parameterless constructor keeps Random's default seeding.
 */
using System;

namespace BRASATEC.Data
{
    /// <summary>
    /// An IRandomNumberGenerator implementation that wraps .Net's System.Random implementation.
    /// </summary>
    public class DotNetRandomGenerator : IRandomNumberGenerator
    {
        private Random _rand = new Random();

        public DotNetRandomGenerator()
        {
        }

        public DotNetRandomGenerator(int seed)
        {
            _rand = new Random(seed);
        }

        public void Seed(int seed)
        {
            _rand = new Random(seed);
        }

        public byte NextByte()
        {
            return (byte)_rand.Next(0x0100);
        }

        public int NextInt32(int max = Int32.MaxValue)
        {
            return _rand.Next(max);
        }

        /// <summary>
        /// Four random bytes span the full uint range before the remainder by max is taken; a max
        /// of 0 throws DivideByZeroException.
        /// </summary>
        public uint NextUInt32(uint max = UInt32.MaxValue)
        {
            byte[] buffer = new byte[4];
            _rand.NextBytes(buffer);
            return BitConverter.ToUInt32(buffer, 0) % max;
        }

        public double NextDouble(double max = 1.0)
        {
            return _rand.NextDouble() * max;
        }

        /// <summary>
        /// Redraws until the product is nonzero; a negative max gives values between max and 0.
        /// </summary>
        public double NextDoubleNonZero(double max = 1d)
        {
            if (max == 0)
                throw new ArgumentException("The max value cannot be zero.");

            double rnd = _rand.NextDouble() * max;
            while (rnd == 0.0)
                rnd = _rand.NextDouble() * max;

            return rnd;
        }
    }
}
