/*
 * Binds the TopoJSON format to the shared OGR-based physical map. Files ending in .tjson or
 * .topojson pass through the base check. A plain .json file is accepted only if its first bytes
 * declare a Topology type, which keeps other JSON files out. Feature counts are reported as -1, no
 * companion files are listed, and every connection string is treated as embeddable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.OGRWrapper;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>Eine RAW-Datei (z.B. ESRI-Shapedatei) die im Filesystem liegt, die das Physicalmap kapselt.</summary>
	public class TopoJsonPhysicalMap : OgrBasePhysicalMap
	{
		#region Constructor
		///<summary>ctor</summary>
		public TopoJsonPhysicalMap()
			: base()
		{
		}

		///<summary>ctor</summary>
		public TopoJsonPhysicalMap(BriveVik.OGRWrapper.Layer shpFile)
			: base(shpFile)
		{
		}
		#endregion

		protected override OgrGeoDataFormat GetGeoDataFormat() => TopoJsonFormat.Instance;

		public override int GetFeatureCount(string path, string layerName)
		{
			return -1;
		}

		protected override bool AllowFile(string filename)
		{
			// .json is shared with other JSON content, so only that extension triggers the content
			// check.
			var ext = Path.GetExtension(filename).ToLower();
			if (ext != ".json")
				return base.AllowFile(filename);

			return TopoJsonPhysicalMap.DetectTopoJsonByContentQuick(filename);
		}

		/// <summary>
		/// Decodes at most the first 500 bytes as UTF-8. A plain "Topology" substring test screens
		/// the text first, then a case-insensitive regex requires a "type": "Topology" pair. Any
		/// I/O error returns false.
		/// </summary>
		public static bool DetectTopoJsonByContentQuick(string filePath)
		{
			try
			{
				using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{
					byte[] buffer = new byte[500]; // Nur 500 Zeichen lesen (schnell)
					fs.Read(buffer, 0, buffer.Length);
					string content = Encoding.UTF8.GetString(buffer);

					if (!content.Contains("Topology"))
						return false;

					Regex typeTopologyRegex = new Regex("\"type\"\\s*:\\s*\"Topology\"", RegexOptions.IgnoreCase);
					bool isTopology = typeTopologyRegex.IsMatch(content);
					return isTopology;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		protected override bool InternalIsEmbeddable(IServiceProvider serviceProvider, string connectionString)
		{
			return true;
		}
		protected override IEnumerable<string> InternalGetSupportFiles(string mainFilename)
		{
			yield break;
		}
	}
}
