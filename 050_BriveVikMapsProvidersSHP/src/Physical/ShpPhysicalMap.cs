/*
 * Binds the shapefile format to the shared OGR-based physical map. It answers browsing questions
 * by reading file headers directly, without opening OGR. The feature count comes from the size of
 * the .shx index. The icon comes from the shape type in the .shp header and is cached per path. It
 * also names the .dbf, .prj, .shx and .cpg companion files and adds a codepage command when a file
 * is known.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Shapes;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.SHP.Physical.Commands;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.OGRWrapper;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>Eine RAW-Datei (z.B. ESRI-Shapedatei) die im Filesystem liegt, die das Physicalmap kapselt.</summary>
	public class ShpPhysicalMap : OgrBasePhysicalMap
	{
		#region Fields
		/// <summary>
		/// Path-to-icon cache shared across calls and guarded by a lock on itself. It is emptied
		/// once it grows past 25 entries.
		/// </summary>
		private Dictionary<string, BrowseResultImageTypes> _IconKeyCache = new Dictionary<string, BrowseResultImageTypes>();
		#endregion

		#region Constructor
		///<summary>ctor</summary>
		public ShpPhysicalMap()
			: base()
		{
		}

		///<summary>ctor</summary>
		public ShpPhysicalMap(BriveVik.OGRWrapper.Layer shpFile)
			: base(shpFile)
		{
		}
		#endregion

		protected override OgrGeoDataFormat GetGeoDataFormat() => ShpFormat.Instance;

		/// <summary>Gets the feature count from the shx file of the given shp file.</summary>
		public static int GetShpFeatureCount(string path)
		{
			// Assumes the path ends in a four-character extension such as ".shp", which is
			// replaced by ".shx". A missing index gives -1.
			var shxFilename = path.Remove(path.Length - 4, 4) + ".shx";
			if (System.IO.File.Exists(shxFilename) == false)
				return -1;

			var fileInfo = new FileInfo(shxFilename);
			// Subtracts the 100-byte header and divides by the 8-byte record size; for example, a
			// 180-byte .shx gives (180 - 100) / 8 = 10 features.
			var count = (int)((fileInfo.Length - 100) / 8);
			return count;
		}

		public override BrowseResultImageTypes GetIconKey(string path, string layerName)
		{
			// The lock makes lookup, clearing and insertion one step for concurrent callers.
			lock (this._IconKeyCache)
			{
				if (!this._IconKeyCache.TryGetValue(path, out var iconKey))
				{
					iconKey = ShpPhysicalMap.GetShpIconKey(path);
					// Checked before inserting, so the cache holds at most 26 entries before it is
					// emptied and restarts with one.
					if (this._IconKeyCache.Count > 25)
						this._IconKeyCache.Clear();

					this._IconKeyCache[path] = iconKey;
				}

				return iconKey;
			}
		}

		public static BrowseResultImageTypes GetShpIconKey(string path)
		{
			int geometryType = 0;
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
				BinaryReader binaryReader = new BinaryReader(fileStream);
				// Byte 32 of a shapefile header holds the shape type as a little-endian Int32,
				// which is what BinaryReader reads.
				fileStream.Seek(32, SeekOrigin.Begin);
				geometryType = binaryReader.ReadInt32();
			}
			catch
			{
			}
			finally
			{
				// Any open or read failure is swallowed and leaves geometryType at 0, which falls
				// through to NoShape.
				if (fileStream != null)
					fileStream.Close();
			}

			switch (geometryType)
			{
				case (int)ShapeGeometryType.PointShape:
				case (int)ShapeGeometryType.PointZShape:
				case (int)ShapeGeometryType.PointMShape:
				case (int)ShapeGeometryType.MultiPointShape:
				case (int)ShapeGeometryType.MultiPointZShape:
				case (int)ShapeGeometryType.MultiPointMShape:
					return BrowseResultImageTypes.PointShape;
				case (int)ShapeGeometryType.PolyLineShape:
				case (int)ShapeGeometryType.PolyLineZShape:
				case (int)ShapeGeometryType.PolyLineMShape:
					return BrowseResultImageTypes.PolylineShape;
				case (int)ShapeGeometryType.PolygonShape:
				case (int)ShapeGeometryType.PolygonZShape:
				case (int)ShapeGeometryType.PolygonMShape:
					return BrowseResultImageTypes.PolygonShape;
			}

			// Null shapes, unreadable files and any type not listed above all map to NoShape.
			return BrowseResultImageTypes.NoShape;
		}

		public override int GetFeatureCount(string path, string layerName)
		{
			return GetShpFeatureCount(path);
		}

		protected override IEnumerable<string> InternalGetSupportFiles(string mainFilename)
		{
			yield return Path.ChangeExtension(mainFilename, ".dbf");
			yield return Path.ChangeExtension(mainFilename, ".prj");
			yield return Path.ChangeExtension(mainFilename, ".shx");
			yield return Path.ChangeExtension(mainFilename, ".cpg");
		}

		protected override bool InternalIsEmbeddable(IServiceProvider serviceProvider, string connectionString)
		{
			return true;
		}

		public override CommandCollection Commands
		{
			get
			{
				var coll = base.Commands;
				// The codepage command is added only when a file name is set.
				if (!string.IsNullOrEmpty(this.Filename))
				{
					var cmd = new CmdSetShpCodepage(this.Filename);
					coll.Add(cmd);
				}
				return coll;
			}
		}
	}
}
