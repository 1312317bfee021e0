using System;

namespace BRASATEC.Data
{
    /// <summary>
    /// An IRandomNumberGenerator implementation based on the ANSI C rand() function.  
    /// </summary>
    /// <remarks>
    /// This algorithim is the same as that used by the C function, rand(), 
    /// given the same seed value.
    /// </remarks>
	public class CRandomGenerator : IRandomNumberGenerator
    {
        private int _seed = Convert.ToInt32(DateTime.Now.Ticks % Int16.MaxValue);

        public CRandomGenerator()
        {
        }

        public CRandomGenerator(int seed)
        {
            _seed = seed;
        }

        public void Seed(int seed)
        {
            _seed = seed;
        }

        public byte NextByte()
        {
            return (byte)NextInt32(0x0100);
        }

        public int NextInt32(int max = Int32.MaxValue)
        {
            // rand() gives 0 to 32767, so a larger bound is lowered to 32768, not wrapped.
            max = Math.Min(max, Int16.MaxValue + 1);

            _seed = (_seed * 214013) + 2531011;
            return Convert.ToInt32((_seed >> 16) & Int16.MaxValue) % max;
        }

        public uint NextUInt32(uint max = UInt32.MaxValue)
        {
            return Convert.ToUInt32(NextInt32(Int32.MaxValue)) % max;
        }

        public double NextDouble(double max = 1.0)
        {
            return (NextInt32(Int16.MaxValue) / (Int16.MaxValue + 1.0)) * max;
        }

        public double NextDoubleNonZero(double max = 1.0)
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
