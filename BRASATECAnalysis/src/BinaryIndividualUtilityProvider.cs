/*
 * Writes a respondent-by-utility table to a binary file and reopens it as a read-only utility
 * provider. The layout is an 8-byte header of two int32 counts. It is followed by one fixed-length
 * record per respondent: a float32 fit, then UtilityCount float32 utilities. Next come
 * length-prefixed UTF-8 IDs, a bool for the none parameter, and a length-prefixed UTF-8 XML
 * attribute model. Open reads the header and trailer with a stream, then memory-maps the whole
 * file so GetRespondent can read one record directly. Records that have been read are kept in a
 * MemoryCache keyed by index until Dispose releases the mapping and cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
	public class BinaryIndividualUtilityProvider : IUtilityFileDataProvider, IUtilityDataProvider, IIndividualUtilities, IUtilityAttributeModelProvider, IDisposable
	{
		/// <summary>
		/// Records are written for indexes 0 to RespondentCount-1, then IDs in RespondentIDs order.
		/// Open pairs ID r with record r, so both orders must match. Any failure is rethrown as a
		/// plain Exception carrying only the message.
		/// </summary>
		public static void Create(string strFile, IIndividualUtilities utilities)
		{
			try
			{
				var perf = new TraceTimer($"Create {strFile}");

				using (var writer = new BinaryWriter(File.Create(strFile)))
				{
					writer.Write(utilities.RespondentCount);
					writer.Write(utilities.UtilityCount);

					for (int r = 0; r < utilities.RespondentCount; r++)
					{
						var util = utilities.GetRespondent(r);
						// Fit and utilities are narrowed from double to float32, so read-back
						// values may differ slightly.
						writer.Write(Convert.ToSingle(util.UtilityFit));

						for (int i = 0; i < utilities.UtilityCount; i++)
							writer.Write(Convert.ToSingle(util.Utilities[i]));
					}

					var ids = utilities.RespondentIDs.ToList();
					foreach (string id in ids)
					{
						byte[] buffer = Encoding.UTF8.GetBytes(id);
						writer.Write(buffer.Length);
						writer.Write(buffer);
					}

					// The bool is stored as one byte between the IDs and the model.
					writer.Write(utilities.ContainsNoneParameter);

					string xml = XmlSerializer<AttributeModel>.WriteToString(AttributeModel.Create(utilities.GetAttributeModel()), "");
					byte[] data = Encoding.UTF8.GetBytes(xml);
					writer.Write(data.Length);
					writer.Write(data);
				}

				perf.Finish();
			}
			catch (Exception ex)
			{
				throw new Exception($"An error occurred writing the utility file.\n\nMore information: {ex.Message}");
			}
		}

		/// <summary>
		/// Opening needs no record data, so the records block is skipped.
		/// </summary>
		public static BinaryIndividualUtilityProvider Open(string strFile)
		{
			try
			{
				var perf = new TraceTimer($"Open {strFile}");

				var respIDs = new List<string>();
				bool containsNoneParameter = false;
				AttributeModel model = null;

				int respCount = 0;
				int utilityCount = 0;
				int dataOffset = 0;

				using (var reader = new BinaryReader(File.Open(strFile, FileMode.Open, FileAccess.Read, FileShare.Read)))
				{
					respCount = reader.ReadInt32();
					utilityCount = reader.ReadInt32();

					// This is the length of one record, not a file position. Example: 10 utilities
					// give (10+1)*4 = 44 bytes.
					dataOffset = (utilityCount + 1) * 4;

					// The seek is relative to the end of the header. With 100 respondents of 44
					// bytes, it moves 4400 bytes forward to the first ID.
					reader.BaseStream.Seek(dataOffset * respCount, SeekOrigin.Current);

					// One ID is read per record, matching the count in the header.
					for (int r = 0; r < respCount; r++)
					{
						int length = reader.ReadInt32();
						byte[] buffer = reader.ReadBytes(length);
						string respID = Encoding.UTF8.GetString(buffer);
						respIDs.Add(respID);
					}

					containsNoneParameter = reader.ReadBoolean();

					int sizeModel = reader.ReadInt32();
					byte[] dataModel = reader.ReadBytes(sizeModel);
					string strModel = Encoding.UTF8.GetString(dataModel);
					model = XmlSerializer<AttributeModel>.ReadFromString(strModel, "");
				}

				var result = new BinaryIndividualUtilityProvider { DataFile = strFile };
				// The map stays open and read-only until Dispose, and it is what GetRespondent
				// reads records from.
				result._mmf = MemoryMappedFile.CreateFromFile(result.DataFile, FileMode.Open, UniqueIdentifier.Generate(), new FileInfo(result.DataFile).Length, MemoryMappedFileAccess.Read);

				result.UtilityCount = utilityCount;
				result._recordLength = dataOffset;
				result._respIDs = respIDs;
				result.ContainsNoneParameter = containsNoneParameter;
				result._model = model;

				// Caps the cache at 32 MB and checks memory every 10 seconds.
				var cacheSettings = new NameValueCollection
				{
					{ "CacheMemoryLimitMegabytes", "32" },
					{ "PollingInterval", "00:00:10" }
				};

				result._cache = new MemoryCache("UtilityCache", cacheSettings);

				perf.Finish();

				return result;
			}
			catch (IOException ex)
			{
				// I/O failures keep the original as the inner exception. Other errors pass on only
				// their message.
				throw new IOException($"The file '{strFile}' could not be opened.  It may be open in another application.", ex);
			}
			catch (Exception ex)
			{
				throw new Exception($"An error occurred reading the utility file.  The file may be corrupted.\n\nMore information: {ex.Message}");
			}
		}

		public BinaryIndividualUtilityProvider()
		{
		}

		/// <summary>
		/// Dispose nulls each field after releasing it, so a later call from the finalizer does
		/// nothing.
		/// </summary>
		~BinaryIndividualUtilityProvider()
		{
			Dispose();
		}

		public string Name => "Binary Individual Utilities";
		public UtilityProviderType ProviderType => UtilityProviderType.File;

		public UtilityType UtilityType => UtilityType.Individual;

		public bool SupportsFitStatistic => true;

		public int UtilityCount { get; private set; }

		public string FileFilter => "Binary utility files (*.*)|*.*";

		public string DataFile { get; private set; }

		public bool SupportsAttributeLabels => true;

		public bool SupportsLevelLabels => true;

		public bool SupportsLevelValues => true;

		public bool ContainsModelInfo => true;

		public bool ContainsNoneParameter { get; private set; }

		public IAttributeModel GetAttributeModel()
		{
			return _model;
		}

		public int RespondentCount => _respIDs.Count;

		public IEnumerable<string> RespondentIDs => _respIDs;

		/// <summary>
		/// Both ID lookups scan the list linearly.
		/// </summary>
		public bool IsRespondentAvailable(string strID)
		{
			return _respIDs.Contains(strID);
		}

		public UtilityRecord GetRespondent(string strID)
		{
			// An unknown ID gives -1, and the index overload then throws on _respIDs[-1].
			int idx = _respIDs.IndexOf(strID);
			return GetRespondent(idx);
		}

		/// <summary>
		/// A cache hit returns the same object as earlier calls, so changes a caller makes to it
		/// persist.
		/// </summary>
		public UtilityRecord GetRespondent(int idx)
		{
			string cacheKey = idx.ToString();

			if (_cache.Contains(cacheKey))
			{
				return _cache.Get(cacheKey) as UtilityRecord;
			}
			
			string id = _respIDs[idx];
			var result = new UtilityRecord { ID = id, Weight = 1 };
			result.Utilities = new double[UtilityCount];

			// Records start after the 8-byte header. Example: index 3 with 44-byte records starts
			// at 8 + 3*44 = 140.
			long offset = _dataOffset + idx * _recordLength;

			using (var accessor = _mmf.CreateViewAccessor(offset, _recordLength, MemoryMappedFileAccess.Read))
			{
				// Within the view, the fit is at byte 0 and the utilities start at byte 4.
				float fitStat = accessor.ReadSingle(0);
				var readUtilities = new float[UtilityCount];
				accessor.ReadArray(4, readUtilities, 0, UtilityCount);
				result.UtilityFit = fitStat;
				result.Utilities = readUtilities.Select(f => (double)f).ToArray();
			}

			// _policy has no expiration set, so entries leave only when the memory limit forces a
			// trim.
			_cache.Add(cacheKey, result, _policy);
			return result;
		}
		
		public void Dispose()
		{
			if (_mmf != null)
			{
				_mmf.Dispose();
				_mmf = null;
			}
			if (_cache != null)
			{
				_cache.Dispose();
				_cache = null;
			}
		}

		private MemoryMappedFile _mmf;
		private int _recordLength;
		private AttributeModel _model;
		private MemoryCache _cache;
		private List<string> _respIDs = new List<string>();
		/// <summary>
		/// The size of the two int32 counts in the header.
		/// </summary>
		private readonly int _dataOffset = sizeof(int) * 2;
		private readonly CacheItemPolicy _policy = new CacheItemPolicy();
	}
}
