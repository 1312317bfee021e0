using System;
using System.Linq;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Fixes calibration concepts utilities prior to purchase likelihood simulation
    /// Assumes Logit purchase likelihood model
    /// </summary>
    public static class UtilityCalibrate
    {
        /// <summary>
        /// Calibrate the simulation model from calibration concept utilities/responses (Logit model).
        /// Uses ordinary least squares to fit linear model: response = intercept + coefficient * utility
        /// </summary>
        /// <param name="adConceptUtilities">Calibration concept utilities</param>
        /// <param name="adConceptResponses">Calibration concept responses</param>
        /// <param name="dIntercept">Intercept calculated by regression</param>
        /// <param name="dCoefficient">Coefficient calculated by regression</param>
        /// <param name="dCorrelation">Correlation coefficient</param>
        /// <returns>Calibration regression result</returns>
        public static bool Calibrate(double[] adConceptUtilities, double[] adConceptResponses,
            ref double dIntercept, ref double dCoefficient, ref double dCorrelation)
        {
            if (adConceptUtilities.Length != adConceptResponses.Length)
                throw new Exception("The number of calibration utilities does not equal the number of calibration responses.");

            int iNConcepts = adConceptUtilities.Length;

            if (iNConcepts == 0)
            {
                dIntercept = 0;
                dCoefficient = 1;
                dCorrelation = -1;
                return false;
            }

            dIntercept = 0;
            dCoefficient = 0;
            dCorrelation = 0;

            double dSumX = 0;
            double dSumY = 0;
            double dSumXX = 0;
            double dSumYY = 0;
            double dSumXY = 0;

            for (int i = 0; i < iNConcepts; i++)
            {
                double dProb = adConceptResponses[i];    //  truncate at limits
                if (dProb < .05) dProb = 0.05;
                if (dProb > .95) dProb = .95;

                //  apply ln(p/(1-p)) transform to responses
                dProb = Math.Log(dProb / (1 - dProb));

                //  accumulate sums
                dSumX += adConceptUtilities[i];
                dSumY += dProb;
                dSumXX += adConceptUtilities[i] * adConceptUtilities[i];
                dSumYY += dProb * dProb;
                dSumXY += adConceptUtilities[i] * dProb;
            }

            dSumXY -= ((dSumX * dSumY) / iNConcepts);
            dSumXX -= ((dSumX * dSumX) / iNConcepts);
            dSumYY -= ((dSumY * dSumY) / iNConcepts);

            //  normalize means
            dSumX /= iNConcepts;
            dSumY /= iNConcepts;

            //  calculate coefficient and intercept
            if (dSumXX > 0)
                dCoefficient = dSumXY / dSumXX;

            dIntercept = (dSumY - dCoefficient * dSumX);

            //  calculate correlation
            if ((dSumXX * dSumYY) > 0)
                dCorrelation = dSumXY / Math.Sqrt(dSumXX * dSumYY);

            //  make sure coefficient is not too small 
            if (dCoefficient < .01)
            {
                dCoefficient = .01;
                dIntercept = (dSumY - dCoefficient * dSumX); // the intercept goes with the raised coefficient
            }

            return true;
        }

        /// <summary>
        /// Calibrate a single respondent's utilities (Logit model)
        /// </summary>
        /// <param name="adConceptUtilities">Calibration concepts utilities</param>
        /// <param name="adConceptResponses">Calibration concepts responses</param>
        /// <param name="iNumAttributes">Number of attributes</param>
        /// <param name="adUtilities">Utilites for respondent to calibrate (OUTPUT)</param>
        /// <param name="dCorrelation">part-worth correlation (like R-squared)</param>
        /// <returns>true on success, false on error (Concepts utilities or responses arrays are empty)</returns>
        public static bool CalibrateUtilities(double[] adConceptUtilities, double[] adConceptResponses,
            int iNumAttributes, ref double[] adUtilities, ref double dCorrelation)
        {
            if (adConceptUtilities.Length != adConceptResponses.Length)
                throw new Exception("The number of calibration utilities does not equal the number of calibration responses.");

            if (adConceptUtilities.Length == 0)
            {
                dCorrelation = -1;
                return false;
            }

            double dIntercept = 0;
            double dSlope = 0;
            
            //  calibrate the respondent
            Calibrate(adConceptUtilities, adConceptResponses, ref dIntercept, ref dSlope, ref dCorrelation);

            //  multiply each utility by the coefficient
            for (int i = 0; i < adUtilities.Length; i++)
            {
                adUtilities[i] *= dSlope;

                //  add intercept share to each utility
                if (iNumAttributes > 0)
                    adUtilities[i] += (dIntercept / iNumAttributes);
            }

            return true;
        }
    }
}
