using System.Collections.Generic;
using System.Linq;

using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using BriveVik.Maps.VectorTiles.Styles.Scripting;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL
{
    public partial class DefaultStyleGenerator
    {
        /// <summary>
        /// The default generator has no Mapbox layer styles.
        /// </summary>
        public IEnumerable<Layer> GetAllLayerStyles()
        {
            return Enumerable.Empty<Layer>();
        }

        /// <summary>
        /// Without a style every feature passes.
        /// </summary>
        public bool PassesFilter(Layer layer, VectorTileRenderScriptingContext scriptingContext)
        {
            return true;
        }

        /// <summary>
        /// Without a style every zoom level passes.
        /// </summary>
        public bool PassesZoom(Layer layer, double mbZoomlevel)
        {
            return true;
        }

        private IEnumerable<Layout.Styles.IStyle> InternalGetStyles(string layerName, IStyleGeneratorScriptingContext scriptingContext)
        {
            return InternalGetStyles(layerName, StyleTypes.All, scriptingContext);
        }
    }
}
