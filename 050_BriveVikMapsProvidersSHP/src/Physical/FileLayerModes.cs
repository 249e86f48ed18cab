/*
 * Choice between a single layer and multiple layers for a file-based map source.
 */
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Layer.SpecialTextual.Legacy;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.Maps.Providers.SHP.Properties;
using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.OGRWrapper;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	public enum FileLayerModes
	{
		SingleLayer,
		MultiLayers
	}
}
