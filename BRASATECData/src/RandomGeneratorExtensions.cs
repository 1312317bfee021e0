/*
 * Returns the integers 0 to count - 1 in random order, shuffled Fisher-Yates style with the given
 * generator, which must return values below the bound it is given; a count of 0 gives an empty
 * sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Data
{
    public static class RandomGeneratorExtensions
    {
        public static IEnumerable<int> GenerateRandomSequence(this IRandomNumberGenerator rand, int count)
        {
            int[] lstVals = Enumerable.Range(0, count).ToArray();

            // Randomize
            for (int i = lstVals.Length - 1; i > 0; --i)
            {
                int k = rand.NextInt32(i + 1);
                if (i != k)
                {
                    int t = lstVals[i];
                    lstVals[i] = lstVals[k];
                    lstVals[k] = t;
                }
            }

            return lstVals;
        }
    }
}
