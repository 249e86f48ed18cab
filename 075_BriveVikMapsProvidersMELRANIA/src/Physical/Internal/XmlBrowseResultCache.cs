/*
 * Keeps browse results per file in a process-wide dictionary keyed by the hex hash code of the
 * path, and saves it as one XML file in the user's local application-data folder. The dictionary
 * is loaded on first use and trimmed by last-use time. Stores change only memory; EndStoreResults
 * rewrites the file, so BeginStoreResults and EndStoreResults bracket a batch of stores. A lookup
 * succeeds only while the recorded UTC write time, compared as text, and the size still match the
 * file.
 */
using System;
using System.Linq;

using System.IO;
using System.Text;
using System.Xml;

using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.MELRANIA.Browsing;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Internal
{
	internal class XmlBrowseResultCache : IBrowseResultCache, IDisposable
	{
		private XmlBrowseResultCache()
		{
		}

		public static XmlBrowseResultCache Instance { get; private set; } = new XmlBrowseResultCache();

		public void Dispose()
		{
			m_BrowseResultCache = null;
		}

		/// <summary>
		/// Only a file whose Version attribute equals this exactly is read; any other version loads
		/// as empty and is overwritten by the next EndStoreResults.
		/// </summary>
		System.Version sCurrentVersion = new System.Version(1, 1);
		private int ShrinkAtSize = 1000;


		private string ConvertPath(string s)
		{
			return s.GetHashCode().ToString("X");
		}

		/// <summary>
		/// Drops the in-memory dictionary and deletes the file; a failed delete is ignored, so the
		/// next load may read the old file again.
		/// </summary>
		public void Clear()
		{
			this.m_BrowseResultCache = null;
			var file = GlobalConfig.Application.LocalUserAppDataPath + "\\" + "MelraniaHeaderInfos.xml";
			if (File.Exists(file))
			{
				try
				{
					File.Delete(file);
				}
				catch { }
			}
		}


		/// <summary>
		/// Keeps only entries used later than the (ShrinkAtSize+1)-th most recent use time. Example
		/// with 1003 entries: the times are sorted newest first and times[1000] is the cutoff.
		/// Entries at or before the cutoff are dropped, leaving at most 1000, and fewer when
		/// several share the cutoff time.
		/// </summary>
		private void ShrinkBrowseResultCache()
		{
			if (m_BrowseResultCache == null)
				return;

			if (m_BrowseResultCache.Count <= ShrinkAtSize)
				return;

			var times = (from _melraniaInfo in m_BrowseResultCache.Values select _melraniaInfo.LastUsed).ToArray().OrderByDescending(_datum => _datum).Select(_datum => _datum).ToArray();

			var timeDeleteBefore = times[ShrinkAtSize];
			var timeMax = times[0];
			// Because the array is sorted, equal ends mean no entry is newer than the cutoff, so
			// filtering would empty the cache.
			if (timeDeleteBefore == timeMax) //Edge-Case: Alle Dateien immer genutzt
				return;

			m_BrowseResultCache = (from _kvp in m_BrowseResultCache where _kvp.Value.LastUsed > timeDeleteBefore select _kvp)
				.ToDictionary(_kvp => _kvp.Key, _kvp => _kvp.Value);
		}




		Dictionary<string, MELRANIAInfo> m_BrowseResultCache;
		/// <summary>
		/// Loads only once and afterwards returns the same dictionary; a missing file gives an
		/// empty cache. Read errors are traced, whatever was read before the error is kept, and the
		/// result is then trimmed.
		/// </summary>
		private Dictionary<string, MELRANIAInfo> GetBrowseResultCache()
		{
			if (m_BrowseResultCache != null)
				return m_BrowseResultCache;

			m_BrowseResultCache = new Dictionary<string, MELRANIAInfo>();

			var file = GlobalConfig.Application.LocalUserAppDataPath + "\\" + "MelraniaHeaderInfos.xml";
			if (!File.Exists(file))
				return m_BrowseResultCache;
			try
			{
				using (StreamReader sr = new StreamReader(file, true))
				{
					XmlTextReader textReader = new XmlTextReader(sr);
					textReader.WhitespaceHandling = WhitespaceHandling.None;
					textReader.DtdProcessing = DtdProcessing.Prohibit;

					textReader.Read();
					if (!textReader.IsStartElement("MELRANIAInfos"))
						throw new Exception("Bad Xml");
					var s = textReader.GetAttribute("Version");
					textReader.ReadStartElement();

					Version version = string.IsNullOrEmpty(s) ? new Version(0, 0) : new Version(s);
					if (version == sCurrentVersion)
					{
						while (textReader.IsStartElement("MELRANIAInfo"))
						{
							MELRANIAInfo headerInfo = new MELRANIAInfo();
							headerInfo.ReadXml(textReader);
							if (headerInfo.BrowseResults.Count > 0 && string.IsNullOrEmpty(headerInfo.BrowseResults[0].filename))
							{
								// a small bug in old versions: save Path instead of MELRANIA name
								continue;
							}

							// When names repeat, the first entry read wins.
							if (!m_BrowseResultCache.ContainsKey(headerInfo.Name))
							{
								m_BrowseResultCache.Add(headerInfo.Name, headerInfo);
							}
						}
					}
					textReader.Close();
				}
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError(ex, true);
			}

			ShrinkBrowseResultCache();

			return m_BrowseResultCache;
		}
		public void BeginStoreResults()
		{
			GetBrowseResultCache();
		}


		/// <summary>
		/// Rewrites the whole file from memory. It needs the cache loaded first, which
		/// BeginStoreResults does; without it the stored file is kept.
		/// </summary>
		public void EndStoreResults()
		{
			if (m_BrowseResultCache == null)
				return;
			var file = GlobalConfig.Application.LocalUserAppDataPath + "\\" + "MelraniaHeaderInfos.xml";
			try
			{
				using (var stream = new StreamWriter(file, false, Encoding.Unicode))
				{
					XmlTextWriter textWriter = new XmlTextWriter(stream);
					textWriter.Formatting = Formatting.Indented;
					textWriter.WriteStartDocument();
					textWriter.WriteStartElement("MELRANIAInfos");
					textWriter.WriteAttributeString("Version", sCurrentVersion.ToString());
					foreach (var headerInfo in m_BrowseResultCache)
					{
						headerInfo.Value.WriteXml(textWriter);
					}
					textWriter.WriteEndDocument();
					textWriter.Close();
				}
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError(ex, true);
			}
		}

		/// <summary>
		/// Returns a new list, so callers cannot change the cached results through it. A hit marks
		/// the entry as used, which protects it from trimming.
		/// </summary>
		public IEnumerable<BrowseResult> GetBrowseResults(string path)
		{
			var fi = new FileInfo(path);
			if (fi == null)
				return null;

			var cache = GetBrowseResultCache();
			path = this.ConvertPath(path);

			if (cache == null || !cache.ContainsKey(path))
				return null;
			var ret = new List<BrowseResult>();
			var melraniaInfo = cache[path];

			if (melraniaInfo == null)
				return null;

			if (melraniaInfo.ChangeTime != fi.LastWriteTimeUtc.ToString())
				return null;

			if (melraniaInfo.FileSize != fi.Length)
				return null;

			melraniaInfo.SetUsed();
			ret.AddRange(melraniaInfo.BrowseResults);

			return ret;
		}

		/// <summary>
		/// Creates or overwrites the entry in memory only, replacing all previous results; nothing
		/// reaches disk until EndStoreResults.
		/// </summary>
		public void StoreBrowseResults(string path, IEnumerable<BrowseResult> results)
		{
			var fi = new FileInfo(path);
			if (fi == null)
				return;

			path = this.ConvertPath(path);

			var cache = GetBrowseResultCache();
			MELRANIAInfo melraniaInfo = null;
			if (cache.ContainsKey(path))
			{
				melraniaInfo = cache[path];
			}
			else
			{
				melraniaInfo = new MELRANIAInfo();
				cache.Add(path, melraniaInfo);
			}

			melraniaInfo.Name = path;
			melraniaInfo.ChangeTime = fi.LastWriteTimeUtc.ToString();
			melraniaInfo.FileSize = fi.Length;
			melraniaInfo.SetUsed();
			melraniaInfo.BrowseResults.Clear();
			melraniaInfo.BrowseResults.AddRange(results);
		}
	}


}
