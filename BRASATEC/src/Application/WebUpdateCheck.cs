using System;
using System.Net;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace BRASATEC.Application
{
	/// <summary>
	/// Helper class to check an XML file for the latest version number.
	/// </summary>
	/// <remarks>
	/// Supports the XML format used by the version.valletecsoftware.com website.
	/// </remarks>
	public class WebUpdateCheck
	{
		/// <summary>
		/// Compares two version strings to determine whether one is greater than another.
		/// </summary>
		/// <param name="versiona">Version string A</param>
		/// <param name="versionb">Version string B</param>
		/// <returns>-1 if a &lt; b; 1 if a is &gt; b; 0 if equal</returns>
		/// <remarks>
		/// Version strings must be delimited by the (.) character.
		/// </remarks>
		public static Int32 CompareVersions(string versiona, string versionb)
		{
			if (String.Compare(versiona, versionb) == 0)
				return (0);

			string[] aVer = versiona.Split('.');
			string[] bVer = versionb.Split('.');

			for (int i = 0; i < Math.Min(aVer.Length, bVer.Length); i++)
			{
				int ia = Convert.ToInt32(aVer[i]);
				int ib = Convert.ToInt32(bVer[i]);

				if (ia < ib)
					return (-1);
				else if (ia > ib)
					return (1);
			}

			return (0);
		}

		private static string GetUpdateText(string strUpdateTextUrl)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUpdateTextUrl);
				HttpWebResponse response = (HttpWebResponse)request.GetResponse();
				StreamReader reader = new StreamReader(response.GetResponseStream());
				return reader.ReadToEnd();
			}
			catch
			{
				return "The update changes could not be retrieved.";
			}
		}

		/// <summary>
		/// Checks a remote webserver for an updated version of a client application.
		/// </summary>
		/// <param name="strUrl">The URL to the XML file containing version information</param>
		/// <param name="strProduct">The product/tag for the client application</param>
		/// <param name="strCurVer">The current version of the client application</param>
		/// <param name="strUpdateInfo">The update details for the product</param>
		/// <returns>True if there is an update, or false</returns>
		[Obsolete]
		public static bool CheckForUpdate(string strUrl, string strProduct, string strCurVer, out string strUpdateInfo)
		{
			strUpdateInfo = string.Empty;

			try
			{
				string strVersion = string.Empty;
				string strUpdateUrl = string.Empty;

				//display the updates
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
				HttpWebResponse response = (HttpWebResponse)request.GetResponse();

				//read the xml response
				XmlTextReader reader = new XmlTextReader(response.GetResponseStream()) { WhitespaceHandling = WhitespaceHandling.None, XmlResolver = null };
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element && String.Compare(reader.Name, strProduct, true) == 0)
					{
						//reading product settings
						while (reader.Read())
						{
							//version number
							if (reader.NodeType == XmlNodeType.Element && String.Compare(reader.Name, "group", true) == 0)
								if (reader.Read())
									strVersion = reader.Value.Trim();

							//update URL
							if (reader.NodeType == XmlNodeType.Element && String.Compare(reader.Name, "updatetexturl", true) == 0)
								if (reader.Read())
									strUpdateUrl = reader.Value.Trim();

							if (reader.NodeType == XmlNodeType.EndElement && String.Compare(reader.Name, strProduct, true) == 0)
								break;
						}

						break; //done reading product settings
					}
				}

				reader.Close();
				response.Close();

				if (CompareVersions(strVersion, strCurVer) > 0)
				{
					if (strUpdateUrl != String.Empty)
						strUpdateInfo = GetUpdateText(strUpdateUrl);
					return true;
				}
			}
			catch //ignore any errors
			{
			}

			return false;
		}

		/// <summary>
		/// Checks ssiweb.com to see whether a newer version of a ssiweb tool is available.
		/// </summary>
		/// <param name="strProduct">ssiweb product name</param>
		/// <param name="strVersion">Current version of the application, i.e. n.n.n</param>
		/// <returns>If an update is available</returns>
		public static UpdateInfo CheckForUpdate(string strProduct, string strVersion)
		{
			try
			{
				//remove invalid characters
				strProduct = strProduct.Replace("/", "");
				strProduct = strProduct.Replace("-", "");
				strProduct = strProduct.Replace(" ", "");

				string strUrl = string.Format("https://www.valletecsoftware.com/version/version.php?api=1&productname={0}&productversion={1}", strProduct.ToUpperInvariant(), strVersion);
				HttpWebResponse response = (HttpWebResponse)WebRequest.Create(strUrl).GetResponse();
				XmlSerializer serializer = new XmlSerializer(typeof(UpdateInfo));
				var data = serializer.Deserialize(response.GetResponseStream());
				response.Close();

				return data as UpdateInfo;
			}
			catch //ignore any errors
			{
			}

			return null;
		}

		/// <summary>
		/// Checks ssiweb.com to obtain the link to the zip file for the latest version of a ssiweb tool.
		/// </summary>
		/// <param name="strProduct">ssiweb product name</param>
		/// <param name="strVersion">Current version of the application, i.e. n.n.n</param>
		/// <returns>Zip file download link, i.e. http://ssiweb.com/.../CHIMP.zip</returns>
		public static string GetDownloadLink(string strProduct, string strVersion)
		{
			try
			{
				//remove invalid characters
				strProduct = strProduct.Replace("/", "");
				strProduct = strProduct.Replace("-", "");
				strProduct = strProduct.Replace(" ", "");

				string strUrl = string.Format("https://www.valletecsoftware.com/version/version.php?api=1&productname={0}&productversion={1}", strProduct.ToUpperInvariant(), strVersion);
				HttpWebResponse response = (HttpWebResponse)WebRequest.Create(strUrl).GetResponse();
				XmlSerializer serializer = new XmlSerializer(typeof(UpdateInfo));
				UpdateInfo data = (UpdateInfo)serializer.Deserialize(response.GetResponseStream());
				response.Close();

				return data.DownloadLink;
			}
			catch //ignore any errors
			{
			}

			return null;
		}

		/// <summary>
		/// Checks ssiweb.com to obtain the link to the history web page for a ssiweb tool.
		/// </summary>
		/// <param name="strProduct">ssiweb product name</param>
		/// <param name="strVersion">Current version of the application, i.e. n.n.n</param>
		/// <returns>History web page, i.e. http://ssiweb.com/.../history.html</returns>
		public static string GetHistoryLink(string strProduct, string strVersion)
		{
			try
			{
				//remove invalid characters
				strProduct = strProduct.Replace("/", "");
				strProduct = strProduct.Replace("-", "");
				strProduct = strProduct.Replace(" ", "");

				string strUrl = string.Format("https://www.valletecsoftware.com/version/version.php?api=1&productname={0}&productversion={1}", strProduct.ToUpperInvariant(), strVersion);
				HttpWebResponse response = (HttpWebResponse)WebRequest.Create(strUrl).GetResponse();
				XmlSerializer serializer = new XmlSerializer(typeof(UpdateInfo));
				var data = serializer.Deserialize(response.GetResponseStream());
				response.Close();

				return (data as UpdateInfo).HistoryLink;
			}
			catch //ignore any errors
			{
			}

			return null;
		}

		/// <summary>
		/// Provides information about a software package and available update, if applicable
		/// </summary>
		/// <remarks>
		/// Follows a simple XML schema defined by Valletec Software, and used by version.valletecsoftware.com
		/// </remarks>
		[XmlRoot("productversion")]
		public class UpdateInfo
		{
			/// <summary>
			/// Corresponds to a version of the HTTP/XML API on version.valletecsoftware.com
			/// </summary>
			[XmlElement("apiversion")]
			public int APIVersion { get; set; }

			/// <summary>
			/// Gets the name of the product
			/// </summary>
			[XmlElement("name")]
			public string Product { get; set; }

			/// <summary>
			/// Gets the URL to the version history webpage
			/// </summary>
			[XmlElement("history")]
			public string HistoryLink { get; set; }

			/// <summary>
			/// Gets the URL to the package to download
			/// </summary>
			[XmlElement("download")]
			public string DownloadLink { get; set; }

			/// <summary>
			/// Gets the version information for the most recent software package
			/// </summary>
			[XmlElement("latest")]
			public VersionInfo Latest { get; set; }

			/// <summary>
			/// Gets the version information about the package available for update
			/// </summary>
			[XmlElement("update")]
			public VersionInfo Update { get; set; }

			/// <summary>
			/// Provides information about a software package version
			/// </summary>
			public class VersionInfo
			{
				/// <summary>
				/// Gets the version number
				/// </summary>
				[XmlElement("version")]
				public string Version { get; set; }

				/// <summary>
				/// Gets the description of the version/packages included in this version
				/// </summary>
				[XmlElement("description")]
				public string Description { get; set; }
			}
		}
	}
}
