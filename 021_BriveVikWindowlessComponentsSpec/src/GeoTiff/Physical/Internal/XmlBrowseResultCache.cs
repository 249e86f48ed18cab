/*
 * Keeps GeoTiffInfos per full path in one shared in-memory dictionary, saved as GeoTiffInfos.xml
 * in the user's local application data folder. The dictionary is loaded from the file on first
 * access. Reload drops it so the next access reads the file again, and Clear also deletes the
 * file. BeginStoreResults loads the dictionary, StoreInfos adds new paths, and EndStoreResults
 * writes the whole dictionary back over the file. Read and write errors are traced and not thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Xml;
using BriveVik.Common.Logging;
using BriveVik.OGRWrapper.GeoTiff;
using System.Windows.Forms;
using BriveVik.Common.Strings;

namespace BriveVik.WindowlessComponents.Special.GeoTiff.Physical.Internal
{
    public class XmlBrowseResultCache : IBrowseResultCache
    {
        /// <summary>
        /// The constructor is private, so within this class this property is the only way to obtain
        /// an instance.
        /// </summary>
        public static XmlBrowseResultCache Instance { get; set; } = new XmlBrowseResultCache();

        private XmlBrowseResultCache()
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Keys are exact path strings, so "C:\A.TIF" and "c:\a.tif" are different entries.
        /// </summary>
        private string ConvertPath(string s)
        {
            // The key is the path itself. The full path is also kept in
            // Filename.
            return s;
        }

        /// <summary>
        /// Written into the file's root element; a file is loaded only when its version equals this
        /// one.
        /// </summary>
        private Version sCurrentVersion = new Version(1, 0);

        /// <summary>
        /// The next access starts from an empty dictionary because the file is gone.
        /// </summary>
        public void Clear()
        {
            string cacheFile = Application.LocalUserAppDataPath + "\\GeoTiffInfos.xml";
            if (File.Exists(cacheFile))
                File.Delete(cacheFile);
            m_BrowseResultCache = null;
        }

        public void Reload()
        {
            m_BrowseResultCache = null;
        }

        private Dictionary<string, GeoTiffInfos> m_BrowseResultCache;

        /// <summary>
        /// The dictionary is cached before reading. If the read fails partway, the entries added so
        /// far stay as the loaded cache.
        /// </summary>
        private Dictionary<string, GeoTiffInfos> GetBrowseResultCache()
        {
            if (m_BrowseResultCache != null)
                return m_BrowseResultCache;
            m_BrowseResultCache = new System.Collections.Generic.Dictionary<string, GeoTiffInfos>();

            string cacheFile = Application.LocalUserAppDataPath + "\\GeoTiffInfos.xml";
            if (!File.Exists(cacheFile))
                return m_BrowseResultCache;

            try
            {
                using (StreamReader sr = new StreamReader(cacheFile, true))
                {
                    XmlTextReader xr = new XmlTextReader(sr);
                    // No external resources are resolved while reading the cache file.
                    xr.XmlResolver = null;
                    xr.WhitespaceHandling = WhitespaceHandling.None;
                    xr.Read();
                    if (!xr.IsStartElement("GeoTiffInfos"))
                        throw new Exception("Bad Xml");

                    string userVersion = xr.GetAttribute("Version");
                    xr.ReadStartElement();

                    // A missing Version attribute counts as 0.0, which differs from 1.0. All
                    // entries are then skipped and the next EndStoreResults overwrites the file.
                    Version ver = string.IsNullOrEmpty(userVersion) ? new Version(0, 0) : new Version(userVersion);
                    if (ver == sCurrentVersion)
                    {
                        while (xr.IsStartElement("GeoTiffInfo"))
                        {
                            var gti = new GeoTiffInfos();
                            gti.Description = xr.GetAttribute("Description");
                            gti.Filename = xr.GetAttribute("Filename");
                            string proj4Params = xr.GetAttribute("Proj4Params");
                            gti.Proj4Params = ArgumentParser.Parse(proj4Params);
                            // A duplicate Filename throws here; the catch below keeps the entries
                            // read before it and skips the rest.
                            m_BrowseResultCache.Add(ConvertPath(gti.Filename), gti);

                            xr.Read();
                        }
                    }
                    xr.Close();
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
            return m_BrowseResultCache;
        }

        public void BeginStoreResults()
        {
            // Loading first lets EndStoreResults write back the old entries together with the new
            // ones.
            GetBrowseResultCache();
        }

        public void EndStoreResults()
        {
            // If nothing was loaded or stored since the last Clear or Reload, the file is left
            // untouched.
            if (m_BrowseResultCache == null)
                return;

            string cacheFile = Path.Combine(Application.LocalUserAppDataPath, "GeoTiffInfos.xml");

            try
            {
                // The file is overwritten in UTF-16 with the full dictionary.
                using (StreamWriter sw = new StreamWriter(cacheFile, false, Encoding.Unicode))
                {
                    XmlTextWriter xw = new XmlTextWriter(sw);
                    xw.Formatting = Formatting.Indented;
                    xw.WriteStartDocument();
                    xw.WriteStartElement("GeoTiffInfos");
                    xw.WriteAttributeString("Version", this.sCurrentVersion.ToString());

                    foreach (KeyValuePair<string, GeoTiffInfos> kvp in m_BrowseResultCache)
                    {
                        GeoTiffInfos gti = kvp.Value;
                        // Entries stored with a null value are left out of the file.
                        if (gti != null)
                        {
                            xw.WriteStartElement("GeoTiffInfo");
                            xw.WriteAttributeString("Description", gti.Description);
                            xw.WriteAttributeString("Filename", gti.Filename);
                            xw.WriteAttributeString("Proj4Params", ArgumentParser.StringRepresentation(gti.Proj4Params));
                            xw.WriteEndElement();
                        }
                    }

                    xw.WriteEndDocument();
                    xw.Close();
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }

        public GeoTiffInfos GetInfos(string path)
        {
            Dictionary<string, GeoTiffInfos> dHisContent = GetBrowseResultCache();

            path = ConvertPath(path);
            // A miss and an entry stored as null both return null.
            if (!dHisContent.ContainsKey(path))
                return null;
            return dHisContent[path];
        }

        public void StoreInfos(string path, GeoTiffInfos gti)
        {
            path = ConvertPath(path);
            Dictionary<string, GeoTiffInfos> dHisContent = GetBrowseResultCache();
            // An existing entry for the path is kept; nothing is written to disk until
            // EndStoreResults.
            if (!dHisContent.ContainsKey(path))
            {
                m_BrowseResultCache.Add(path, gti);
            }
        }
    }
}
