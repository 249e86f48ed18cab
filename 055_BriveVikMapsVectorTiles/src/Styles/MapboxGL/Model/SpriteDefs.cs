/*
 * Models a sprite index in which each top-level JSON key names a SpriteDef giving a rectangle's
 * position, size and visibility flag.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model
{
    class SpriteDefs
    {
        /// <summary>
        /// JsonExtensionData gathers every property without a matching member, and this class
        /// declares none, so all keys land here.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, SpriteDef> Definitions { get; set; }
    }

    class SpriteDef
    {
        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// Stays false when the JSON entry omits it.
        /// </summary>
        public bool Visible { get; set; }
    }
}
