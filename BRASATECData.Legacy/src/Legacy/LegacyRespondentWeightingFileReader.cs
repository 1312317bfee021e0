using System;
using System.IO;

namespace BRASATEC.Data.Legacy
{
    // Reads a respondent weighting file into data structures.
    public static class LegacyRespondentWeightingFileReader
    {
        #region Methods
        // Return the weighting variable index.  If no variable whatsoever was
        // specified, return -1.
        public static int Read(string strFile)
        {
            // Basic error checking
            if (!File.Exists(strFile))
            {
                throw new FileNotFoundException(String.Format("The file '{0}' could not be located.", strFile));
            }

            int weightVar = -1;
            string strTrimmed = File.ReadAllText(strFile).Trim();
            if (!String.IsNullOrEmpty(strTrimmed))
            {
                if (!strTrimmed.IsPositiveInteger())
                {
                    throw new Exception("A respondent weighting file must have a single positive integer.");
                }
                weightVar = Convert.ToInt32(strTrimmed);
            }

            return weightVar;
        }
        #endregion
    }
}
