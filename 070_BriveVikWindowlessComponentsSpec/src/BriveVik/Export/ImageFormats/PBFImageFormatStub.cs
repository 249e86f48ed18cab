/*
 * Creates objects from a separate vector-tiles assembly by looking their types up by
 * assembly-qualified name at run time. One type is instantiated and returned as a
 * VectorImageFormat. The other has a static method invoked with the caller's arguments. If a type
 * or the method cannot be resolved, an exception with a numeric code is thrown.
 */
using System;
using System.IO;
using System.Reflection;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Export.ImageFormats
{
    public static class PBFImageFormatStub
    {
        public static VectorImageFormat CreatePbfImageFormat()
        {
            // Passing false makes GetType return null instead of throwing when the assembly or
            // type cannot be loaded; the next line turns that null into a coded exception.
            Type type = Type.GetType("BriveVik.WindowlessComponents.Special.VectorTiles.ImageFormats.PBFImageFormat, BriveVik.WindowlessComponents.Special.VectorTiles", false);
            if (type is null) throw new Exception("4731591510: Typ PBFImageFormat in BriveVik.WindowlessComponents.Special.VectorTiles nicht gefunden.");
            object instance = Activator.CreateInstance(type);
            // The cast throws InvalidCastException if the loaded type does not derive from
            // VectorImageFormat.
            return (VectorImageFormat)instance;
        }
    }

    public static class LayerMetaDataExportStub
    {
        public static void WriteLayersToJsonStream(Stream s, System.Collections.Generic.IEnumerable<GeographicLayer> gl, int zoomlevelMin, int zoomlevelMax)
        {
            Type type = Type.GetType("BriveVik.WindowlessComponents.Special.VectorTiles.Metadata.LayerMetaDataExport, BriveVik.WindowlessComponents.Special.VectorTiles", false);
            if (type is null) throw new Exception("4731591511: Typ LayerMetaDataExport in BriveVik.WindowlessComponents.Special.VectorTiles nicht gefunden.");
            // The method is looked up by name only, so an overloaded name makes GetMethod throw
            // AmbiguousMatchException.
            MethodInfo md = type.GetMethod("WriteJsonToStream");
            if (md is null) throw new Exception("4731591512: Method WriteJsonToStream in BriveVik.WindowlessComponents.Special.VectorTiles.Metadata.LayerMetaDataExport nicht gefunden.");
            // The null target requires the method to be static, and the four arguments must match
            // its parameter order.
            md.Invoke(null, new object[] { s, gl, zoomlevelMin, zoomlevelMax });
        }
    }
}
