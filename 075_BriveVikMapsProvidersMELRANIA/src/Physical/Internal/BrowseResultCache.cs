/*
 * Caches browse results per map file, keyed by a hash string of the path, in one static
 * dictionary. The dictionary is loaded lazily from XML on first access and written back only
 * through SaveBrowseResultCache. GetMelraniaInfos returns stored results only while the file's UTC
 * write time string and length still match. StoreMelraniaInfos creates or overwrites an entry from
 * the current file stats. Loading trims the dictionary to the most recently used entries, and
 * ClearCache drops it so the next access reloads from disk.
 */
#pragma warning disable 1591

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;

using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.MELRANIA.Browsing;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Internal
{
  /// <summary>
  /// Static, process-wide cache of header infos for map files, held in memory and persisted to
  /// MelraniaHeaderInfos.xml in the local user app data folder.
  /// </summary>
  internal static class BrowseResultCache
  {
    /// <summary>
    /// Written as the root Version attribute. A file with any other version loads as an empty cache
    /// and is replaced on the next save.
    /// </summary>
    static Version sCurrentVersion = new Version(1, 1);

    #region Convert File Path (make short string)
    private static string ConvertPath(string s)
    {
      // This is no real convertion, but a simple way to save a file path 
      // in a compact way.
      return s.GetHashCode().ToString("X");
    }
    #endregion

    #region ClearCache
    public static void ClearCache()
    {
      // Only the in-memory copy is dropped; the file on disk is untouched and is read again on the
      // next access.
      m_BrowseResultCache = null;
    }
    #endregion

    #region ShrinkBrowseResultCache
    private static int ShrinkAtSize = 1000;
    private static void ShrinkBrowseResultCache()
    {
      if (m_BrowseResultCache == null) return;
      if (m_BrowseResultCache.Count <= ShrinkAtSize) return;

      // Sorted newest first, so index ShrinkAtSize holds the time of the first entry beyond the
      // limit. The Count check above guarantees that this index exists.
      long[] lTimesUsed = m_BrowseResultCache.Values.Select(_melraniaInfo => { return _melraniaInfo.LastUsed; }).OrderByDescending(_datum => _datum).ToArray();
      long timeDeleteBefore = lTimesUsed[ShrinkAtSize];
      long timeNewest = lTimesUsed[0];

      // If the cut-off equals the newest time, all entries up to it share one time and the filter
      // below would keep none, so nothing is removed.
      if (timeDeleteBefore == timeNewest) return;

      // Strictly greater keeps at most ShrinkAtSize entries, and ties with the cut-off are all
      // dropped. With 1001 entries where the last three share one time, 998 remain.
      m_BrowseResultCache = m_BrowseResultCache.Where(_kvp => _kvp.Value.LastUsed > timeDeleteBefore).ToDictionary(_kvp => _kvp.Key, _kvp => _kvp.Value);
    }
    #endregion

    #region GetBrowseResultCache
    private static Dictionary<String, MELRANIAInfo> m_BrowseResultCache = null;
    private static Dictionary<String, MELRANIAInfo> GetBrowseResultCache()
    {
      if (m_BrowseResultCache != null) return m_BrowseResultCache;

      m_BrowseResultCache = new Dictionary<string, MELRANIAInfo>();
      String sMelraniaInfo = Application.LocalUserAppDataPath + @"\MelraniaHeaderInfos.xml";
      // A missing file leaves an empty dictionary, which still counts as loaded.
      if (!File.Exists(sMelraniaInfo)) return m_BrowseResultCache;

      try
      {
        using (StreamReader fs = new StreamReader(sMelraniaInfo, true))
        {
          XmlTextReader reader = new XmlTextReader(fs);
          reader.WhitespaceHandling = WhitespaceHandling.None;
          reader.DtdProcessing = DtdProcessing.Prohibit;
          reader.Read();
          // Thrown into the catch below, which logs it and keeps the empty cache.
          if (!reader.IsStartElement("MELRANIAInfos")) throw new Exception("Bad Xml");
          string attribute = reader.GetAttribute("Version");
          reader.ReadStartElement();

          // Version checking
          Version attVer = string.IsNullOrEmpty(attribute) ? new Version(0, 0) : new Version(attribute);
          // A missing Version counts as 0.0. Any mismatch skips every entry, and a malformed
          // version string throws into the catch.
          if (attVer == sCurrentVersion)
          {
            while (reader.IsStartElement("MELRANIAInfo"))
            {
              MELRANIAInfo ltgi = new MELRANIAInfo();
              ltgi.ReadXml(reader);
              // Keeps entries with no results or whose first result has a file name. Entries are
              // keyed by their stored Name, and for duplicates the first one wins.
              if (ltgi.BrowseResults.Count <= 0 || !string.IsNullOrEmpty(ltgi.BrowseResults[0].filename))
              {
                if (!m_BrowseResultCache.ContainsKey(ltgi.Name))
                {
                  m_BrowseResultCache.Add(ltgi.Name, ltgi);
                }
              }
            }
          }

          reader.Close();
        }
      }
      catch (Exception ex)
      {
        // Entries read before a failure stay in the cache, and the cache is still treated as
        // loaded.
        TraceHelper.TraceError(ex, true);
      }

      ShrinkBrowseResultCache();

      return m_BrowseResultCache;
    }
    #endregion

    #region SaveBrowseResultCache
    /// <summary>
    /// Does nothing if the cache was never loaded or was cleared, so the stored file is kept.
    /// </summary>
    public static void SaveBrowseResultCache()
    {
      if (m_BrowseResultCache == null) return;
      String sMelraniaInfo = Application.LocalUserAppDataPath + @"\MelraniaHeaderInfos.xml";

      try
      {
        // Overwrites the whole file in UTF-16; the loader's encoding detection reads it back.
        using (StreamWriter sw = new StreamWriter(sMelraniaInfo, false, Encoding.Unicode))
        {
          XmlTextWriter writer = new XmlTextWriter(sw);
          writer.Formatting = Formatting.Indented;
          writer.WriteStartDocument();
          writer.WriteStartElement("MELRANIAInfos");
          writer.WriteAttributeString("Version", sCurrentVersion.ToString());

          foreach (KeyValuePair<string, MELRANIAInfo> kvp in m_BrowseResultCache)
          {
            kvp.Value.WriteXml(writer);
          }

          writer.WriteEndDocument();
          writer.Close();
        }
      }
      catch (Exception ex)
      {
        TraceHelper.TraceError(ex, true);
      }
    }
    #endregion

    #region GetMelraniaInfos
    public static ArrayList GetMelraniaInfos(string path)
    {
      FileInfo fi = new FileInfo(path);
      if (fi == null) return null;

      Dictionary<string, MELRANIAInfo> cache = GetBrowseResultCache();
      string fullName = ConvertPath(path);
      if (cache == null || !cache.ContainsKey(fullName)) return null;

      ArrayList ale = new ArrayList();
      MELRANIAInfo melraniaInfo = cache[fullName];
      if (melraniaInfo == null) return null;
      // A changed write time, compared as its ToString form, or a changed length makes the lookup
      // return null. The stale entry stays until StoreMelraniaInfos overwrites it.
      if (melraniaInfo.ChangeTime != fi.LastWriteTimeUtc.ToString()) return null;
      if (melraniaInfo.FileSize != fi.Length) return null;

      // Marked used on each hit, just as StoreMelraniaInfos does on each store.
      melraniaInfo.SetUsed();

      // The caller gets a new ArrayList, so changes to it do not alter the cached list.
      ale.AddRange(melraniaInfo.BrowseResults);
      return ale;
    }
    #endregion

    #region StoreMelraniaInfos
    public static void StoreMelraniaInfos(string path, BrowseResult br)
    {
      List<BrowseResult> al = new List<BrowseResult>();
      al.Add(br);
      StoreMelraniaInfos(path, al);
    }
    /// <summary>
    /// Records the file's current write time and size, so GetMelraniaInfos accepts the entry until
    /// the file changes. Nothing reaches disk before SaveBrowseResultCache.
    /// </summary>
    public static void StoreMelraniaInfos(string path, List<BrowseResult> al)
    {
      FileInfo fi = new FileInfo(path);
      if (fi == null) return;

      String fullName = ConvertPath(path);
      Dictionary<String, MELRANIAInfo> cache = GetBrowseResultCache();
      MELRANIAInfo melraniaInfo = null;
      if (cache.ContainsKey(fullName))
      {
        melraniaInfo = cache[fullName];
      }
      else
      {
        melraniaInfo = new MELRANIAInfo();
        cache.Add(fullName, melraniaInfo);
      }

      // Daten aktualisieren
      melraniaInfo.Name = fullName;
      melraniaInfo.ChangeTime = fi.LastWriteTimeUtc.ToString();
      melraniaInfo.FileSize = fi.Length;
      melraniaInfo.SetUsed();
      // Replaces any earlier results rather than appending to them.
      melraniaInfo.BrowseResults.Clear();
      melraniaInfo.BrowseResults.AddRange(al);
    }
    #endregion
  }
}
