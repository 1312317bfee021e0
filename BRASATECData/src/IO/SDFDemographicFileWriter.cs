/*
 * Writes a demographics structured data file in the layout the reader expects. Create writes the
 * "Demographics File" descriptor and one "Variable" section per variable, and then each
 * AddRespondent call appends a record holding the ID followed by the values. Values are
 * positional, so they must follow the variable order given to Create. CreateFromSource runs the
 * whole sequence from an IDemographicProvider, and Dispose closes the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Data.IO
{
  /// <summary>
  /// Writer to create demographics structured data files.
  /// </summary>
  public class SDFDemographicFileWriter : IDisposable
  {
    private string _filename = string.Empty;
    private StructuredDataFileWriter _writer;


    private SDFDemographicFileWriter() { }
    ~SDFDemographicFileWriter() { Dispose(); }

    /// <summary>
    /// Creates a demographics structured data file.
    /// </summary>
    /// <param name="filename">Filename to create.</param>
    /// <param name="variables">Collection of demographic variables.  This is expected to be in the same order as when adding respondents.</param>
    /// <param name="respidlabel">Label name for the respondent ID field.</param>
    /// <returns>An instance of SDFDemographicFileWriter that writes to the specified demographics structured data file.</returns>
    public static SDFDemographicFileWriter Create(string filename, IEnumerable<DemographicVariable> variables, string respidlabel = "RespondentID")
    {
      SDFDemographicFileWriter writer = new SDFDemographicFileWriter() { _filename = filename, _writer = StructuredDataFileWriter.Create(filename) };

      // write the respondent demographics file descriptor header
      var fields = new Dictionary<string, string>()
      {
        { "Version", "1" },
        { "VariableCount", variables.Count().ToString() },
        { "RespIDLabel", respidlabel },
      };
      // The descriptor comes first and holds the count the reader uses to look up variable
      // sections.
      writer._writer.AddSectionHeader("Demographics File", fields);

      // write the demographic variable headers
      var variablearray = variables.ToArray();
      for (int v = 0; v < variablearray.Length; v++)
      {
        // The dictionary is reused, so it is cleared to keep category keys from the previous
        // variable out of this one.
        fields.Clear();
        // Index is 1-based, matching the reader's lookup.
        fields["Index"] = (v + 1).ToString();
        fields["Label"] = variablearray[v].Label;
        fields["Type"] = variablearray[v].VariableType.ToString();
        // The reader reads CategoryCount label/value pairs, numbered from 1, for exactly these
        // three types.
        if (variablearray[v].VariableType.IsOneOf(VariableDataType.Categorical, VariableDataType.CategoricalLogic, VariableDataType.ContinuousLogic))
        {
          fields["CategoryCount"] = variablearray[v].Categories.Length.ToString();
          for (int i = 0; i < variablearray[v].Categories.Length; i++)
          {
            fields[string.Format("Category{0}Label", i + 1)] = variablearray[v].Categories[i].Label;
            fields[string.Format("Category{0}Value", i + 1)] = variablearray[v].Categories[i].Value;
          }
        }
        writer._writer.AddSectionHeader("Variable", fields);
      }

      // return the writer
      return writer;
    }

    /// <summary>
    /// Creates a demographics structured data file from a demographic provider.
    /// </summary>
    /// <param name="filename">Filename to create.</param>
    /// <param name="source">Source of the demographics information.</param>
    /// <param name="includevariables">Flags, one per variable, telling whether to include the variable; all variables are included if null.</param>
    public static void CreateFromSource(string filename, IDemographicProvider source, bool[] includevariables = null)
    {
      // Without flags every variable is kept; with flags, Where reads includes[i] by position, so
      // the array needs an entry for each variable.
      bool[] includes   = includevariables ?? Enumerable.Repeat(true, source.DemographicVariables.Count()).ToArray();
      var variables     = source.DemographicVariables.Where((v, i) => includes[i]);
      // labels follows the filtered variables, so each record's values line up with the variable
      // sections just written.
      var labels        = variables.Select(v => v.Label);
      string respidlabel = "RespondentID";
      if (source is IDemographicFileProvider)
      {
        respidlabel     = ((IDemographicFileProvider)source).RespondentIDLabel;
      }
      using(var writer = Create(filename, variables, respidlabel))
      {
        foreach (var id in source.RespondentIDs)
        {
          var respondent  = source.GetRespondent(id);
          // Respondents for which the source returns null are skipped.
          if (respondent != null)
          {
            var resps     = respondent.GetValuesAsOrderedArray(labels, false);
            writer.AddRespondent(id, resps);
          }
        }
      }
    }


    /// <summary>
    /// Saves a respondent's demographic responses.
    /// </summary>
    /// <param name="id">The respondent's ID to save.</param>
    /// <param name="fields">Array of fields containing the responses to be saved.  This must correspond to the order of the variables when the file was created.</param>
    public void AddRespondent(string id, IEnumerable<string> fields)
    {
      // The ID goes to position 0, ahead of the values; the reader keys records by their first
      // field.
      List<string> copy = fields.ToList();
      copy.Insert(0, id);
      _writer.AddRecord(copy);
    }

    #region IDisposable Members

    /// <summary>
    /// Closes the demographics structured data file.
    /// </summary>
    public void Close() { Dispose(); }

    /// <summary>
    /// Disposes of all internal resources, closing the demographics structured data file.
    /// </summary>
    public void Dispose()
    {
      if(_writer != null)
      {
        _writer.Dispose();
        _writer = null;
      }
    }

    #endregion
  }
}
