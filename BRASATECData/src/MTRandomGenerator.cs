/*
 * Generates pseudo-random numbers with a Mersenne Twister. The 624-word state array mt is rebuilt
 * in one batch whenever the index mti runs past its end, and each output word is then tempered by
 * four shift-and-mask steps. mti starts at N + 1 to mark an unseeded generator, which the first
 * draw seeds with 4357. NextInt32 and NextUInt32 each carry the same rebuild and tempering steps
 * over shared state, so draws from either advance one sequence; NextByte and the double methods go
 * through NextInt32.
 */
using System;

namespace BRASATEC.Data
{
    /// <summary>
    /// An IRandomNumberGenerator implementation based on a Mersenne Twister.  
    /// </summary>
    public class MTRandomGenerator : IRandomNumberGenerator
    {
        const int N = 624;
        const int M = 397;
        const uint MATRIX_A = 0x9908b0dfU;
        const uint UPPER_MASK = 0x80000000U;
        const uint LOWER_MASK = 0x7fffffffU;
        const uint TEMPERING_MASK_B = 0x9d2c5680U;
        const uint TEMPERING_MASK_C = 0xefc60000U;

        static uint TEMPERING_SHIFT_U(uint y)
        {
            return (y >> 11);
        }
        static uint TEMPERING_SHIFT_S(uint y)
        {
            return (y << 7);
        }

        static uint TEMPERING_SHIFT_T(uint y)
        {
            return (y << 15);
        }
        static uint TEMPERING_SHIFT_L(uint y)
        {
            return (y >> 18);
        }

        /// <summary>
        /// State words: each output consumes one, and all 624 are rebuilt together once they are
        /// used up.
        /// </summary>
        private readonly uint[] mt = new uint[N];
        /// <summary>
        /// Index of the next state word to temper; N means the array is used up, and N + 1 means it
        /// was never seeded.
        /// </summary>
        private short mti = N + 1;
        /// <summary>
        /// Indexed by the low bit of y: 1 XORs in MATRIX_A and 0 adds nothing.
        /// </summary>
        private readonly uint[] mag01 = { 0x0U, MATRIX_A };

        /// <summary>
        /// Fills each later word as 69069 times the one before, leaving mti at N, so the next draw
        /// rebuilds the whole array before using any word.
        /// </summary>
        public void Seed(int seed)
        {
            // A negative seed keeps its bits.
            mt[0] = unchecked((uint)seed) & 0xffffffff;

            mti = 1;
            while (mti < N)
            {
                mt[mti] = (69069 * mt[mti - 1]) & 0xffffffff;
                mti++;
            }
        }

        public byte NextByte()
        {
            return (byte)NextInt32(0x0100);
        }

        public int NextInt32(int iMax = Int32.MaxValue)
        {
            uint y;
            short kk;

            if (mti >= N)
            {
                // Generate N words at one time
                if (mti == N + 1)
                {
                    // if sgenrand() has not been called,
                    Seed(4357);
                }

                // The first N - M words mix with the word M ahead. The next loop reaches back with
                // kk + (M - N) into words already rebuilt at the start, and the last word pairs
                // with mt[0].
                for (kk = 0; kk < N - M; kk++)
                {
                    // y joins the top bit of this word with the low 31 bits of the next one.
                    y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
                    mt[kk] = mt[kk + M] ^ (y >> 1) ^ mag01[y & 0x1];
                }

                for (; kk < N - 1; kk++)
                {
                    y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
                    mt[kk] = mt[kk + (M - N)] ^ (y >> 1) ^ mag01[y & 0x1];
                }
                y = (mt[N - 1] & UPPER_MASK) | (mt[0] & LOWER_MASK);
                mt[N - 1] = mt[M - 1] ^ (y >> 1) ^ mag01[y & 0x1];

                mti = 0;
            }

            // Tempering
            y = mt[mti++];
            // The shift-XOR-mask steps scramble a copy of the state word for output; the state
            // array itself is unchanged.
            y ^= TEMPERING_SHIFT_U(y);
            y ^= TEMPERING_SHIFT_S(y) & TEMPERING_MASK_B;
            y ^= TEMPERING_SHIFT_T(y) & TEMPERING_MASK_C;
            y ^= TEMPERING_SHIFT_L(y);

            // Masking to 31 bits keeps the value non-negative before the modulo, so iMax 256 gives
            // 0 to 255; an iMax of 0 throws DivideByZeroException.
            return Convert.ToInt32(y & LOWER_MASK) % iMax;
        }

        public UInt32 NextUInt32(UInt32 max = UInt32.MaxValue)
        {
            uint y;
            short kk;

            if (mti >= N)
            {
                // Generate N words at one time
                if (mti == N + 1) // if sgenrand() has not been called,
                    Seed(4357);

                for (kk = 0; kk < N - M; kk++)
                {
                    y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
                    mt[kk] = mt[kk + M] ^ (y >> 1) ^ mag01[y & 0x1];
                }

                for (; kk < N - 1; kk++)
                {
                    y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
                    mt[kk] = mt[kk + (M - N)] ^ (y >> 1) ^ mag01[y & 0x1];
                }
                y = (mt[N - 1] & UPPER_MASK) | (mt[0] & LOWER_MASK);
                mt[N - 1] = mt[M - 1] ^ (y >> 1) ^ mag01[y & 0x1];

                mti = 0;
            }

            // Tempering
            y = mt[mti++];
            y ^= TEMPERING_SHIFT_U(y);
            y ^= TEMPERING_SHIFT_S(y) & TEMPERING_MASK_B;
            y ^= TEMPERING_SHIFT_T(y) & TEMPERING_MASK_C;
            y ^= TEMPERING_SHIFT_L(y);

            // Uses all 32 bits, unlike NextInt32; the & UInt32.MaxValue leaves the value
            // unchanged.
            return (y & UInt32.MaxValue) % max;
        }

        public double NextDouble(double max = 1.0)
        {
            // With the default bound, NextInt32 returns at most Int32.MaxValue - 1, so results lie
            // in [0, max) and never reach max.
            return NextInt32() / (double)Int32.MaxValue * max;
        }

        public double NextDoubleNonZero(double max = 1d)
        {
            if (max == 0.0)
                throw new ArgumentException("The max value cannot be zero.");

            double rnd = NextDouble(1.0) * max;
            while (rnd == 0.0)
                rnd = NextDouble(1.0) * max;

            return rnd;
        }
    }
}
