/*
 * Immutable pair of zoom level and feature properties that is passed into expression evaluation.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    /// <summary>
    /// Parameters, which are used to create value from json.
    /// </summary>
    public readonly struct ParsingTileParameters
    {
        public ParsingTileParameters(float zoomLevel,
                                     IReadOnlyDictionary<string, object> tileParameters)
        {
            ZoomLevel = zoomLevel;
            TileParameters = tileParameters;
        }

        public float ZoomLevel { get; }
        /// <summary>
        /// May be null, for example when no feature properties are given.
        /// </summary>
        public IReadOnlyDictionary<string, object> TileParameters { get; }
    }
}
