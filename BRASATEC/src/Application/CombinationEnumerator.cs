using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Application
{
    /// <summary>
    /// Provides enumeration over all possible combinations of selections from 'n' sets.
    /// </summary>
    /// <typeparam name="T">The value type for all sets</typeparam>
    public class CombinationEnumerator<T>
    {
        /// <summary>
        /// Gets the total number of distinct combinations possible
        /// </summary>
        public int CombinationCount { get; private set; }

        /// <summary>
        /// A value array for which all combinations will be generated, one from each 'dimension'
        /// </summary>
        T[][] combinationsets;
        int[] setcounts;
        
        readonly int dimensioncount;

        public static CombinationEnumerator<T> Create(T[][] combinationsets)
        {
            return new CombinationEnumerator<T>(combinationsets);
        }

        public static CombinationEnumerator<int> Create(int[] combinationcounts)
        {
            var sets = new int[combinationcounts.Length][];
            for (int i = 0; i < combinationcounts.Length; i++)
                sets[i] = Enumerable.Range(0, combinationcounts[i]).ToArray();

            return new CombinationEnumerator<int>(sets);
        }

        private CombinationEnumerator(T[][] combinationsets)
        {
            this.combinationsets = combinationsets;
            setcounts = this.combinationsets.Select(x => x.Length).ToArray();

            // if any of the sets have no possible combinations, throw an exception
            if (setcounts.Any(x => x == 0))
                throw new Exception("One of the variables has no possible values, so the total number of combinations is zero.");

            dimensioncount = this.combinationsets.Length;
            double combinationcount = GetTotalCombinations(setcounts);
            if (!Double.IsPositiveInfinity(combinationcount) && combinationcount <= Int32.MaxValue)
                CombinationCount = Convert.ToInt32(combinationcount);
            else
                throw new ArithmeticException("The total number of combinations exceeds the maximum for an Int32.");
        }

        public static double GetTotalCombinations(int[] combinationcounts)
        {
            try
            {
                double combinationcount = 1.0;
                foreach (int count in combinationcounts)
                    combinationcount *= count;
                return combinationcount;
            }
            catch (OverflowException)
            {
                return Double.PositiveInfinity;
            }
        }

        /// <summary>
        /// Returns an enumeration over all possible combinations in order based on their indices
        /// </summary>
        public IEnumerable<T[]> GetCombinations()
        {
            int[] indices = new int[combinationsets.Length];

            for (int combinationindex = 0; combinationindex < CombinationCount; combinationindex++) 
            {
                if (combinationindex > 0)
                {
                    // update the indices
                    indices[dimensioncount - 1]++;
                    for (int i = dimensioncount - 1; i > 0; i--)
                    {
                        if(indices[i] < setcounts[i])
                            break;

                        indices[i] = 0;
                        indices[i - 1]++;
                    }
                }

                yield return indices.Select((x, idx) => combinationsets[idx][x]).ToArray();
            }
        }
    }
}
