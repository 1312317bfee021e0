using System;
using System.Text;
using System.IO;
using System.Globalization;
using LumenWorks.Framework.IO.Csv;
using BRASATEC.Data.IO;

namespace BRASATEC.Data
{
    /// <summary>
    /// Provides a method for converting CSV files containing numbers to a different format based
    /// on the appropriate numeric format for another culture.
    /// </summary>
    public static class CSVCultureConverter
    {
        /// <summary>
        /// Converts a CSV file containing numbers to a different format base on the numeric format 
        /// for another culture.  This utility can be used to write CSV files such that they contain 
        /// '.' characters instead of ',' characters for a locale that uses ',' instead of '.' as  its 
        /// numeric decimal separator.  It can be useful when passing CSV files containing numbers to 
        /// programs that can read CSVs and do something with the numbers.
        /// </summary>
        /// <param name="strSource">The source file to read and convert.</param>
        /// <param name="localeSource">The locale to use when parsing numbers.</param>
        /// <param name="strDest">The file name in which to save the converted CSV file.</param>
        /// <param name="localeDest">The locale to use when writng numbers.</param>
        public static void Convert(string strSource, CultureInfo localeSource, string strDest, CultureInfo localeDest)
        {
            using (CsvReader csv = new CsvReader(new StreamReader(strSource), false, localeSource.TextInfo.ListSeparator[0]))
            using (StreamWriter writer = new StreamWriter(strDest, false, Encoding.UTF8))
            {
                string strNewSeparator = localeDest.TextInfo.ListSeparator;
                while (csv.ReadNextRecord())
                {
                    for (int i = 0; i < csv.FieldCount; ++i)
                    {
                        if (i != 0)
                            writer.Write(strNewSeparator);

                        try
                        {
                            if (!String.IsNullOrWhiteSpace(csv[i]))
                            {
                                double d = Double.Parse(csv[i], localeSource);
                                writer.Write(d.ToString(localeDest));
                            }
                        }
                        catch
                        {
                            // Write the string as a field of the destination culture, quoted where it
                            // holds its separator or a quote, as CSVFileWriter writes it.
                            writer.Write(CSVFile.FormatField(csv[i], localeDest));
                        }
                    }
                    writer.WriteLine();
                }
            }
        }
    }
}
