using System;

namespace BRASATEC.Data
{
  public class XorShiftRandomGenerator : IRandomNumberGenerator
  {
		private static readonly XorShiftRandomGenerator __seedRng = new XorShiftRandomGenerator(Environment.TickCount);

		private const double REAL_UNIT_INT = 1.0/((double)int.MaxValue+1.0);
		private const double REAL_UNIT_UINT = 1.0/((double)uint.MaxValue+1.0);
		private const float REAL_UNIT_UINT_F = 1.0f/(uint.MaxValue+1.0f);
		
	  private const uint Y=842502087, Z=3579807591, W=273326509;

		private uint _x, _y, _z, _w;
	
	  private uint _byteBuffer;

		private byte _byteBufferState;
		
	  public XorShiftRandomGenerator()
	  {
			Reinitialise(__seedRng.NextInt());
	  }
	
	  public XorShiftRandomGenerator(int seed)
	  {
			Reinitialise(seed);
	  }

		private void Reinitialise(int seed)
		{
			_x=(uint)(seed*3575866506L);
			_y=Y;
			_z=Z;
			_w=W;
		}
		
		/// <summary>
		/// Return a random integer
		/// </summary>
		private int Next(int upperBound)
		{
			if(upperBound<0)
			{
				throw new ArgumentOutOfRangeException("upperBound", upperBound, "upperBound must be >=0");
			}

			// Period 2^128-1
			// XorShift, see http://www.jstatsoft.org/v08/i14/paper page 5
			uint t=_x^(_x<<11);
			_x=_y; _y=_z; _z=_w;
			return (int)(REAL_UNIT_UINT*(_w=_w^(_w>>19)^t^(t>>8))*upperBound);
		}

		/// <summary>
		/// Return a random double
		/// </summary>
		private double NextDouble()
		{
			// Period 2^128-1
			// XorShift, see http://www.jstatsoft.org/v08/i14/paper page 5
			uint t=_x^(_x<<11);
			_x=_y; _y=_z; _z=_w;
			return REAL_UNIT_UINT*(_w=_w^(_w>>19)^t^(t>>8));
		}

		public uint NextUInt32(uint max = uint.MaxValue)
		{
			// Period 2^128-1
			// XorShift, see http://www.jstatsoft.org/v08/i14/paper page 5
			uint t = _x ^ (_x << 11);
			_x = _y; _y = _z; _z = _w;
			return (_w = _w ^ (_w >> 19) ^ (t ^ (t >> 8))) % max;
		}
	
		/// <summary>
		/// Return a random non-negative integer (greater or equal to 0)
		/// </summary>
		private int NextInt()
		{
			// Period 2^128-1
			// XorShift, see http://www.jstatsoft.org/v08/i14/paper page 5
			uint t=_x^(_x<<11);
			_x=_y; _y=_z; _z=_w;
			return (int)(int.MaxValue & (_w=_w^(_w>>19)^t^(t>>8)));
		}

		/// <summary>
		/// Return a random double greater than zero
		/// </summary>
		public double NextDoubleNonZero(double max = 1.0)
		{
			// Period 2^128-1
			// XorShift, see http://www.jstatsoft.org/v08/i14/paper page 5
			uint t=_x^(_x<<11);
			_x=_y; _y=_z; _z=_w;
			double d= REAL_UNIT_UINT*((_w=_w^(_w>>19)^t^(t>>8))|1);
			return max==1.0 ? d : d*max;
		}
	
		/// <summary>
		/// Generate a random byte [0,255] 
		/// </summary>
		public byte NextByte()
		{
			// buffer used?
			if(_byteBufferState==0)
			{
				// fill the buffer
				// Period 2^128-1
				// XorShift
				uint t=_x^(_x<<11);
				_x=_y; _y=_z; _z=_w;
					
				_byteBuffer=_w=_w^(_w>>19)^t^(t>>8);

				// 4 bytes in buffer, next time get byte at next buffer state
				_byteBufferState=4;

				// and return the lowest byte 
				return (byte)_byteBuffer;
			}

			// read from existing buffer
			_byteBufferState>>=1;
			// shift buffer down 1 byte
			return (byte)(_byteBuffer>>=8);
		}

		/// <summary>
		/// Reinitialize the generator with a new seed
		/// </summary>
		public void Seed(int seed)
		{
			Reinitialise(seed);
		}

		public int NextInt32(int iMax = int.MaxValue)
		{
			return Next(iMax);
		}

		public double NextDouble(double dMax = 1.0)
		{
			return NextDouble() * dMax;
		}

	}
}
