/*
 * Keeps a per-user cache of ShpFileInfo records keyed by file name. The static constructor loads
 * it once from MapData.xml, and every SetInfo rewrites the file in full. GetInfo only adds new
 * entries in memory, so they reach the disk with the next SetInfo. Read and write errors are
 * traced, not thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.Logging;

namespace BriveVik.Maps.Providers.SHP.Physical.InfoCache
{
	/// <summary>
	///		Das sind ggf häufig vorkommende Infos.
	///		Sie werden in den UserAppData gespeichert.
	/// </summary>
	public static class GlobalShpInfos
	{
		static Dictionary<string, ShpFileInfo> m_globalShpInfos = null;
		/// <summary>
		/// Entries are loaded only when the file's Version attribute equals this value; any other
		/// version leaves the cache empty.
		/// </summary>
		static Version sCurrentVersion = new Version(1,0);

		/// <summary>
		///     Liegt im LocalUserAppDataPath
		/// </summary>
		public static string Filename=GlobalConfig.Application.LocalUserAppDataPath + @"\MapData.xml";

		static GlobalShpInfos()
		{
			ReadInfos();
		}

		/// <summary>
		///     Gibt die Info zum Filenamen zurück. Legt gegebenenfalls einen neuen Eintrag an.
		/// </summary>
		public static ShpFileInfo GetInfo(string s)
		{
			ShpFileInfo shf;
			// A new entry gets the file's current size and UTC last-write time and is kept in
			// memory without being saved.
			if(!m_globalShpInfos.TryGetValue(s, out shf))
			{
				shf = new ShpFileInfo();
				shf.Filename = s;
				var fi = new FileInfo(shf.Filename);
				if (fi != null)
				{
					shf.FileSize = fi.Length;
					shf.ChangeTime = fi.LastWriteTimeUtc.ToString();
				}
				m_globalShpInfos[s] = shf;
			}
			return shf;
		}

		public static void SetInfo(ShpFileInfo value)
		{
			SetInfo(value.Filename, value);
		}

		public static void SetInfo(string s, ShpFileInfo value)
		{
			// The key may differ from value.Filename; after a reload, the entry is keyed by
			// Filename.
			m_globalShpInfos[s] = value;
			var fi = new FileInfo(value.Filename);
			if (fi != null)
			{
				value.FileSize = fi.Length;
				value.ChangeTime = fi.LastWriteTimeUtc.ToString();
			}
			// The whole dictionary is written back on each call.
			StoreInfos();
		}

		private static void ReadInfos()
		{
			m_globalShpInfos = new Dictionary<string, ShpFileInfo>();
			string sFilename = Filename;
			if (File.Exists(sFilename))
			{
				try {
					using(StreamReader sr = new StreamReader(sFilename, true))
						using(XmlTextReader rdr = new XmlTextReader(sr)) {
						rdr.XmlResolver = null;
						rdr.WhitespaceHandling = WhitespaceHandling.None;
						rdr.Read();
						if (!rdr.IsStartElement("MapData")) {
							throw new Exception("Bad Xml");
						}
						string sVersion=rdr.GetAttribute("Version");
						rdr.ReadStartElement();
						// A missing Version attribute counts as 0.0, so such a file loads no
						// entries.
						var v=string.IsNullOrEmpty(sVersion) ? new Version(0,0) : new Version(sVersion);
						if (v==sCurrentVersion)
							while (rdr.IsStartElement("Map")) {
								ShpFileInfo shf = new ShpFileInfo();
								shf.ReadXml(rdr);
								// A later Map element with the same Filename replaces an earlier
								// one.
								m_globalShpInfos[shf.Filename] = shf;
							}
						rdr.Close();
					}
				}
				catch(Exception x)
				{
					TraceHelper.TraceError(x, true);
				}
			}
		}

		private static void StoreInfos()
		{
			string sFilename = Filename;
			try
			{
				// Overwrites the file, encoded as UTF-16 (Encoding.Unicode).
				using (StreamWriter sw = new StreamWriter(sFilename, false, Encoding.Unicode))
					using (XmlTextWriter wr = new XmlTextWriter(sw))
					{
						wr.Formatting = Formatting.Indented;
						wr.WriteStartDocument();
						wr.WriteStartElement("MapData");
						wr.WriteAttributeString("Version", sCurrentVersion.ToString());
						foreach (var kvp in m_globalShpInfos)
						{
							kvp.Value.WriteXml(wr);
						}
						// WriteEndDocument also closes the still open MapData element.
						wr.WriteEndDocument();
						wr.Close();
					}
			}
			catch(Exception x)
			{
				TraceHelper.TraceError(x, true);
			}
		}
	}
}
