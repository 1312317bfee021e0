/*
 * Declares a seedable random source that produces bytes, bounded integers and doubles; the bounds
 * default to the type's maximum or 1.0.
 */
namespace BRASATEC.Data {
	public interface IRandomNumberGenerator {
    void Seed(int seed);

    byte NextByte();
    int NextInt32(int max = int.MaxValue);
    uint NextUInt32(uint max = uint.MaxValue);

    double NextDouble(double max = 1.0);
    double NextDoubleNonZero(double max = 1.0);
	}
}
