using System.Linq;

namespace BRASATEC
{
    /// <summary>
    /// Helper methods chars, strings, and string builders
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Determines if a string ends with a digit.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool EndsWithDigit(this string str)
        {
            return str.Length > 0 && char.IsDigit(str[str.Length - 1]);
        }

        /// <summary>
        /// Appends a new line after appending the extended formatted string
        /// </summary>
        /// <param name="strb"></param>
        /// <param name="str"></param>
        /// <param name="parameters"></param>
        public static void AppendLine(this System.Text.StringBuilder strb, string str, params object[] parameters)
        {
            strb.AppendFormat(str, parameters);
            strb.AppendLine();
        }

        /// <summary>
        /// Creates an empty string if the source is null, otherwise create a copy of the string
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string SafeCopy(string str)
        {
            if (str == null)
            {
                return string.Empty;
            }
            else
            {
                return string.Copy(str);
            }
        }

        /// <summary>
        /// Copies a string
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Copy(this string str)
        {
            return string.Copy(str);
        }

        /// <param name="source"></param>
        /// <param name="str"></param>
        /// <param name="comp"></param>
        /// <returns></returns>
        public static bool Contains(this string source, string str, System.StringComparison comp)
        {
            return source.IndexOf(str, comp) >= 0;
        }

        /// <summary>
        /// Tokenizes a string by splitting by spaces and tabs.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string[] Tokenize(this string str)
        {
            return str.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Tokenizes a string by splitting on a given character.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="ch"></param>
        /// <param name="chars"></param>
        /// <returns></returns>
        public static System.Collections.Generic.IEnumerable<string> Tokenize(this string str, char ch, params char[] chars)
        {
            System.Collections.Generic.List<char> list = new System.Collections.Generic.List<char>(chars) { ch };
            return str.Split(list.ToArray(), System.StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Removes quotes at the beginning and end of the string, if they exist.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Unquote(this string str)
        {
            if (str.Length >= 2 && str.StartsWith("\"") && str.EndsWith("\""))
                return str.Substring(1, str.Length - 2);

            return str;
        }

        /// <summary>
        /// Determines if a string is an integer.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsInteger(this string str)
        {
            try
            {
                int j;
                return int.TryParse(str, out j);
            }
            catch
            {
                return false;
            }
        }

        public static bool IsPositiveInteger(this string str)
        {
            try
            {
                int j;
                if (int.TryParse(str, out j))
                    return j >= 0;
                return false;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsIntegerGreaterThanZero(this string str)
        {
            try
            {
                int j;
                if (int.TryParse(str, out j))
                    return j > 0;
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <param name="str"></param>
        /// <param name="allowextraformatting">Implies AllowThousands and AllowCurrencySymbols</param>
        /// <returns></returns>
        public static bool IsNumber(this string str, System.Globalization.CultureInfo locale, bool allowextraformatting = false)
        {
            System.Globalization.NumberStyles numericstyle = System.Globalization.NumberStyles.Float;
            if (allowextraformatting)
            {
                numericstyle |= System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowCurrencySymbol;
            }
            return IsNumber(str, locale, numericstyle);
        }

        /// <summary>
        /// Determines if a string is a number using a given locale and numberic style.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="numericstyle"></param>
        /// <returns></returns>
        public static bool IsNumber(this string str, System.Globalization.CultureInfo locale, System.Globalization.NumberStyles numericstyle)
        {
            try
            {
                double j;
                return double.TryParse(str, numericstyle, locale, out j);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Removes Unix, Mac, and Windows breaks from the string and replaces them with spaces.
        /// </summary>
        public static string StripReturns(this string str)
        {
            return str.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
        }

        /// <summary>
        /// Removes any substrings in the list of substrings and returns the resulting string.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static string StripAll(this string str, params string[] parameters)
        {
            string tmpstr = Copy(str);
            foreach (string parameter in parameters)
            {
                tmpstr = tmpstr.Replace(parameter, "");
            }
            return tmpstr;
        }

        /// <summary>
        /// Removes any characters in the list of characters and returns the resulting string.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static string StripAll(this string str, params char[] parameters)
        {
            string tmpstr = Copy(str);

            foreach (char parameter in parameters)
            {
                tmpstr = tmpstr.Replace(parameter.ToString(), "");
            }

            return tmpstr;
        }

        /// <summary>
        /// Replcaes the word defined in oldword with newword.
        /// Characters are considered boundaries if they are a tab, space, or local list seperator.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="oldword"></param>
        /// <param name="newword"></param>
        /// <param name="locale"></param>
        /// <param name="additionalboundaries"></param>
        /// <returns></returns>
        public static string ReplaceWord(this string source, string oldword, string newword, System.Globalization.CultureInfo locale, params char[] additionalboundaries)
        {
            string tmpstr = Copy(source);
            char[] boundaries = new char[] { ' ', '\t', '"', locale.TextInfo.ListSeparator[0] };
            if (additionalboundaries != null)
            {
                boundaries = boundaries.Concat(additionalboundaries).ToArray();
            }
            int index = tmpstr.IndexOf(oldword);
            while (index > -1)
            {
                bool before = true;
                if (index > 0)
                {
                    before = boundaries.Contains(tmpstr[index - 1]);
                }

                bool after = true;
                if (index + oldword.Length <= tmpstr.Length - 1)
                {
                    after = boundaries.Contains(tmpstr[index + oldword.Length]);
                }

                if (before && after)
                {
                    string start = tmpstr.Substring(0, index);
                    string end = tmpstr.Substring(index + oldword.Length);
                    tmpstr = start + newword + end;
                    index = start.Length + newword.Length - 1;
                }

                index = tmpstr.IndexOf(oldword, index + 1);
            }
            return tmpstr;
        }

        /// <summary>
        /// Determines if a string is an alphnumeric string
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsAlphaNumeric(this string str)
        {
            return str.All(char.IsLetterOrDigit);
        }

        /// <summary>
        /// Performs a String.Trim on a string even if it's null
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string SafeTrim(this string str)
        {
            if (str == null)
            {
                return null;
            }
            else
            {
                return str.Trim();
            }
        }

        /// <summary>
        /// Determines if a given string contains any of the strings in the given params array
        /// </summary>
        /// <param name="str"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static bool ContainsAny(this string str, params string[] parameters)
        {
            return parameters.Any((p) => { return str.Contains(p); });
        }

        /// <summary>
        /// Determines if a given string contains any of the characters in the given character array
        /// </summary>
        /// <param name="str"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static bool ContainsAny(this string str, params char[] parameters)
        {
            return parameters.Any((char p) => { return str.Contains(p); });
        }

        /// <summary>
        /// Determines the index of the first string given that is found in the string
        /// </summary>
        /// <param name="str"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static int IndexOfAny(this string str, params string[] parameters)
        {
            foreach (string parameter in parameters)
            {
                int index = str.IndexOf(parameter);
                if (index > -1)
                {
                    return index;
                }
            }
            return -1;
        }

        /// <param name="str"></param>
        /// <returns></returns>
        public static string ToBase64(this string str)
        {
            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
        }

        /// <param name="str"></param>
        /// <returns></returns>
        public static string FromBase64(this string str)
        {
            return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(str));
        }
    }
}
