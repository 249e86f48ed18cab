/*
 * Upgrades a shape layer that has no connection string by deriving a unique filename from its OGR
 * dataset file, which must exist on disk, and adjusts its ShpMask against that same file. Other
 * layers, and layers without such a file, are left untouched.
 */
using System.IO;
using BriveVik.Common.Xml;
using BriveVik.Maps.Providers.SHP.Masks;

namespace BriveVik.Maps.Providers.SHP.Layer.Upgrade;

public static class ShapeLogicalLayerFix1
{
    public static void FixUniqueFilename(ILogicalLayer ll)
    {
        if (ll is not ShpLogicalLayer shpLayer || !string.IsNullOrEmpty(shpLayer.UniqueConnectionString))
        {
            return;
        }

        string? filename = shpLayer.OgrLayer?.Dataset?.Filename;
        if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
        {
            return;
        }

        shpLayer.UniqueConnectionString = LTXmlWriterHelper.GetUniqueFilename(filename);

        if (shpLayer.Mask is ShpMask shpMask)
        {
            ShapeMaskFix2.FixMaskMitVorschlag(shpMask, filename);
        }
    }
}
