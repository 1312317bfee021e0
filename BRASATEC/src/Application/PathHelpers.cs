using System;

namespace BRASATEC.Application 
{
	/// <summary>
	/// Helper class for path information manipulation
	/// </summary>
	public class PathHelpers
	{
		/// <summary>
		/// Converts a file-URI to a relative path.
		/// </summary>
		/// <param name="strOrigin">Origin path, e.g. the path to a project database or other critical reference file.</param>
		/// <param name="strFile">
		/// The file to convert to relative path, e.g. a file assumed to be in the same directory structure as the origin path.
		/// It is okay to specify the same file as the origin path.
		/// </param>
		/// <returns>The file path, relative to the origin path.</returns>
		public static string ToRelativePath(string strOrigin, string strFile)
		{
			//get the path as a valid URI
			Uri baseUri = new Uri(strOrigin);

			//convert to a relative path and return
			return Uri.UnescapeDataString(baseUri.MakeRelativeUri(new Uri(strFile)).OriginalString).Replace('/', '\\');
		}

		/// <summary>
		/// Converts a relative path to an absolute path.
		/// </summary>
		/// <param name="strOrigin">Origin path, e.g. the path to a project database or other critical reference file.</param>
		/// <param name="strFile">The file to convert to relative path, e.g. a file assumed to be in the same directory structure as the origin path.</param>
		/// <returns>The absolute path.</returns>
		public static string ToAbsolutePath(string strOrigin, string strFile)
		{
			Uri baseUri = new Uri(strOrigin);

			//convert to an absolute uri and return
			Uri absoluteUri = new Uri(baseUri, strFile);

			// a network share (file://server/share/) keeps its two leading slashes, which become \\server\share
			return Uri.UnescapeDataString(absoluteUri.AbsoluteUri.Replace("file:///", "").Replace("file:", "")).Replace('/', '\\');
		}
	}
}
