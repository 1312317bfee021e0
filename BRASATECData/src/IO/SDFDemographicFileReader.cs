/*
 * Reads a whole demographics structured data file into memory on Open. The file must have a
 * "Demographics File" section with Version 1, and one DemographicVariable is built per numbered
 * "Variable" section. Every record is then stored in a dictionary keyed by respondent ID. The file
 * is closed before Open returns, and the object then only answers queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Data.IO
{
  /// <summary>
  /// Reader for reading from demographics structured data files.
  /// </summary>
  public class SDFDemographicFileReader
  {
    private string _filename = string.Empty;
    /// <summary>
    /// Maps each respondent ID to its values, in the same order as Variables.
    /// </summary>
    private Dictionary<string, string[]> _data = new Dictionary<string, string[]>();


    private SDFDemographicFileReader() {}

    /// <summary>
    /// Open a demographics structured data file for reading.
    /// </summary>
    /// <param name="filename">Filename to open.</param>
    /// <returns>An instance of SDFDemographicFileReader reading the specified demographics structured data file.</returns>
    public static SDFDemographicFileReader Open(string filename)
    {
      SDFDemographicFileReader reader = new SDFDemographicFileReader() { _filename = filename };
      using (var sdf = StructuredDataFileReader.Open(filename, true))
      {

        // determine whether this is a demographics file
        var headers  = sdf.Headers;
        // Sections are matched by Label; a file without the descriptor section is rejected.
        var demoheader = headers.Where(h => h.Label == "Demographics File").FirstOrDefault();
        if (demoheader == null)
        {
          throw new Exception(string.Format("The file '{0}' is not a valid demographics file.", filename));
        }

        // determine the version of the file
        if (demoheader["Version"] == "1")
        {

          // read the demographic variable information
          int variablecount = Convert.ToInt32(demoheader["VariableCount"]);
          // Without RespIDLabel the label falls back to RespondentID, the writer's default too.
          if (demoheader.ContainsKey("RespIDLabel"))
            reader.RespondentIDLabel = demoheader["RespIDLabel"];
          else
            reader.RespondentIDLabel = "RespondentID";
          reader.Variables  = new DemographicVariable[variablecount];
          for(int v = 0; v < variablecount; v++)
          {
            // Variables are found by 1-based Index, so section order in the file does not matter,
            // but every index from 1 to VariableCount must exist.
            var variableheader = headers.Where(h => h.Label == "Variable" && h["Index"] == (v + 1).ToString()).FirstOrDefault();
            if (variableheader == null)
            {
              throw new Exception(string.Format("The file '{0}' is missing a variable header.", filename));
            }
            string variablelabel      = variableheader["Label"];
            var vartype               = variableheader["Type"].FromDescription<VariableDataType>();
            var categories            = new List<DemographicVariable.Category>();
            // Only these three types carry categories, keyed from 1, such as Category1Label and
            // Category1Value.
            if (vartype.IsOneOf(VariableDataType.Categorical, VariableDataType.CategoricalLogic, VariableDataType.ContinuousLogic))
            {
              int categorycount       = Convert.ToInt32(variableheader["CategoryCount"]);
              for(int c = 0; c < categorycount; c++)
              {
                string label          = variableheader[string.Format("Category{0}Label", c + 1)];
                string value          = variableheader[string.Format("Category{0}Value", c + 1)];
                categories.Add(new DemographicVariable.Category()
                {
                  Label = label,
                  Value = value,
                });
              }
            }
            reader.Variables[v] = DemographicVariable.Create(vartype, variablelabel, categories);
          }

          // read the demographic responses
          var line = sdf.ReadNextRecord();
          while (line != null)
          {
            // The first field is the ID and Subset(1) supplies the values, matching the writer,
            // which puts the ID first. A repeated ID replaces the earlier record.
            reader._data[line.First()] = line.Subset(1);
            line = sdf.ReadNextRecord();
          }
        }
        else
        {
          throw new Exception(string.Format("The file '{0}' contains an unknown version layout.", filename));
        }
      }

      // return the new object
      return reader;
    }

    /// <summary>
    /// Gets the variable information contained within the demographics structured data file.
    /// </summary>
    public DemographicVariable[] Variables { get; private set; }

    /// <summary>
    /// Gets the name of the respondent ID variable in the demographics file.
    /// </summary>
    public string RespondentIDLabel { get; private set; }

    /// <summary>
    /// Gets a collection of respondent IDs contained in the demographics structured data file.
    /// </summary>
    public IEnumerable<string> RespondentIDs => _data.Keys;

    /// <summary>
    /// Get the demographics information for the specified respondent ID.
    /// </summary>
    /// <param name="id">The respondent ID.</param>
    /// <returns>An array of strings containing the demographic variable values for the respondent.</returns>
    public string[] GetRespondent(string id)
    {
      // An unknown ID throws KeyNotFoundException from the dictionary.
      return _data[id];
    }

    /// <summary>
    /// Gets the variable information contained within the demographics structured data file.
    /// </summary>
    /// <param name="filename">Filename to open.</param>
    /// <returns>A demographic variables array containing information on</returns>
    public static DemographicVariable[] GetVariableInformation(string filename)
    {
      // Each static helper reads and parses the whole file again.
      return SDFDemographicFileReader.Open(filename).Variables;
    }

    /// <summary>
    /// Gets the respondent IDs contained within the demographics structured file.
    /// </summary>
    /// <param name="filename">Filename to open.</param>
    /// <returns>A collection of respondent ids contained in the demographics structured data file.</returns>
    public static IEnumerable<string> GetRespondentIDs(string filename)
    {
      return SDFDemographicFileReader.Open(filename).RespondentIDs;
    }
  }
}
