using System;
using System.Collections.Generic;

namespace BRASATEC.Data
{
    /// <summary>
    /// Convenience tool for converting between factor levels and coded row values using commonly used techniques
    /// </summary>
    public static class VariableCoder
    {
        /// <summary>
        /// Efects coding: -1 for all variables when last category is selected, other wise 1. Last category is considered the reference.
        /// </summary>
        /// <param name="iNumVariables">Number of categories for this variable</param>
        /// <param name="iVar">Category number (0)</param>
        /// <returns>Coded values for each category</returns>
        public static IEnumerable<int> Effects(int iNumVariables, int iVar)
        {
            if (iVar < 0 || iVar >= iNumVariables)
            {
                throw new ArgumentOutOfRangeException("The variable is not in the proper range.");
            }

            int[] codedvals = new int[iNumVariables - 1];

            // Efects coding
            if (iVar < iNumVariables - 1)
            {
                codedvals[iVar] = +1;
            }
            else
            {
                for (int i = 0; i < iNumVariables - 1; i++)
                {
                    codedvals[i] = -1;
                }
            }

            return codedvals;
        }

        /// <summary>
        /// Dummy (full-rank) tail coding: 0 for all variables when last category is selected, other wise 1. Last category is considered the reference.
        /// </summary>
        /// <param name="iNumVariables">Number of categories for this variable</param>
        /// <param name="iVar">Category number (0)</param>
        /// <returns>Coded values for each category</returns>
        public static IEnumerable<int> DummyTail(int iNumVariables, int iVar)
        {
            if (iVar < 0 || iVar >= iNumVariables)
            {
                throw new ArgumentOutOfRangeException("The variable is not in the proper range.");
            }

            int[] codedvals = new int[iNumVariables - 1];

            // Dummy coding (full-rank)
            if (iVar < iNumVariables - 1)
            {
                codedvals[iVar] = +1;
            }

            return codedvals;
        }

        /// <summary>
        /// Dummy (full-rank) head coding: 0 for all variables when first category is selected, other wise 1. First category is considered the reference.
        /// </summary>
        /// <param name="iNumVariables">Number of categories for this variable</param>
        /// <param name="iVar">Category number (0)</param>
        /// <returns>Coded values for each category</returns>
        public static IEnumerable<int> DummyHead(int iNumVariables, int iVar)
        {
            if (iVar < 0 || iVar >= iNumVariables)
            {
                throw new ArgumentOutOfRangeException("The variable is not in the proper range.");
            }

            int[] codedvals = new int[iNumVariables - 1];

            // Dummy coding (full-rank)
            if (iVar > 0)
            {
                codedvals[iVar - 1] = +1;
            }

            return codedvals;
        }

        /// <summary>
        /// Dummy coding (short-rank): 1 for all variables when any category is selected, including the last one. 
        /// Not compatible with the CHOICES1 function.
        /// </summary>
        /// <param name="iNumVariables"></param>
        /// <param name="iVar"></param>
        /// <returns></returns>
        public static IEnumerable<int> DummyFull(int iNumVariables, int iVar)
        {
            if (iVar < 0 || iVar >= iNumVariables)
            {
                throw new ArgumentOutOfRangeException("The variable is not in the proper range.");
            }

            int[] codedvals = new int[iNumVariables];

            codedvals[iVar] = +1;

            return codedvals;
        }

        public static IEnumerable<double> DummyFull(int varcount, double code, bool extrapolationerror = true)
        {
            double[] codedvals = new double[varcount];

            // Codes outside the category range cannot be extrapolated.
            if (code < 1 || code > varcount)
            {
                // Some applications need this function to throw an exception,
                // Other applications need it to just let it go and use the default empty process listed below.
                if (extrapolationerror)
                {
                    throw new ArgumentOutOfRangeException(string.Format("The extrapolated code ({0}) is not allowed.", code));
                }
                else
                {
                    return codedvals;
                }
            }

            // non-application process, typically a same-category answer
            if (code != double.Epsilon)
            {
                int iLow = Convert.ToInt32(Math.Floor(code));
                int iHigh = Convert.ToInt32(Math.Ceiling(code));
                double dRemain = code % 1;

                if (iLow > 0)
                {
                    codedvals[iLow - 1] = 1 - dRemain;
                }
                if (iLow < iHigh)
                {
                    codedvals[iHigh - 1] = dRemain;
                }
            }

            return codedvals;
        }

        /// <summary>
        /// Dispatcher for the Code method which encodes a variable number of columns with a categorical variable common method.
        /// </summary>
        /// <param name="coding">The coding method to use</param>
        /// <param name="categorycount">The total number of levels in the variable</param>
        /// <param name="category">Base-0 category key number</param>
        /// <returns>The coded values of the row</returns>
        public static IEnumerable<int> Code(VariableCodingMethod coding, int categorycount, int category)
        {
            switch (coding)
            {
                case VariableCodingMethod.Effects:
                    return Effects(categorycount, category);
                case VariableCodingMethod.DummyTail:
                    return DummyTail(categorycount, category);
                case VariableCodingMethod.DummyHead:
                    return DummyHead(categorycount, category);
                case VariableCodingMethod.DummyFull:
                    return DummyFull(categorycount, category);
                case VariableCodingMethod.None:
                    return new int[] { category };
                default:
                    throw new Exception("Invalid coding");
            }
        }

        /// <summary>
        /// Dispatcher for th GetCodedVariableLength which calculates how many output columns are needed per
        /// a categorical variable with the given method
        /// </summary>
        /// <param name="coding">The coding method to use</param>
        /// <param name="categorycount">The total number of levels in the variable</param>
        /// <returns>The number of coded columns</returns>
        public static int GetCodedVariableLength(VariableCodingMethod coding, int categorycount)
        {
            switch(coding)
            {
                case VariableCodingMethod.Effects:
                case VariableCodingMethod.DummyTail:
                case VariableCodingMethod.DummyHead:
                    return categorycount - 1;
                case VariableCodingMethod.None:
                    return 1; // the category number itself, as Code gives
                case VariableCodingMethod.DummyFull:
                    return categorycount;
                default: throw new Exception("Invalid coding");
            }
        }
    }
}
