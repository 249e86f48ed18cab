/*
 * Exposes a district layer to scripts through read-only text properties: the structure's caption
 * and the singular and plural entity names. Each property has a German name and an English alias.
 * Dispose drops the layer reference, and after that every property returns an empty string.
 */
using System;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Layer.MacroSupport.ScriptingContexts
{
    /// <summary>
    /// Skriptkontext eines Distriktlayers: bietet die Bezeichnung der Struktur und ihre Entitätsnamen an.
    /// </summary>
    public class AggregationBaseLayerContext : DefaultScriptingContext
    {
        public AggregationBaseLayerContext(AggregationBaseLayer layer)
        {
            // A null layer is rejected here, so Layer is null only after Dispose, and the getters'
            // null checks cover that case.
            if (layer == null)
                throw new ArgumentNullException("layer");
            Layer = layer;
        }

        protected AggregationBaseLayer Layer { get; private set; }

        public string Bezeichnung
        {
            // Returns an empty string, never null, when there is no layer, no structure or no
            // caption.
            get { return Layer == null || Layer.Structure == null ? string.Empty : Layer.Structure.Caption ?? string.Empty; }
        }

        /// <summary>
        /// English alias that returns the same value as Bezeichnung.
        /// </summary>
        public string Caption
        {
            get { return Bezeichnung; }
        }

        public string Einzahl
        {
            get { return Layer == null ? string.Empty : Layer.GetEntityName(EntityNameArgs.Singular); }
        }

        public string Mehrzahl
        {
            get { return Layer == null ? string.Empty : Layer.GetEntityName(EntityNameArgs.Plural); }
        }

        public override void Dispose()
        {
            // The reference is cleared before the base cleanup, so a script that reads a property
            // after disposal gets empty text instead of reaching the layer.
            Layer = null;
            base.Dispose();
        }
    }
}
