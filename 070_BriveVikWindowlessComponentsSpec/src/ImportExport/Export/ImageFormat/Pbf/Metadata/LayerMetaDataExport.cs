/*
 * Serializes the layer metadata for the given layers and zoom range as indented JSON and writes it
 * to the stream followed by a newline.
 */
using System.Collections.Generic;
using System.IO;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using Newtonsoft.Json;



namespace BriveVik.WindowlessComponents.Special.ImportExport.Export.ImageFormat.Pbf.Metadata
{
    public static class LayerMetaDataExport
    {
        public static void WriteJsonToStream(Stream s, IEnumerable<GeographicLayer> gl, int zoomlevelMin, int zoomlevelMax)
        {
            var lcmtd = new LayerCollectionMetaData(gl, zoomlevelMin, zoomlevelMax);
            string js = JsonConvert.SerializeObject(lcmtd, Formatting.Indented);
            // The writer is flushed but never disposed, so the caller's stream stays open and
            // remains owned by the caller.
            var sw = new StreamWriter(s);
            sw.WriteLine(js);
            sw.Flush();
        }
    }
}
