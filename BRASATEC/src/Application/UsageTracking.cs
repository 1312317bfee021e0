using System;
using System.Diagnostics;
using System.IO;
using System.Globalization;

namespace BRASATEC.Application 
{
	/// <summary>
	/// Writes information about use of BRASATEC applications that can help us prioritize features and plan bug fixes, etc.
	/// </summary>
	/// <remarks>
	/// Developers must call UsageTracking.AddData at a key point after which a full card set has been loaded and data has been analyzed / checked.  For example: SMRT after a successful card import.
	/// This appends tracking data to a file
	/// Each time we track data, we check to see if the file is too long.
	/// </remarks>
	public static class UsageTracking 
	{
		private const long MaximumSize = 4096; //4K written per program invocation

		//returns something like: %appdata%\Valletec Software, Inc\
		private const string ValletecBaseFolder = "Valletec Software, Inc";
		private const string TrackingFileBaseName = "TrackingData.txt";

		public static string TrackingFilePath { get; private set; }

		static UsageTracking()
		{
			AppDomain.CurrentDomain.ProcessExit += ProcessEnding;

			//set path to file:
			string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			TrackingFilePath = Path.Combine(folder, ValletecBaseFolder, TrackingFileBaseName);
		}

		private static void ProcessEnding(object sender, EventArgs e)
		{
			if(EnableTrackingData)
				ReportAndRemove();
		}

		/// <summary>
		/// Stores whether usage tracking information should be recorded.  Disabling this setting deletes existing tracking data.
		/// </summary>
		public static bool EnableTrackingData 
		{ 
			get
			{
				return _enabletrackingdata; 
			}

			set
			{
				_enabletrackingdata = value;
				//delete the file if tracking should be disabled:
				if (!_enabletrackingdata)
				{
					if (File.Exists(TrackingFilePath))
					{
						//delete:
						try
						{
							File.Delete(TrackingFilePath);
						}
						catch
						{
						}
					}
				}
			}
		}

		private static bool _enabletrackingdata = false;

		

		/// <summary>
		/// Pass a product name, i.e. CHIMP.  Use upper-case without #.
		/// Pass an identifier (used to the distinguish successive invocations of the same program).  I.e. "CHIMP/MW/CBC/HB 3.5.3837 3/20/2018 9:03PM"
		/// Pass a message string (combination of key=value pairs urlencoded with & in between)
		/// </summary>
		/// <param name="product">Product name</param>
		/// <param name="id">An identifier for the session/build, i.e. CHIMP 3.0.13336 32-bit 3/20/2018 9:03PM</param>
		/// <param name="message">Message data</param>
		public static void AddData(string product, string id, string message) 
		{
			if (!EnableTrackingData) return;
			//this should not throw exceptions, nor display errors or anything to the user:
			try 
			{
				Directory.CreateDirectory(Path.GetDirectoryName(TrackingFilePath));
				File.AppendAllText(TrackingFilePath, string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}\n", DateTime.UtcNow.ToString("u", CultureInfo.InvariantCulture), product, id, message));
				//if the file is too long, save the data and erase the tracking data file:
				FileInfo tempFile = new FileInfo(TrackingFilePath);
				if (tempFile.Length > MaximumSize) 
					ReportAndRemove();
			}
			catch 
			{
				//probably IO permission problems, i.e. with the temp directory.
				try 
				{
					File.Delete(TrackingFilePath);
				}
				catch 
				{
					//ignore
				}
			}
		}

		private static void ReportAndRemove()
		{
			// The usage-report service is not part of this code: the data are handed on through Trace.
			if (!File.Exists(TrackingFilePath)) return;
			Trace.WriteLine(File.ReadAllText(TrackingFilePath), "UsageTracking");
			File.Delete(TrackingFilePath);
		}
	}
}
