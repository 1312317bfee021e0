/*
 * Loads a delimited demographic file into memory, keyed by the first cell of each row, and works
 * out a type for each of the other columns. The private constructor, called through Open, reads
 * rows with CSVFileReader and fills the label list and respondent dictionary that the properties
 * read. Analyze summarises a file through Open, and GetVariableLabels inspects only the first row.
 * BuildDemographicInfo reads the file without a header, decides whether the first row holds
 * labels, and classifies each column as text, continuous or categorical.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BRASATEC.Application;

namespace BRASATEC.Data.IO
{
	public class CSVDemographicFile
	{
		#region props

		public static string FileFilter
		{
			get { return CSVFile.FileFilter; }
		}

		public string FileName { get; } = String.Empty;
		public string RespondentColumnLabel { get; } = "Respondent";
		/// <summary>
		/// In headerless mode the constructor fills _labels with generated names, so this is true
		/// whenever the first row has at least two cells.
		/// </summary>
		public bool HasLabels
		{
			get { return _labels.Count > 0; }
		}
		public Int32 VariableCount 
		{
			get 
			{
				// Rows can differ in length, so this is the widest row's cell count after the ID;
				// the empty check keeps Max from throwing on no rows.
				if(_respondents.Count()==0)
				{
					return 0;
				}
				return _respondents.Values.Select(x => x.VariableCount).Max();
			}
		}
		public Int32 RespondentCount
		{
			get { return _respondents.Count; }
		}
		public String[] VariableLabels
		{
			get 
			{ 
				if(_labels.Count>0) 
				{
					return _labels.ToArray();
				}
				// Generated names start at 1: a widest row of three cells after the ID gives
				// Variable1, Variable2 and Variable3.
				String[] retValue=new String[VariableCount];
				for(int i=0; i<VariableCount; i++) 
				{
					retValue[i]=String.Format("Variable{0}", i+1);
				}
				return retValue;
			}
		}
		public IEnumerable<String> RespondentIDs
		{
			get { return _respondents.Keys;}
		}
		public RespondentDemographicInfo this[String strRespID]
		{
			get 
			{
				RespondentDemographicInfo info;
				if(_respondents.TryGetValue(strRespID, out info))
				{
					return info;
				}
				return null;
			}
		}

		#endregion

		#region fields

		List<String> _labels=new List<String>();
		/// <summary>
		/// Keyed by each row's first cell; Add throws on a repeated ID, which the constructor
		/// reports as a duplicate.
		/// </summary>
		Dictionary<String, RespondentDemographicInfo> _respondents=new Dictionary<String, RespondentDemographicInfo>();

		#endregion
		
		#region class RespondentDemographicInfo

		public class RespondentDemographicInfo 
		{
			public String RespondentID { get; private set; }
			public string[] Variables { get; private set; }
			public int VariableCount 
			{
				get 
				{
					return Variables == null ? 0 : Variables.Length;
				}
			}

			internal RespondentDemographicInfo(String id, String[] variables)
			{
				RespondentID=id;
				Variables=variables;
			}
		}

		#endregion
		#region construction

		private CSVDemographicFile(String strFile, Boolean headerrow, System.Globalization.CultureInfo locale, IProgressMeter progress)
		{
			try
			{
				FileName=strFile;
				using(CSVFileReader reader=CSVFileReader.Open(strFile, locale))
				{
					if(progress!=null)
					{
						progress.EnableVisualProgress(false);
						progress.EnableCancel(true);
						progress.Begin();
					}
					// Counts file rows read so far, header included, for the error messages below.
					Int32 line=1;
					String[] row=reader.ReadLine();

					if(headerrow)
					{
						RespondentColumnLabel=row.First();
						_labels=row.Subset(1).ToList();
						row=reader.ReadLine();
						++line;
					}
					else
					{
						// Without a header the first row is data; a first row of four cells gives
						// Variable1 to Variable3.
						_labels.Clear();
						for(int i=1; i<row.Length; i++)
						{
							_labels.Add(String.Format("Variable{0}", i));
						}
					}
					// Cancelling stops reading without an error and keeps the respondents read so
					// far.
					while(row!=null && (progress==null || !progress.CheckForCancel()))
					{
						try
						{
							_respondents.Add(row[0], new RespondentDemographicInfo(row[0], row.Subset(1, row.Length-1)));
							++line;
							row=reader.ReadLine();
						}
						catch(ArgumentException)
						{
							// Dictionary.Add signals a repeated key with ArgumentException; the
							// outer catch below wraps this message again.
							throw new ArgumentException(String.Format("On or near line {0}: There is a duplicate respondent id in the demographic data.", line));
						}
						catch(Exception ex)
						{
							throw new Exception(String.Format("On or near line {0}: {1}", line, ex.Message));
						}
					}

				}
			}
			catch(IOException ex)
			{
				throw new IOException(String.Format("The file '{0}' could not be opened.  It may be open in another application.", FileName), ex);
			}
			catch(Exception ex)
			{
				// Only IOException keeps its type and inner exception; every other failure becomes
				// a plain Exception holding only the message text.
				throw new Exception(String.Format("An error occurred reading the demographics file.  The file may be corrupted or have non-numeric values (excluding the header row).\n\nMore information: {0}", ex.Message));
			}
			finally
			{
				if(progress!=null)
				{
					progress.End();
				}
			}
		}

		#endregion

		#region public methods

		public static CSVDemographicFile Open(String strFile, Boolean headerrow, System.Globalization.CultureInfo locale, IProgressMeter progress)
		{
			return new CSVDemographicFile(strFile, headerrow, locale, progress);
		}

		/// <summary>
		/// Never throws: a failure returns its message in place of the summary. Cancelling is
		/// checked once, before reading, and a header row is assumed.
		/// </summary>
		public static String Analyze(String strFile, System.Globalization.CultureInfo locale, IProgressMeter progress) 
		{
			StringBuilder sb=new StringBuilder();
			try 
			{
				if(progress==null || !progress.CheckForCancel())
				{
					CSVDemographicFile csv=Open(strFile, /*headerrow*/true, locale, progress);
					sb.AppendFormat("Summary of {0}\n", strFile);
					sb.AppendFormat("   Number of cases: {0}\n", csv.RespondentCount);
					sb.AppendFormat("   Number of variables per case: {0}\n", csv.VariableCount);
					if(csv.HasLabels)
					{
						sb.AppendFormat("   The file contains these variable labels:\n");
						foreach(String label in csv.VariableLabels)
						{
							sb.AppendFormat("      {0}\n", label);
						}
					}
					else
					{
						sb.AppendFormat("   The file does not contain labels.  Default labels will be used.\n");
					}
				}
				else 
				{
					sb.Append("**Canceled");
				}
			}
			catch(Exception ex)
			{
				return ex.Message;
			}
			return sb.ToString();
		}

		public static String[] GetVariableLabels(String strFile, System.Globalization.CultureInfo locale)
		{
			String[] row=CSVFileReader.GetFirstRow(strFile, locale);
			Boolean isheader=false;
			if(row!=null)
			{
				// The row is a header if any cell is non-blank and fails Double.TryParse under the
				// current culture, the ID cell included: "ID,Age,Gender" is a header because of
				// "ID", "101,34,2" is not.
				foreach(String s in row)
				{
					if(!(s.Trim().Length==0 || Double.TryParse(s, out _)))
					{
						isheader=true;
						break;
					}
				}
			}
			else
			{
				return new String[0]; // no first row: no labels
			}

			// The ID column is dropped, so the result is one shorter than the first row.
			String[] retValue=new String[row.Length-1];
			if(isheader)
			{
				for(int i=1; i<row.Length; i++) 
				{
					retValue[i-1]=row[i];
				}
			}
			else
			{
				for(int i=1; i<row.Length; i++) 
				{
					retValue[i-1]=String.Format("Variable{0}", i);
				}
			}
			return retValue;
		}

		/// <summary>
		/// Returns null when cancelled through progress; other exceptions propagate. The incoming
		/// containslabels value is ignored and is overwritten once the file is read.
		/// </summary>
		public static DemographicVariable[] BuildDemographicInfo(String strFile, System.Globalization.CultureInfo locale, IProgressMeter progress, ref Boolean containslabels)
		{
			try
			{
				// Read headerless so the first row stays among the respondents and can be tested
				// as labels. Open begins and ends progress itself, so the meter is started again
				// below.
				CSVDemographicFile csv=Open(strFile, /*headerrow*/false, locale, progress);

				if(progress != null)
				{
					if(progress.CheckForCancel())
					{
						throw new OperationCanceledException();
					}

					progress.EnableVisualProgress(false);
					progress.EnableCancel(true);
					progress.Begin();
					progress.SetPosition(0, "Analyzing demographic data...");
				}
				RespondentDemographicInfo[] respondents=csv._respondents.Values.ToArray();
				// The first value in the array is treated as the first row. It holds labels only
				// if it is as wide as the widest row and no cell is blank or a number in locale.
				containslabels=respondents[0].VariableCount==csv.VariableCount;
				for(int i=0; i<csv.VariableCount && containslabels; i++)
				{
					String value=respondents[0].Variables[i];
					if(String.IsNullOrWhiteSpace(value) || value.IsNumber(locale))
					{
						containslabels=false;
					}
				}

				List<DemographicVariable> variables=new List<DemographicVariable>();

				for(int c=0; c<csv.VariableCount; c++)
				{
					// Short rows give an empty string for a missing column, so index 0 is the
					// first row's cell.
					List<String> values=respondents.Select(r => c < r.VariableCount ? r.Variables[c] : String.Empty).ToList();
					String label=null;
					if(containslabels)
					{
						label=values[0];
						values.RemoveAt(0);
					}
					else
					{
						label=String.Format("Variable{0}", c+1);
					}
					if(progress != null)
					{
						if(progress.CheckForCancel())
						{
							throw new OperationCanceledException();
						}
						progress.SetPosition(0, String.Format("Analyzing {0}...", label));
					}

					// On distinct non-blank values: none gives Text. All numeric gives Categorical
					// when every value is a positive integer and there are at most 100, otherwise
					// Continuous. Otherwise at most 100 alphanumeric values under 50 characters
					// give Categorical, anything else Text.
					values=values.Where(x => !String.IsNullOrWhiteSpace(x)).Distinct().ToList();
					if(values.Count==0) 
					{
						variables.Add(DemographicVariable.Create(VariableDataType.Text, label, null));
					}
					else if(values.All(x => x.IsNumber(locale)))
					{
						if(values.Any(x => !x.IsIntegerGreaterThanZero()) || values.Count>100)
						{
							variables.Add(DemographicVariable.Create(VariableDataType.Continuous, label, null));
						}
						else
						{
							// Sorted as strings, so 1, 2 and 10 come out as 1, 10, 2.
							var categories=values.OrderBy(x => x).Select(x => new DemographicVariable.Category() { Label = x, Value = x }).ToList();
							variables.Add(DemographicVariable.Create(VariableDataType.Categorical, label, categories));
						}
					}
					else if(values.All(x => x.Length<50 && x.IsAlphaNumeric()) && values.Count<=100)
					{
						var categories=values.OrderBy(x => x).Select(x => new DemographicVariable.Category() { Label = x, Value = x }).ToList();
						variables.Add(DemographicVariable.Create(VariableDataType.Categorical, label, categories));
					}
					else
					{
						variables.Add(DemographicVariable.Create(VariableDataType.Text, label, null));
					}
				}

				return variables.ToArray();
			}
			catch(OperationCanceledException)
			{
				return null;
			}
			catch
			{
				throw;
			}
			finally
			{
				if(progress!=null)
				{
					progress.End();
				}
			}
		}

		#endregion
	}
}
