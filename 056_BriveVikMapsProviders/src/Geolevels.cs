/*
 * Loads two ID-to-text tables, for hierarchies and for coordinate systems, through one shared
 * instance. It reads Geolevel.ini embedded in the assembly first, then an optional Geolevel.ini in
 * the startup folder. Entries in the folder file overwrite embedded entries with the same ID. The
 * tables answer description lookups by ID and, for hierarchies, ID lookups by description.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers.Browsing;

using res=BriveVik.Maps.Providers.Properties.Resources;

namespace BriveVik.Maps.Providers
{
	public sealed class Geolevels
	{
        public static Geolevels Instance { get; } = new Geolevels();


		private Dictionary<uint, string> m_geoLevelsHierarchie;
        private Dictionary<uint, string> m_geoLevelsKoordinatensystem;
        /// <summary>
        /// Field initializers run before the constructor body, so this path is fixed before
        /// InitGeoLevels reads it, and nothing changes it afterwards.
        /// </summary>
        private string m_filename = DefaultFilename;

		private Geolevels()
		{
			InitGeoLevels();
		}

		public string Filename
		{
			get { return m_filename; }
		}

		public static string DefaultFilename
		{
			get { return Path.Combine(Common.GlobalConfig.Application.StartupPath, @"Geolevel.ini"); }
		}

        public string GetHierarchyDescription(uint nHierarchyId)
        {
            string result = null;
            if (false == m_geoLevelsHierarchie.TryGetValue(nHierarchyId, out result))
            {
                result = string.Format(res.FmtKategorie_0_, nHierarchyId);
            }
            else
            {
                // Only hierarchy descriptions go through the localization table. Coordinate-system
                // descriptions are returned as stored.
                result = LocalizedGeoLevelEntry.Instance.TranslateGeoLevelEntry(result);
            }

            return result;
        }

        public uint GetFromHierarchyDescription(string descr)
        {
            // Rebuilds both tables from the resource and the file on every call before searching.
            InitGeoLevels();

            // Matches descriptions case-insensitively and returns the first key found; 0 doubles
            // as the no-match result.
            Func<string, uint> findIdFromDescr = (_d) =>
                m_geoLevelsHierarchie
                .Where(_kvp => string.Equals(_kvp.Value, _d, StringComparison.OrdinalIgnoreCase))
                .Select(_kvp => _kvp.Key).FirstOrDefault();
            uint id = findIdFromDescr(descr);
            if (id != 0u)
            {
                return id;
            }

            // If the raw text matched nothing, it is tried once more after translation. When
            // translation leaves the text unchanged there is nothing new to search, so 0 is
            // returned.
            string trans = LocalizedGeoLevelEntry.Instance.TranslateGeoLevelEntry(descr);
            if (descr == trans)
            {
                return 0u;
            }

            id = findIdFromDescr(trans);
            return id;
        }

        public IEnumerable<uint> GetHierarchieIDs()
        {
            return m_geoLevelsHierarchie.Keys;
        }


        public string GetKoordinatensystemDescription(uint nKoordinatensystemId)
        {
            string result = null;
            if (false == m_geoLevelsKoordinatensystem.TryGetValue(nKoordinatensystemId, out result))
            {
                result = string.Format(res.FmtKategorie_0_, nKoordinatensystemId);
            }
            return result;
        }

        public IEnumerable<uint> GetKoordinatensystemIDs()
        {
            return m_geoLevelsKoordinatensystem.Keys;
        }

		private void InitGeoLevels()
		{
			m_geoLevelsHierarchie = new Dictionary<uint, string>(30);
			m_geoLevelsKoordinatensystem = new Dictionary<uint, string>(30);

			try
			{
                var dllAssembly = Assembly.GetExecutingAssembly();
                var dllStream = dllAssembly.GetManifestResourceStream(typeof(Resources), @"Geolevel.ini");
                // The embedded copy is read first, with its encoding detected from a byte-order
                // mark. Any failure here also skips the folder file, because both reads share one
                // try block.
                using (var sr = new StreamReader(dllStream, true))
                {
                    InitFromStream(sr);
                }

                var iniFile = this.Filename;
				if (!File.Exists(iniFile))
					return;

				using (StreamReader sr = new StreamReader(iniFile, Encoding.Default))
				{
                    InitFromStream(sr);
				}
			}
			catch (Exception e)
			{
				// Errors are only traced; the tables keep whatever was parsed before the failure.
				TraceHelper.TraceAndReportError(e);
			}
		}

        /// <summary>
        /// Accepts lines such as "H12=Roads". The first character picks the table (H for hierarchy,
        /// K for coordinate system), the digits after it are the ID, and the text after '=' is the
        /// description.
        /// </summary>
        private void InitFromStream(StreamReader fs)
        {
            string line = null;
            while ((line = fs.ReadLine()) != null)
            {
                if (line.Length < 2)
                    continue;

                char type = line[0];
                if (type != 'H' && type != 'K')
                    continue;

                // Lines with no '=' or with more than one are skipped, as are IDs that do not
                // parse as uint. A repeated ID keeps its last value.
                string[] strarr = line.Split('=');
                if (strarr.Length != 2)
                    continue;

                strarr[0] = strarr[0].Substring(1);
                uint n;
                if (uint.TryParse(strarr[0], out n))
                {
                    if (type == 'K')
                        m_geoLevelsKoordinatensystem[n] = strarr[1];
                    else if (type == 'H')
                        m_geoLevelsHierarchie[n] = strarr[1];
                }
            }
        }
    }
}
