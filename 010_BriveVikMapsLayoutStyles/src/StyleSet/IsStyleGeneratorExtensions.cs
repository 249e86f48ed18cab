/*
 * Overloads that pack a layer name, a scripting context and, optionally, a style type into a
 * StyleSelectorArgs and pass it to the generator's own GetStyles.
 */
using System.Collections.Generic;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Providers;
using Newtonsoft.Json;

namespace BriveVik.Maps.Layout.Styles.StyleSet
{
    public static class IsStyleGeneratorExtensions
    {
        /// <summary>
        /// The generator's result comes back unchanged. For DefaultStyleGenerator with
        /// StyleTypes.None, that result is null.
        /// </summary>
        public static IEnumerable<IStyle> GetStyles(this IStyleGenerator styleGenerator, string layerName,
                                                    StyleTypes type, IStyleGeneratorScriptingContext scriptingContext)
        {
            StyleSelectorArgs args = new StyleSelectorArgs()
            {
                LayerName = layerName,
                ScriptingContext = scriptingContext,
                StyleTypeFilter = type
            };

            var result = styleGenerator.GetStyles(args);
            return result;
        }

        /// <summary>
        /// StyleTypeFilter keeps whatever default StyleSelectorArgs gives it, so which types come
        /// back depends on that default. DefaultStyleGenerator collects all types only for MaskAll.
        /// </summary>
        public static IEnumerable<IStyle> GetStyles(this IStyleGenerator styleGenerator, string layerName,
            IStyleGeneratorScriptingContext scriptingContext)
        {
            StyleSelectorArgs args = new StyleSelectorArgs()
            {
                LayerName = layerName,
                ScriptingContext = scriptingContext
            };

            var result = styleGenerator.GetStyles(args);
            return result;
        }
    }
}
