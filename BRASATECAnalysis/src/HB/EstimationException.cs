/*
 * Exception carrying an EstimationResult alongside its message; Result is set only by the
 * constructor.
 */
using System;

namespace BRASATEC.Analysis.HB
{
    public class EstimationException : Exception
    {
        public EstimationResult Result { get; private set; }

        public EstimationException(string message, EstimationResult result)
            : base(message)
        {
            Result = result;
        }
    }
}
