/*
 * Top-level model of a MapboxGL style: identity, version and name strings, glyph and sprite
 * locations, a dictionary of Source entries keyed by string, and an ordered list of Layer.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

#pragma warning disable CS8618

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model
{
    /// <summary>
    /// CS8618 is disabled above, so these non-nullable properties compile without initializers and
    /// stay null until something sets them.
    /// </summary>
    public class Root
    {
        public string Id { get; set; }
        public string Version { get; set; }
        public string Name { get; set; }
        public string Glyphs { get; set; }
        public string Sprite { get; set; }
        public Dictionary<string, Source> Sources { get; set; }
        public List<Layer> Layers { get; set; }
    }
}
