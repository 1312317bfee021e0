using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace BRASATEC.Application
{
	/// <summary>
	/// Helper class for computing a hash from file or string data
	/// </summary>
	public class MD5Checksum : IDisposable
	{
		private MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

		/// <summary>
		/// Gets the resulting hash.  Can only be retrieved after step-wise calls to add completed.
		/// </summary>
		public string Hash
		{
			get
			{
				string s = "Finish";
				byte[] buffer = Encoding.UTF8.GetBytes(s);
				md5.TransformFinalBlock(buffer, 0, buffer.Length);
				return md5.Hash.Select(b => b.ToString("X2")).Aggregate((x, y) => x + y);
			}
		}

		/// <summary>
		/// Destructor removes resources.
		/// </summary>
		~MD5Checksum()
		{
			Dispose();
		}

		/// <summary>
		/// Step-wise build a checksum
		/// </summary>
		/// <param name="data">data to add</param>
		public void Add(string data)
		{
			byte[] buffer = Encoding.UTF8.GetBytes(data);
			md5.TransformBlock(buffer, 0, buffer.Length, buffer, 0);
		}

		/// <summary>
		/// Dispose of this object.
		/// </summary>
		public void Dispose()
		{
			if (md5 != null)
			{
				md5.Dispose();
				md5 = null;
			}
		}

		/// <summary>
		/// Computes the MD5 checksum of a file.
		/// </summary>
		/// <param name="strFile">Source path of the file.</param>
		/// <returns>The MD5 checksum.</returns>
		public static string GetFileChecksum(string strFile)
		{
			if (!File.Exists(strFile))
				throw new FileNotFoundException();

			using (FileStream reader = new FileStream(strFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read, 8192))
			{
				using (MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider())
				{
					return md5Provider.ComputeHash(reader).Select(b => b.ToString("X2")).Aggregate((x, y) => x + y);
				}
			}
		}

		/// <summary>
		/// Computes the MD5 checksum of a block of data
		/// </summary>
		/// <param name="strContent">String version of the data</param>
		/// <returns>The MD5 checksum.</returns>
		public static string GetChecksum(string strContent)
		{
			byte[] data = Encoding.UTF8.GetBytes(strContent);
			using (MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider())
			{
				return md5Provider.ComputeHash(data).Select(b => b.ToString("X2")).Aggregate((x, y) => x + y);
			}
		}
	}
}
