/*
 * Holds demographics in memory for editing: an ordered list of variables and, per respondent ID, a
 * dictionary from variable label to value. Open fills both through SDFDemographicFileReader,
 * turning each positional record into a label-keyed dictionary. CreateNew and CreateFromObject
 * start instead from a variable list or from another provider. Variable edits keep respondent keys
 * in step with labels, and Save rewrites the whole file through
 * SDFDemographicFileWriter.CreateFromSource, taking values in variable order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Data.IO
{
  /// <summary>
  /// Provider of demographics information from a demographics structured data file.
  /// </summary>
  public class SDFDemographicProvider : IDemographicFileProvider, IDemographicProvider, IDemographicVariableInfo
  {
    /// <summary>
    /// The list order sets the order of values in saved records.
    /// </summary>
    private List<DemographicVariable> _variables = new List<DemographicVariable>();
    /// <summary>
    /// The outer key is the respondent ID and the inner key the variable label; a value is saved
    /// only under a label found in _variables.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> _respondents = new Dictionary<string, Dictionary<string, string>>();


    private SDFDemographicProvider()
    {
      DemographicsFile = string.Empty;
      RespondentIDLabel = "RespondentID";
    }


    /// <summary>
    /// Create a new demographic file provider.
    /// </summary>
    /// <param name="file">File name to create.</param>
    /// <param name="variables">Collection of variables that will be queried for during the creation of a survey.</param>
    /// <returns>An instance of SDFDemographicProvider that can read and write demographics from and to the specified demographics file.</returns>
    public static SDFDemographicProvider CreateNew(string file, IEnumerable<DemographicVariable> variables)
    {
      SDFDemographicProvider manager = new SDFDemographicProvider()
      {
        DemographicsFile = file,
      };

      // create the variables
      if (variables != null)
      {
        // A null list leaves the empty default.
        manager.DemographicVariables = variables;
      }

      // return the new object
      return manager;
    }

    /// <summary>
    /// Create a new demographic file provider from another provider.
    /// </summary>
    /// <param name="file">File name to create.</param>
    /// <param name="provider">Provider to be cloned.  This can be another demographics file provider.</param>
    /// <returns>An instance of SDFDemographicProvider that can read and write demographics from and to the specified demographics file.</returns>
    public static SDFDemographicProvider CreateFromObject(string file, IDemographicProvider provider)
    {
      SDFDemographicProvider newProvider = new SDFDemographicProvider()
      {
        DemographicsFile = file,
        DemographicVariables = provider.DemographicVariables,
      };
      // Only a file provider has a respondent ID label to carry over; otherwise RespondentID
      // stays.
      if( provider is IDemographicFileProvider )
      {
        newProvider.RespondentIDLabel = ((IDemographicFileProvider)provider).RespondentIDLabel;
      }
      foreach (string id in provider.RespondentIDs)
      {
        var responses = provider.GetRespondent(id);
        // SetRespondent keeps the dictionary object it is given rather than copying it.
        newProvider.SetRespondent(id, responses);
      }
      return newProvider;
    }

    /// <summary>
    /// Opens an existing demographics structured data file.
    /// </summary>
    /// <param name="file">File name to open.</param>
    /// <returns>An instance of SDFDemographicProvider that can read and write demographics from and to the specified demographics file.</returns>
    public static SDFDemographicProvider Open(string file)
    {
      SDFDemographicProvider manager = new SDFDemographicProvider()
      {
        DemographicsFile = file
      };
      var reader = SDFDemographicFileReader.Open(file);

      // load the variable labels
      manager.DemographicVariables  = reader.Variables;
      manager.RespondentIDLabel     = reader.RespondentIDLabel;
      // Records are positional, so the nth value is stored under the nth variable's label; every
      // record must hold at least as many values as there are variables.
      var varids            = manager.DemographicVariables.Select(v => v.Label).ToArray();

      // load the respondents
      foreach (var id in reader.RespondentIDs)
      {
        var valarr          = reader.GetRespondent(id);
        var valdict = new Dictionary<string, string>();
        for (int v = 0; v < varids.Count(); v++)
        {
          valdict[varids[v]] = valarr[v];
        }
        manager._respondents.Add(id, valdict);
      }

      // return the new demographics manager
      return manager;
    }

    /// <summary>
    /// Save any changes to a demographics structured data file.
    /// </summary>
    public void Save()
    {
      // Replaces the file's contents with every variable and respondent; RespondentIDLabel is
      // carried over because this class is an IDemographicFileProvider.
      SDFDemographicFileWriter.CreateFromSource(DemographicsFile, this);
    }

    #region IDemographicProvider Member

    /// <summary>
    /// Get or set the collection of demographic variables.
    /// </summary>
    public IEnumerable<DemographicVariable> DemographicVariables
    {
      get
      {
        return _variables;
      }
      set
      {
        // Copies the sequence into a new list, so later changes to the source collection are not
        // seen, though the variable objects are shared.
        _variables = value.ToList();
      }
    }

    /// <summary>
    /// Get or set a demographic variable by its label.
    /// </summary>
    /// <param name="label">Variable label to access.</param>
    /// <returns>The demographic variable information that matches the specified label if getting; otherwise, sets the variable that matches the specified label.</returns>
    public DemographicVariable this[string label]
    {
      get
      {
        return _variables.Where(v => v.Label == label).FirstOrDefault();
      }
      set
      {
        // Only an existing label is replaced, and nothing is added when none matches. Respondent
        // values stay keyed by label and are not moved here, so a replacement with another label
        // leaves them under the old one.
        int index = _variables.IndexOf(v => v.Label == label);
        if (index > -1)
        {
          _variables[index] = value;
        }
      }
    }

    /// <summary>
    /// Changes the label on the variable object and moves each respondent's value from the old key
    /// to the new one, overwriting any value already under newlabel.
    /// </summary>
    public void RenameVariable(string oldlabel, string newlabel)
    {
      int index = _variables.IndexOf(v => v.Label == oldlabel);
      // Renaming to the same label changes nothing; moving a value onto itself would remove it.
      if (index > -1 && newlabel != oldlabel)
      {
        _variables[index].Label = newlabel;
        // Only inner dictionaries change, so enumerating the outer keys stays valid.
        foreach (var respondent in _respondents.Keys)
        {
          if (_respondents[respondent].ContainsKey(oldlabel))
          {
            _respondents[respondent][newlabel] = _respondents[respondent][oldlabel];
            _respondents[respondent].Remove(oldlabel);
          }
        }
      }
    }

    /// <summary>
    /// The new variable goes last in save order, and every existing respondent gets an empty value
    /// for it.
    /// </summary>
    public void AddVariable(DemographicVariable variable)
    {
      _variables.Add(variable);
      foreach (var respondent in _respondents.Keys)
      {
        _respondents[respondent][variable.Label] = string.Empty;
      }
    }

    /// <summary>
    /// Removes a variable from the demographics file manager.
    /// </summary>
    /// <param name="label">The label of the variable to remove.</param>
    public void RemoveVariable(string label)
    {
      int index = _variables.IndexOf(v => v.Label == label);
      if(index > -1)
      {
        // Removing the variable and its values together keeps saved records aligned.
        _variables.RemoveAt(index);
        foreach (var respondent in _respondents.Keys)
        {
          if (_respondents[respondent].ContainsKey(label))
          {
            _respondents[respondent].Remove(label);
          }
        }
      }
    }

    /// <summary>
    /// Gets the collection of respondent IDs.
    /// </summary>
    public IEnumerable<string> RespondentIDs => _respondents.Keys;

    /// <summary>
    /// Looks up a respondent by identification.
    /// </summary>
    /// <param name="id">Identification string of the respondent.</param>
    /// <returns>A dictionary with variable labels as keys and demographic responses as values.</returns>
    public Dictionary<string, string> GetRespondent(string id)
    {
      // Returns the stored dictionary itself, so a caller's edits change this provider's data; an
      // unknown ID gives null.
      if(_respondents.ContainsKey(id))
      {
        return _respondents[id];
      }
      return null;
    }

    public void SetRespondent(string id, Dictionary<string, string> demographics)
    {
      _respondents[id] = demographics;
    }

    public void RenameRespondent(string oldid, string newid)
    {
      // A new dictionary is built because keys cannot be added or removed while Keys is
      // enumerated. If newid already exists, the entry enumerated later ends up under newid; if
      // oldid is absent the contents are unchanged.
      var updated       = new Dictionary<string, Dictionary<string, string>>();
      foreach (var id in _respondents.Keys)
      {
        if (id == oldid)
          updated[newid]  = _respondents[id];
        else
          updated[id]     = _respondents[id];
      }
      _respondents      = updated;
    }

    /// <summary>
    /// Removes a respondent from the demographics file manager.
    /// </summary>
    /// <param name="id">The respondent ID to remove.</param>
    public void RemoveRespondent(string id)
    {
      if(_respondents.ContainsKey(id))
      {
        _respondents.Remove(id);
      }
    }

    #endregion

    #region Demographics File Member

    /// <summary>
    /// Gets the full path to the demographics file.
    /// </summary>
    public string DemographicsFile { get; private set; }

    #endregion


    #region IDemographicVariableInfo Member
    /// <summary>
    /// Gets whether the demographic file provider contains variable information.
    /// </summary>
    public bool SupportsVariableInfo
    {
      // Always true, since variables are loaded with the file.
      get { return true; }
    }

    #endregion


    #region IDemographicFileProvider Member

    /// <summary>
    /// Gets or sets the name of the respondent ID variable in the demographics file.
    /// </summary>
    public string RespondentIDLabel { get; set; }

    #endregion
  }
}
