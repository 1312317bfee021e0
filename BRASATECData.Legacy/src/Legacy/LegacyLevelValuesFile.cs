/*
 * Reads and writes level values files, stored as pairs of a label line and a line of
 * space-separated values. The reader walks the lines two at a time until it meets an empty label
 * line or the end of the file. It collects labels and value arrays in parallel. The two writer
 * overloads emit the same layout, from an IAttributeInfo or from parallel arrays. Both directions
 * use the invariant culture, so a written file parses back to the same numbers under any locale.
 */
using BRASATEC.Data.Conjoint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BRASATEC.Data.Legacy
{
    // Structure of a level values file
    // AttributeLabel
    // LevelValue1 LevelValue2 ... (all on one line)
    // repeat ad nauseum
    public class LegacyLevelValuesFile
    {
        #region File Filter
        /// <summary>
        /// Filter and extension strings for the .val format. This class does no reading or writing
        /// itself.
        /// </summary>
        public static readonly string FileFilter = "Level Values File (*.val)|*.val";
        public static readonly string FileExtension = ".val";
        #endregion
    }

    // Reads a level values file into data structures.
    public class LegacyLevelValuesFileReader 
    {
        #region Constructors
        private LegacyLevelValuesFileReader()
        {
        }
        #endregion

        #region Attributes
        public string[] AttributeLabels { get; private set; }
        public double[][] LevelValues { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Example: the lines "Price", "1.5 2 3", "Size", "10 20" give the labels Price and Size
        /// with the values [1.5, 2, 3] and [10, 20].
        /// </summary>
        public static LegacyLevelValuesFileReader Read(string strFile)
        {
            if (!File.Exists(strFile))
            {
                throw new FileNotFoundException(String.Format("The file '{0}' could not be located.", strFile));
            }

            List<string> attLabels = new List<string>();
            List<double[]> attLevelValues = new List<double[]>();

            // Read the whole thing in - they're small files
            string[] strLines = File.ReadAllLines(strFile);

            // Each attribute is two lines
            for (int iLine = 0; iLine < strLines.Length; iLine += 2)
            {
                // Look for the break when a blank line occurs
                if (String.IsNullOrEmpty(strLines[iLine]))
                {
                    // Only a truly empty line ends the list. A line holding just spaces is taken
                    // as a label.
                    break;
                }

                attLabels.Add(strLines[iLine]);
                if (iLine + 1 >= strLines.Length || String.IsNullOrEmpty(strLines[iLine + 1]))
                {
                    throw new Exception(String.Format("The level values are missing on line {0}.", iLine + 2));
                }
                string[] levels = strLines[iLine + 1].Tokenize();
                // Every token must parse as an invariant-culture number before any is converted,
                // so one bad token rejects the whole line.
                if (!Array.TrueForAll(levels, (s) => s.IsNumber(System.Globalization.CultureInfo.InvariantCulture, false)))
                {
                    throw new Exception(String.Format("The level values on line {0} cannot be converted to numbers.", iLine + 2));
                }
                attLevelValues.Add(levels.Select(s => Convert.ToDouble(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray());
            }

            return new LegacyLevelValuesFileReader { AttributeLabels = attLabels.ToArray(), LevelValues = attLevelValues.ToArray() };
        }
        #endregion
    }

    public static class LegacyLevelValuesFileWriter
    {
        #region Public Methods
        /// <summary>
        /// Overwrites any existing file and writes UTF-8. It emits one label line and one value
        /// line per attribute, which is the layout the reader expects.
        /// </summary>
        public static void Create(string strFile, IAttributeInfo attinfo)
        {
            using (StreamWriter writer = new StreamWriter(strFile, false, System.Text.Encoding.UTF8))
            {
                for (int iAttribute = 0; iAttribute < attinfo.AttributeCount; iAttribute++)
                {
                    writer.WriteLine(attinfo.GetAttributeLabel(iAttribute));
                    writer.WriteLine(string.Join(" ", attinfo.GetAttributeLevelValues(iAttribute, false).Select(l => l.ToString(System.Globalization.CultureInfo.InvariantCulture))));
                }
            }
        }

        /// <summary>
        /// The row count comes from the label array, so aadLevelValues needs at least as many rows
        /// as there are labels.
        /// </summary>
        public static void Create(string strFile, string[] astrAttributeLabels, double[][] aadLevelValues)
        {
            using (StreamWriter writer = new StreamWriter(strFile, false, System.Text.Encoding.UTF8))
            {
                for (int iAttribute = 0; iAttribute < astrAttributeLabels.Length; iAttribute++)
                {
                    writer.WriteLine(astrAttributeLabels[iAttribute]);
                    writer.WriteLine(string.Join(" ", aadLevelValues[iAttribute].Select(l => l.ToString(System.Globalization.CultureInfo.InvariantCulture))));
                }
            }
        } 
        #endregion
    }
}
