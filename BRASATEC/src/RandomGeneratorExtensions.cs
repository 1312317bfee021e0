using System.Linq;

namespace BRASATEC
{
    /// <summary>
    /// Methods for randomly generating sequences.
    /// </summary>
    public static class RandomGeneratorExtensions
    {
        /// <summary>
        /// Generates a random sequence between 0 and count.
        /// </summary>
        /// <param name="rand"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static System.Collections.Generic.IEnumerable<int> GenerateRandomSequence(this System.Random rand, int count)
        {
            int[] sequence = System.Linq.Enumerable.Range(0, count).ToArray();
            for (int i = sequence.Length - 1; i > 0; i--)
            {
                int swapIndex = rand.Next(i + 1);
                if (i != swapIndex)
                {
                    int temp = sequence[i];
                    sequence[i] = sequence[swapIndex];
                    sequence[swapIndex] = temp;
                }
            }
            return sequence;
        }
    }
}
