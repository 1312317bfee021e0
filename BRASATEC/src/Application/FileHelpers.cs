using System.IO;

namespace BRASATEC.Application
{
	public static class FileHelpers
	{
		/// <summary>
		/// Determines whether a file is held open by another application.
		/// </summary>
		/// <param name="strFile">The file to check.</param>
		/// <param name="bExclusive">True to count any open handle, false to count only one that writes to it.</param>
		/// <returns>True if the file could not be opened for reading with the requested sharing.</returns>
		public static bool IsFileOpen(string strFile, bool bExclusive)
		{
			try
			{
				using (new FileStream(strFile, FileMode.Open, FileAccess.Read, bExclusive ? FileShare.None : FileShare.Read))
					return false;
			}
			catch (IOException)
			{
				return true;
			}
		}
	}
}
