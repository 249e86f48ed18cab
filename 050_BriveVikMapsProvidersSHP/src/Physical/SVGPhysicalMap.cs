/*
 * Binds the SVG format to the shared OGR-based physical map. It reports -1 as the feature count
 * without reading the file, lists no companion files, and treats every connection string as
 * embeddable.
 */
using System;
using System.Collections.Generic;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.OGRWrapper;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>Eine RAW-Datei (z.B. ESRI-Shapedatei) die im Filesystem liegt, die das Physicalmap kapselt.</summary>
	public class SVGPhysicalMap : OgrBasePhysicalMap
	{
		#region Constructor
		///<summary>ctor</summary>
		public SVGPhysicalMap()
			: base()
		{
		}

		///<summary>ctor</summary>
		public SVGPhysicalMap(BriveVik.OGRWrapper.Layer shpFile)
			: base(shpFile)
		{
		}
		#endregion

		protected override OgrGeoDataFormat GetGeoDataFormat() => SVGGeoFormat.Instance;

		public override int GetFeatureCount(string path, string layerName)
		{
			// -1 is the same value ShpPhysicalMap returns when no count can be read.
			return -1;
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
