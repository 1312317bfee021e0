/*
 * Holds the serializable setting that points to a demographic CSV file and opens it as a provider
 * on demand. Assigning a different path to DemographicsFile raises DemographicSourceChanged,
 * detects a header row through CSVDemographicFile.BuildDemographicInfo and marks the object dirty.
 * Open passes the detected HasHeaderRow to CSVDemographicProvider.Open. QueryErrors checks the
 * path for existence, for use by another application and for an extension allowed by the CSV file
 * filter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BRASATEC.Application;
using BRASATEC.Data.IO;

namespace BRASATEC.Data.IO
{
	public class CSVDemographicInfo : IRequireApplicationSettings, IDemographicFileInfo, ISupportDirtyEvents, ISupportErrorQueries
	{
		#region props

    /// <summary>
    /// XML serialization uses this property. It writes the field directly, so loading raises no
    /// event, runs no header detection and leaves IsDirty unchanged; null becomes an empty string.
    /// </summary>
    [XmlElement("DemographicsFile")]
    public string XmlDemographicsFile 
    { 
      get
      {
        return _demographicFile;
      }
      set
      {
        _demographicFile = value ?? string.Empty;
      }
    }

		/// <summary>
		/// Set from header detection in the DemographicsFile setter and serialized on its own, so a
		/// loaded setting keeps it.
		/// </summary>
		public Boolean HasHeaderRow { get; set; }

		#endregion

		#region fields

		private String _demographicFile = String.Empty;

		#endregion

		#region construction 

		public CSVDemographicInfo()
		{
			// The field is already empty, so this matches: no event is raised and IsDirty stays
			// false.
			DemographicsFile = String.Empty;
		}
		#endregion
		#region IRequireApplicationSettings Members

		[XmlIgnore]
		public BRASATEC.Application.IApplicationSettings ApplicationSettings { get; set; }

		#endregion
		#region event DemographicSourceChanged

		public event EventHandler DemographicSourceChanged;

		#endregion
		#region IDemographicFileInfo Members

		public bool IsDemographicDataAvailable
		{
			get { return !String.IsNullOrEmpty(_demographicFile) && File.Exists(_demographicFile); }
		}

		[XmlIgnore] // serialized as XmlDemographicsFile, whose element has this name
		public String DemographicsFile
		{
			get
			{
				return _demographicFile;
			}
			set
			{
				// Case-insensitive, so changing only letter case is not treated as a new source.
				if(String.Compare(_demographicFile, value, true)!=0)
				{
					_demographicFile=value;
					DemographicSourceChanged?.Invoke(this, EventArgs.Empty);

          if (IsDemographicDataAvailable)
          {
						Boolean containslabels=false;
						// Needs ApplicationSettings to be set. With no progress meter the analysis
						// cannot be cancelled.
						var vars = CSVDemographicFile.BuildDemographicInfo(_demographicFile, ApplicationSettings.CurrentCulture, null, ref containslabels).ToList();
						HasHeaderRow=containslabels;
					}
					SetDirty();
				}
			}
		}

		public IDemographicFileProvider Open(BRASATEC.Application.IProgressMeter progress, System.Globalization.CultureInfo locale = null)
		{
			return CSVDemographicProvider.Open(DemographicsFile, locale, HasHeaderRow, progress);
		}

		#endregion
		#region ISupportDirtyEvents Members

		private event DirtyEventHandler EventDirtyChanged;

		public event DirtyEventHandler DirtyChanged
		{
			add
			{
				// A handler already subscribed is not added again, so it runs once per
				// notification.
				if((EventDirtyChanged == null) || (!EventDirtyChanged.GetInvocationList().Contains(value)))
				{
					EventDirtyChanged += value;
				}
			}
			remove
			{
				EventDirtyChanged -= value;
			}
		}

		[XmlIgnore]
		public Boolean IsDirty { get; private set; }
		public void SetDirty()
		{
			IsDirty = true;
			// Raised on every call, even when IsDirty already had this value.
			EventDirtyChanged?.Invoke(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
		}

		public void ClearDirty()
		{
			IsDirty=false;
			EventDirtyChanged?.Invoke(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
		}
		#endregion

		#region ISupportErrorQueries

		public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
		{
			var errors = new ErrorQueryList();
			if(!String.IsNullOrEmpty(DemographicsFile))
			{
				if(!File.Exists(DemographicsFile))
				{
					errors.Add("Error: The demographic data file does not exist.");
				}
				else if(FileHelpers.IsFileOpen(DemographicsFile, true))
				{
					errors.Add(ErrorQueryType.Warning, "The demogaphic data file '{0}' is open in another application.", DemographicsFile);
				}
				else
				{
					// The filter must come in description|patterns pairs, with patterns split by
					// ';': "CSV|*.csv;*.txt" gives *.csv and *.txt. The file's extension, prefixed
					// with *, must match one of them, ignoring case.
					var requiredExtension = string.Format("*{0}", Path.GetExtension(DemographicsFile));
					var validExts = CSVDemographicFile.FileFilter.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
					if(validExts.Length % 2 == 1)
					{
						throw new Exception("The file filter could not be parsed correctly.");
					}
					var extensions = new List<string>();
					for(int i = 1; i < validExts.Length; i += 2)
					{
						extensions.AddRange(validExts[i].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
					}
					var approved = false;
					foreach(var exts in extensions)
					{
						if(String.Compare(exts.Trim(), requiredExtension, true) == 0)
						{
							approved = true;
							break;
						}
					}
					if(!approved)
					{
						errors.Add("Error: The response file requires one of the following extensions: {0}", String.Join("; ", extensions.ToArray()));
					}
				}

			}
			return errors;
		}
		#endregion
	}
}
