/*
 * Overloads that build ParsingTileParameters from a zoom level and feature properties, plus a
 * conversion from an opacity fraction to alpha.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public static class ParseJsonExtensions
    {
        public const int SolidOpacity = 255;

        public static T GetValue<T>(this ParseBase<T> parse, float contextZoomLevel, IReadOnlyDictionary<string, object> contextFeatureProperties)
        {
            return parse.GetValue(new ParsingTileParameters(contextZoomLevel, contextFeatureProperties));
        }

        public static T GetValue<T>(this ParseEnum<T> parse, float contextZoomLevel, IReadOnlyDictionary<string, object> contextFeatureProperties) where T : struct
        {
            return parse.GetValue(new ParsingTileParameters(contextZoomLevel, contextFeatureProperties));
        }

        /// <summary>
        /// Null gives 255. Otherwise the value is scaled and truncated, so 0.5 gives (int)127.5 =
        /// 127.
        /// </summary>
        public static int OpacityFromFloat(this float? alphaZeroToOne)
        {
            return (int?)(SolidOpacity * alphaZeroToOne) ?? SolidOpacity;
        }
    }
}
