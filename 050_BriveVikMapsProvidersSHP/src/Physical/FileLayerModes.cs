using BriveVik.Maps.Exceptions;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Area;
using BriveVik.Maps.Layout.Styles.Line;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Layer.SpecialTextual.Legacy;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.Maps.Providers.SHP.Properties;
using BriveVik.Maps.Providers.SHP.Util;
using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Fonts;
using BriveVik.Maps.Layout.Images;
using BriveVik.Maps.Layout.Maths;
using BriveVik.Maps.Layout.Styles.Point;
using BriveVik.Maps.Presentation;
using BriveVik.OGRWrapper;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>
	/// Selects whether a file is handled as one layer or as several layers.
	/// </summary>
	public enum FileLayerModes
	{
		SingleLayer,
		MultiLayers
	}
}
