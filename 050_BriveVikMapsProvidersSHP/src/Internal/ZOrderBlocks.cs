/*
 * Chooses the drawing order block for a layer. A ZOrder entry in a shape layer's connection string
 * wins, text layers get a label block by geometry kind, and other layers use DefaultZOrderBlocks.
 */
using BriveVik.Maps.Providers.SHP.Layer;

namespace BriveVik.Maps.Providers.SHP.Internal;

//Constants:

//1500    Standard
//special:

//5000		    Polygons: Beschriftung
//5100		    Linien:   Beschriftung
//5200		    Punkte:   Beschriftung
static class ZOrderBlocks
{
	public static int GetValue(ILogicalLayer layer)
	{
		int def = GetZOrderBlockFromConnectionString(layer as ShpLogicalLayer);
		// 1500 doubles as "no override", so an explicit ZOrder of 1500 falls through to the
		// type-based rules.
		if (def != 1500)
			return def;
		if (layer is TextLayer textLayer)
			return GetValue(textLayer);
		return DefaultZOrderBlocks.GetDefaultValue(layer);
	}

	public static int GetValue(TextLayer layer)
	{
		if (layer is BriveVik.Maps.Providers.SHP.Layer.SpecialTextual.TextLayerForPoints)
			return 5200;
		if (layer is BriveVik.Maps.Providers.SHP.Layer.SpecialTextual.TextLayerForPolygons)
			return 5000;
		if (layer is BriveVik.Maps.Providers.SHP.Layer.SpecialTextual.TextLayerForPolylines)
			return 5100;
		return DefaultZOrderBlocks.GetDefaultValue(layer);
	}

	public static int GetZOrderBlockFromConnectionString(ShpLogicalLayer? layer)
	{
		if (layer is null)
			return 1500;

		// A missing key or a non-integer value keeps 1500.
		var connectionStringArgs = Common.Strings.ConnectionStringParser.Parse(layer?.PhysicalLayer?.GetConnectionString());
		if (Common.Strings.ArgumentParser.TryGetFirstValue(connectionStringArgs, "ZOrder", out string zorder) &&
					int.TryParse(zorder, out int zOrderValue))
			return zOrderValue;
		return 1500;
	}
}
