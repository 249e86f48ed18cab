/*
 * Rebuilds layer settings while reading older serialized layers: a connection string assembled
 * from legacy attributes, and a layer caption when none was stored.
 */
using System;
using System.IO;
using BriveVik.Common.Strings;
using BriveVik.Common.Xml;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using JetBrains.Annotations;

namespace BriveVik.Maps.Providers.SHP.Layer.Upgrade;

internal static class UpgradeLayerSerialization1
{
    public static void SetNonserializedConnectionString(
        [NotNull] LTXmlReaderHelper LTReader,
        string connectionString,
        [NotNull] Action<string> setConnectionString
    )
    {
        if (LTReader == null)
        {
            throw new ArgumentNullException(nameof(LTReader));
        }

        if (setConnectionString == null)
        {
            throw new ArgumentNullException(nameof(setConnectionString));
        }

        // An existing connection string is kept; the null checks above still run first, so a null
        // reader throws even in that case.
        if (!string.IsNullOrEmpty(connectionString))
        {
            return;
        }

        string? filename = LTReader.GetAttribute("Filename");
        string? layername = LTReader.GetAttribute("Layername");
        string? jsonProjSettings = LTReader.GetAttribute("ProjectionSettings");
        // Projection settings pass through legacy encoding handling, and the null-hashtable marker
        // string counts as no settings.
        jsonProjSettings = SpatialReferenceEncoding.HandleLegacyEncoding(
            jsonProjSettings,
            LTReader.Reader
        );

        if (jsonProjSettings == ArgumentParser.NullHashtableString)
        {
            jsonProjSettings = null;
        }

        // The provider name is derived from the file name, and the finished string reaches the
        // layer only through the callback.
        string? providerName = PhysicalMapFactory.GetProviderNameFromFilename(
            LTReader.ServiceProvider,
            filename
        );

        var csb = new ConnectionStringBuilder(providerName, filename)
        {
            Layer = layername,
            ProjectionSettingsRaw = jsonProjSettings,
        };
        connectionString = csb.GetConnectionString();
        setConnectionString(connectionString);
    }

    public static void UpdateLayerName(
        [NotNull] LTXmlReaderHelper LTReader,
        [NotNull] ShpLogicalLayer logicalLayer,
        string? connectionString
    )
    {
        // A stored caption always wins. Without a physical map, the caption is the DSN file name
        // without its extension, so roads.shp gives roads; otherwise the helper builds it from the
        // OGR physical layer.
        if (logicalLayer.LayerCaption != null)
        {
            return;
        }
        if (logicalLayer.PhysicalMap == null)
        {
            var pairs = ConnectionStringParser.Parse(connectionString);
            string? filename = pairs.GetFirstValue("DSN");
            logicalLayer.LayerCaption = Path.GetFileNameWithoutExtension(filename);
            return;
        }

        logicalLayer.LayerCaption = Helper.GetDefaultLayerCaption(
            logicalLayer.PhysicalLayer as OgrPhysicalLayer
        );
    }
}
