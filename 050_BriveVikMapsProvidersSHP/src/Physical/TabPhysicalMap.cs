/*
 * Binds the MapInfo TAB format to the shared OGR-based physical map. It answers browsing and
 * filtering questions from a quick binary read of the companion .MAP file instead of opening OGR.
 * GetFeatureTypeQuick reads four object counts and turns them into a total and a single feature
 * type. The icon, the feature count and the AllowFile decision all come from that one result.
 * AllowFile admits only files of one geometry kind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BriveVik.Common.IO;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.OGRWrapper;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>Eine RAW-Datei (z.B. ESRI-Shapedatei) die im Filesystem liegt, die das Physicalmap kapselt.</summary>
	public class TabPhysicalMap : OgrBasePhysicalMap
	{
		#region Constructor
		///<summary>ctor</summary>
		public TabPhysicalMap()
			: base()
		{
		}

		///<summary>ctor</summary>
		public TabPhysicalMap(BriveVik.OGRWrapper.Layer shpFile)
			: base(shpFile)
		{
		}
		#endregion

		protected override OgrGeoDataFormat GetGeoDataFormat() => TabFormat.Instance;

		private static _TabQuickInfo GetFeatureTypeQuick(string path)
		{
			// Swaps only the extension, keeping the case of the rest of the path and following
			// the case of the original extension.
			string tabExtension = Path.GetExtension(path);
			// Swaps only the extension and follows the case of the original one. For example,
			// "Roads.TAB" becomes "Roads.MAP", while "roads.tab" and "Roads.Tab" become ".map"
			// files.
			path = Path.ChangeExtension(path, tabExtension == tabExtension.ToUpperInvariant() ? ".MAP" : ".map");
			FileStream fileStream = null;
			_TabQuickInfo quickInfo = new _TabQuickInfo();

			// A missing .MAP file reports -1 features and Unknown.
			if (FileHelper.Exists(path) == false)
			{
				quickInfo.FeatureCount = -1;
				quickInfo.FeatureType = FeatureType.Unknown;
				return quickInfo;
			}

			try
			{
				fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
				BinaryReader binaryReader = new BinaryReader(fileStream);
				// Reads four consecutive Int32 counts starting at this fixed offset, in the order
				// point, polyline, polygon, text.
				fileStream.Seek(0x013C, SeekOrigin.Begin);

				int nPointCount = binaryReader.ReadInt32();
				int nPolylineCount = binaryReader.ReadInt32();
				int nPolygonCount = binaryReader.ReadInt32();
				int nTextCount = binaryReader.ReadInt32();

				// For example, counts of 5, 0, 0 and 0 give a total of 5 and MultiPoint.
				quickInfo.FeatureCount = nPointCount + nPolylineCount + nPolygonCount + nTextCount;

				// Exactly one non-zero kind selects that kind, with text alone counting as
				// GeometryCollection. All zero gives Unknown, and any mix gives
				// GeometryCollection.
				if (nPointCount > 0 && nPolylineCount == 0 && nPolygonCount == 0 && nTextCount == 0)
				{
					quickInfo.FeatureType = FeatureType.MultiPoint;
				}
				else if ((nPointCount == 0) && (nPolylineCount > 0) && (nPolygonCount == 0) && (nTextCount == 0))
				{
					quickInfo.FeatureType = FeatureType.Polyline;
				}
				else if ((nPointCount == 0) && (nPolylineCount == 0) && (nPolygonCount > 0) && (nTextCount == 0))
				{
					quickInfo.FeatureType = FeatureType.Polygon;
				}
				else if ((nPointCount == 0) && (nPolylineCount == 0) && (nPolygonCount == 0) && (nTextCount > 0))
				{
					quickInfo.FeatureType = FeatureType.GeometryCollection;
				}
				else if ((nPointCount == 0) && (nPolylineCount == 0) && (nPolygonCount == 0) && (nTextCount == 0))
				{
					quickInfo.FeatureType = FeatureType.Unknown;
				}
				else
				{
					quickInfo.FeatureType = FeatureType.GeometryCollection;
				}
			}
			catch
			{
			}
			finally
			{
				// If the file cannot be opened or read, the error is swallowed and the count keeps
				// its initial -1.
				if (fileStream != null)
					fileStream.Close();
			}

			return quickInfo;
		}

		public override BrowseResultImageTypes GetIconKey(string path, string layerName)
		{
			return GetTabIconKey(path);
		}

		public static BrowseResultImageTypes GetTabIconKey(string path)
		{
			var _featureType = GetFeatureTypeQuick(path).FeatureType;
			switch (_featureType)
			{
				case FeatureType.Polyline:
					return BrowseResultImageTypes.PolylineShape;
				case FeatureType.Polygon:
					return BrowseResultImageTypes.PolygonShape;
				default:
					// Only MultiPoint gets the point icon; GeometryCollection, Unknown and
					// anything else get NoShape.
					return _featureType == FeatureType.MultiPoint ? BrowseResultImageTypes.PointShape : BrowseResultImageTypes.NoShape;
			}
		}

		protected override bool AllowFile(string filename)
		{
			var inf = GetFeatureTypeQuick(filename);
			// Rejects mixed or text-only content, empty files and files whose .MAP file is
			// missing.
			return inf.FeatureType != FeatureType.GeometryCollection && inf.FeatureType != FeatureType.Unknown;
		}

		public override int GetFeatureCount(string path, string layerName)
		{
			var inf = GetFeatureTypeQuick(path);
			return inf.FeatureCount;
		}

		protected override IEnumerable<string> InternalGetSupportFiles(string mainFilename)
		{
			// Names the companion files that belong with a .tab file.
			yield return Path.ChangeExtension(mainFilename, ".ind");
			yield return Path.ChangeExtension(mainFilename, ".dat");
			yield return Path.ChangeExtension(mainFilename, ".map");
			yield return Path.ChangeExtension(mainFilename, ".id");
		}

		protected override bool InternalIsEmbeddable(IServiceProvider serviceProvider, string connectionString)
		{
			return true;
		}

		private class _TabQuickInfo
		{
			public FeatureType FeatureType;
			/// <summary>
			/// -1 marks a count that could not be read.
			/// </summary>
			public int FeatureCount = -1;
		}
	}
}
