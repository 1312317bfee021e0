/*
 * Base for structured data files, whose sections are label-named sets of string key/value fields.
 */
using System.Collections.Generic;

namespace BRASATEC.Data.IO
{
  /// <summary>
  /// Class representing a structured data file with named series of columns and rows and special header.
  /// </summary>
  public abstract class StructuredDataFile
  {
    protected StructuredDataFile() { }

    /// <summary>
    /// Class representing a header section in a structured data file.
    /// </summary>
    public class SectionHeader : Dictionary<string, string>
    {
      /// <summary>
      /// Names the kind of section, such as Variable; the entries hold its fields.
      /// </summary>
      public string Label { get; set; }

      public SectionHeader() { }
    }
  }
}
