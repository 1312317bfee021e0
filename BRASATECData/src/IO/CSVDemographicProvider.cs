/*
 * Keeps demographic data in memory as an ordered list of variables and, for each respondent ID, a
 * dictionary from variable label to value, and writes it back as CSV. Open loads a file through
 * CSVDemographicFile, CreateNew starts from a variable list, and CreateFromObject copies another
 * provider. The variable-editing methods keep the respondent dictionaries' keys in step with the
 * labels, and Save writes columns in variable order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BRASATEC.Application;

namespace BRASATEC.Data.IO
{
	public class CSVDemographicProvider : IDemographicFileProvider, IDemographicProvider, IDemographicVariableInfo
	{
		#region fields

		/// <summary>
		/// Order here sets the column order in Save; stays null when CreateNew gets no variables.
		/// </summary>
		List<DemographicVariable> _variables;
		Dictionary<String, Dictionary<String, String>> _respondents=new Dictionary<String, Dictionary<String, String>>();
		CultureInfo _locale=CultureInfo.InvariantCulture;

		#endregion
		#region construction

		private CSVDemographicProvider()
		{
			DemographicsFile=String.Empty;
			RespondentIDLabel="Respondent";
		}

		public static CSVDemographicProvider CreateNew(String file, CultureInfo locale, IEnumerable<DemographicVariable> variables)
		{
			var csv=new CSVDemographicProvider(){ DemographicsFile=file, _locale=locale };
			if(variables!=null)
			{
				csv.DemographicVariables=variables;
			}
			return csv;
		}

		public static CSVDemographicProvider CreateFromObject(String file, CultureInfo locale, IDemographicProvider provider)
		{
			var csv=new CSVDemographicProvider(){ DemographicsFile=file, _locale=locale, DemographicVariables=provider.DemographicVariables };
			if(provider is IDemographicFileProvider)
			{
				csv.RespondentIDLabel=((IDemographicFileProvider)provider).RespondentIDLabel;
			}
			foreach(var id in provider.RespondentIDs)
			{
				var demo=provider.GetRespondent(id);
				csv.SetRespondent(id, demo);
			}
			return csv;
		}

		/// <summary>
		/// Reads the file twice. BuildDemographicInfo first scans it headerless to type the
		/// variables and detect a header. CSVDemographicFile.Open then reads it using that result,
		/// or hasheader when set. The variables and their labels always come from the first scan.
		/// </summary>
		public static CSVDemographicProvider Open(String file, CultureInfo locale, Boolean? hasheader, IProgressMeter progress)
		{
			var csv=new CSVDemographicProvider(){ DemographicsFile=file, _locale=locale };
			var containslabels=true;
			var variables=CSVDemographicFile.BuildDemographicInfo(file, locale, progress, ref containslabels);
			if(hasheader.HasValue)
			{
				containslabels=hasheader.Value;
			}
			var input=CSVDemographicFile.Open(file, containslabels, locale, progress);
			csv.DemographicVariables=variables;
			csv.RespondentIDLabel=input.RespondentColumnLabel;
			var labels=csv.DemographicVariables.Select(v => v.Label).ToArray();
			foreach(var id in input.RespondentIDs)
			{
				var row=input[id].Variables;
				var demo=new Dictionary<String, String>();
				for(int i=0; i<labels.Count(); i++)
				{
					// Cells map to labels by position; missing trailing cells become empty, so
					// labels Age, Gender and row "34" give Age=34, Gender="".
					demo[labels[i]]=i<row.Count() ? row[i] : String.Empty;
				}

				csv._respondents.Add(id, demo);
			}

			return csv;
		}

		#endregion
		#region public methods

		public void Save()
		{
			using(var writer=CSVFileWriter.Create(DemographicsFile, _locale))
			{
				var labels=DemographicVariables.Select(v => v.Label);
				// A header line is always written, with RespondentIDLabel first, whether or not
				// the source file had one.
				writer.AddLine(Merge(RespondentIDLabel, labels).ToArray());
				foreach(var id in RespondentIDs)
				{
					writer.AddLine(Merge(id, _respondents[id].GetValuesAsOrderedArray(labels, false)).ToArray());
				}
			}
		}

		#endregion
		#region private methods 

		/// <summary>
		/// Lazily yields a followed by each item of b, making the ID the first cell.
		/// </summary>
		private static IEnumerable<String> Merge(String a, IEnumerable<String> b)
		{
			yield return a;
			foreach(var s in b)
			{
				yield return s;
			}
		}

		#endregion
		#region IDemographicProvider Members

		public IEnumerable<DemographicVariable> DemographicVariables
		{
			get { return _variables; }
			set 
			{ 
				_variables=value.ToList();
			}
		}

		public DemographicVariable this[String label] 
		{ 
			get { return _variables.Where(v => v.Label==label).FirstOrDefault(); }
			set 
			{ 
				// Replaces only an existing variable with that label; an unknown label is ignored,
				// and respondent keys are not changed even if the new label differs.
				int i=_variables.IndexOf(v => v.Label==label);
				if(i>-1)
				{
					_variables[i]=value;
				}
			}
		}

		public void RenameVariable(string oldlabel, string newlabel)
		{
			var i=_variables.IndexOf(v => v.Label==oldlabel);
			if(i>-1)
			{
				_variables[i].Label=newlabel;
				// Update respondent dictionaries
				foreach(var id in _respondents.Keys)
				{
					if(_respondents[id].ContainsKey(oldlabel))
					{
						// Any value already stored under newlabel is overwritten.
						_respondents[id][newlabel]=_respondents[id][oldlabel];
						_respondents[id].Remove(oldlabel);
					}
				}
			}
		}

		public void AddVariable(DemographicVariable variable)
		{
			_variables.Add(variable);
			// Update respondents
			foreach(var id in _respondents.Keys)
			{
				// Each respondent gets an empty value under the new label, replacing any value it
				// had.
				_respondents[id][variable.Label]=String.Empty;
			}
		}

		public void RemoveVariable(string label)
		{
			var i=_variables.IndexOf(v => v.Label==label);
			if(i>-1)
			{
				_variables.RemoveAt(i);
				// Update respondents
				foreach(var id in _respondents.Keys)
				{
					if(_respondents[id].ContainsKey(label))
					{
						_respondents[id].Remove(label);
					}
				}
			}
		}
		public IEnumerable<String> RespondentIDs
		{
			get { return _respondents.Keys; }
		}

		/// <summary>
		/// Returns the stored dictionary itself, so edits by the caller change this provider;
		/// unknown IDs give null.
		/// </summary>
		public Dictionary<string, string> GetRespondent(string id)
		{
			if(_respondents.ContainsKey(id))
			{
				return _respondents[id];
			}
			return null;
		}

		public void SetRespondent(string id, Dictionary<string, string> demographics)
		{
			// Stores the reference without copying, adding or replacing the entry.
			_respondents[id]=demographics;
		}

		public void RenameRespondent(string oldid, string newid)
		{
			// Rebuilding in the existing enumeration order keeps the renamed respondent in its
			// place. If newid already names another respondent, whichever comes later in that
			// order replaces the other. An unknown oldid leaves the content unchanged.
			var dict=new Dictionary<String, Dictionary<String,String>>();
			foreach(var key in _respondents.Keys)
			{
				if(key==oldid)
				{
					dict[newid]=_respondents[key];
				}
				else
				{
					dict[key]=_respondents[key];
				}
			}
			_respondents=dict;
		}

		public void RemoveRespondent(string id)
		{
			if(_respondents.ContainsKey(id))
			{
				_respondents.Remove(id);
			}
		}

		#endregion
		#region IDemographicFileProvider Members

		public string DemographicsFile { get; private set; }

		public bool SupportsVariableInfo
		{
			get { return false; }
		}

		public string RespondentIDLabel { get; set; }

		#endregion
	}
}
