/*
 * Reads a task filter file as a list of positive integers, kept in file order. The integers may be
 * separated by spaces, tabs or line breaks, in any mix.
 */
using System;
using System.IO;
using System.Linq;

namespace BRASATEC.Data.Legacy
{
    public class LegacyTaskFilterFileReader
    {
        #region Attributes
        public int[] IncludedTasks { get; private set; } 
        #endregion

        #region Constructors
        private LegacyTaskFilterFileReader()
        {
        }
        #endregion

        #region Public Methods
        public static LegacyTaskFilterFileReader Read(string strFile)
        {
            if (!File.Exists(strFile))
            {
                throw new FileNotFoundException(String.Format("The file '{0}' could not be located.", strFile));
            }

            string[] tokens = File.ReadAllText(strFile).Split(new char[] {' ', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            // All tokens are checked before any is converted, so a single bad token rejects the
            // file. An empty file passes and gives an empty array.
            if(!Array.TrueForAll(tokens, (s) => s.IsPositiveInteger()))
            {
                throw new Exception("A task filter file must only have positive integers.");
            }

            return new LegacyTaskFilterFileReader { IncludedTasks = tokens.Select(s => Convert.ToInt32(s)).ToArray() };
        } 
        #endregion
    }
}
