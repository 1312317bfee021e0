/*
 * Turns a respondent filter file into RespondentFilter objects, one per non-empty line. Each line
 * holds three tokens: a variable number, a comparator, and the value to compare against. The
 * filters are returned in file order through the Filters array.
 */
using BRASATEC.Analysis;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BRASATEC.Data.Legacy
{
    // Hands back a RespondentFilter class since that's what this file purpogedly
    // creates.
    public class LegacyRespondentFilterFileReader
    {
        #region Properties
        public RespondentFilter[] Filters
        {
            get;
            private set;
        }
        #endregion

        #region Constructors
        private LegacyRespondentFilterFileReader()
        {
        }
        #endregion

        #region Public Methods
        public static LegacyRespondentFilterFileReader Read(string strFile)
        {
            if (!File.Exists(strFile))
            {
                throw new FileNotFoundException(String.Format("The file '{0}' could not be located.", strFile));
            }

            List<RespondentFilter> filters = new List<RespondentFilter>();
            foreach (string line in File.ReadAllLines(strFile))
            {
                // Only empty lines are skipped. Every other line must tokenize to exactly three
                // tokens, or the whole read fails.
                if (!String.IsNullOrEmpty(line))
                {
                    string[] tokens = line.Tokenize();
                    if (tokens.Length != 3)
                    {
                        throw new Exception("A respondent filter file must have 3 numbers on each line.");
                    }
                    RespondentFilterComparator comparator = RespondentFilterComparator.Equal;
                    // Only ">" and "<" select a comparator. Any other middle token, such as "=",
                    // falls back to Equal.
                    if (tokens[1] == ">")
                    {
                        comparator = RespondentFilterComparator.GreaterThan;
                    }
                    else if (tokens[1] == "<")
                    {
                        comparator = RespondentFilterComparator.LessThan;
                    }
                    // Example: the line "4 > 2.5" gives variable 4, GreaterThan and compare value
                    // 2.5. The value is parsed with the invariant culture, so a decimal point is
                    // expected.
                    filters.Add(new RespondentFilter { Variable = Convert.ToInt32(tokens[0]), Comparator = comparator, CompareValue = Convert.ToDouble(tokens[2], CultureInfo.InvariantCulture) });
                }
            }

            return new LegacyRespondentFilterFileReader { Filters = filters.ToArray() };
        }
        #endregion
    }
}
