/*
 * Keeps a per-user, process-wide memo of GeoTiffInfos keyed by a hash of the file path. The
 * dictionary is loaded lazily from an XML file in the local application data folder on the first
 * lookup or store, and is written back only when SaveBrowseResultCache is called. After
 * ClearCache, the next access rereads the file, so unsaved entries are lost. Load and save errors
 * are traced and swallowed.
 */
using Acme.Common.Logging;
using Acme.Common.Strings;
using Acme.OGRWrapper.GeoTiff;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Acme.WindowlessComponents.Special.GeoTiff.Physical.Internal
{
    internal static class BrowseResultCache
    {
        private static Version sCurrentVersion = new Version(1, 0);
        private static Dictionary<string, GeoTiffInfos> m_BrowseResultCache = null;

        /// <summary>
        /// Keys are the hexadecimal form of the path's hash code rather than the path itself, so
        /// lookups and stores compare only these hash strings.
        /// </summary>
        private static string ConvertPath(string s)
        {
            return s.GetHashCode().ToString("X");
        }

        public static void ClearCache()
        {
            m_BrowseResultCache = null;
        }

        private static Dictionary<string, GeoTiffInfos> GetBrowseResultCache()
        {
            if (m_BrowseResultCache != null)
                return m_BrowseResultCache;

            m_BrowseResultCache = new Dictionary<string, GeoTiffInfos>();

            // This name must match the one SaveBrowseResultCache writes, or saved entries are
            // never read back.
            var chachename = Application.LocalUserAppDataPath + "\\GeoTiffInfos.xml";
            if (!File.Exists(chachename))
                return m_BrowseResultCache;

            try
            {
                using (var reader = new StreamReader(chachename, true))
                {
                    var xmlReader = new XmlTextReader(reader);
                    xmlReader.XmlResolver = null;
                    xmlReader.WhitespaceHandling = WhitespaceHandling.None;
                    // IsStartElement moves to content first, so the XML declaration written on
                    // save is skipped before the root is checked.
                    xmlReader.Read();
                    if (!xmlReader.IsStartElement("GeoTiffInfos"))
                        throw new Exception("Bad Xml");
                    var sversion = xmlReader.GetAttribute("Version");
                    xmlReader.ReadStartElement();
                    // A missing Version attribute becomes 0.0, so such a file, like any file whose
                    // version differs from 1.0, loads no entries, and the next save overwrites it.
                    var version = string.IsNullOrEmpty(sversion) ? new Version(0, 0) : new Version(sversion);
                    if (version == sCurrentVersion)
                        while (xmlReader.IsStartElement("GeoTiffInfo"))
                        {
                            var gti = new GeoTiffInfos();
                            gti.Description = xmlReader.GetAttribute("Description");
                            gti.Filename = xmlReader.GetAttribute("Filename");
                            var sproj4 = xmlReader.GetAttribute("Proj4Params");
                            gti.Proj4Params = ArgumentParser.Parse(sproj4);
                            // A duplicate key throws here; the catch keeps the entries read before
                            // it.
                            m_BrowseResultCache.Add(ConvertPath(gti.Filename), gti);
                            // Each entry is written with attributes only, so it is an empty
                            // element and one Read moves to the next sibling.
                            xmlReader.Read();
                        }
                    xmlReader.Close();
                }
            }
            catch (Exception e)
            {
                TraceHelper.TraceError(e, true);
            }
            return m_BrowseResultCache;
        }

        public static void SaveBrowseResultCache()
        {
            // If the cache was never loaded or stored into, the file on disk is left untouched.
            if (m_BrowseResultCache == null)
                return;
            var fn = Path.Combine(Application.LocalUserAppDataPath, "GeoTiffInfos.xml");
            try
            {
                using (var writer = new StreamWriter(fn, false, Encoding.Unicode))
                {
                    var xmlWriter = new XmlTextWriter(writer);
                    xmlWriter.Formatting = Formatting.Indented;
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("GeoTiffInfos");
                    xmlWriter.WriteAttributeString("Version", sCurrentVersion.ToString());

                    foreach (var geotiffinfos in m_BrowseResultCache)
                    {
                        var gti = geotiffinfos.Value;
                        // Null values can come from StoreTiffInfos and are left out of the file.
                        if (gti != null)
                        {
                            xmlWriter.WriteStartElement("GeoTiffInfo");
                            xmlWriter.WriteAttributeString("Description", gti.Description);
                            xmlWriter.WriteAttributeString("Filename", gti.Filename);
                            xmlWriter.WriteAttributeString("Proj4Params", ArgumentParser.StringRepresentation(gti.Proj4Params));
                            xmlWriter.WriteEndElement();
                        }
                    }
                    xmlWriter.WriteEndDocument();
                    xmlWriter.Close();
                }
            }
            catch (Exception e)
            {
                TraceHelper.TraceError(e, true);
            }
        }

        public static GeoTiffInfos GetGeoTiffInfos(string path)
        {
            var bc = GetBrowseResultCache();
            path = ConvertPath(path);
            // A miss returns null and does not probe the file again.
            if (!bc.ContainsKey(path))
                return null;
            return bc[path];
        }
        public static void StoreTiffInfos(string path, GeoTiffInfos gti)
        {
            path = ConvertPath(path);
            // The first stored value for a key wins, and later stores are ignored. The call also
            // loads the cache, so the field is non-null for the Add.
            if (!GetBrowseResultCache().ContainsKey(path))
                m_BrowseResultCache.Add(path, gti);
        }
    }
}
