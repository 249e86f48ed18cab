/*
 * Exposes a point structure layer to scripts in the same way the district layer context does: the
 * point structure's caption and the singular and plural entity names, each under a German name and
 * an English alias. After Dispose, every property returns an empty string.
 */
using System;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Layer.MacroSupport.ScriptingContexts
{
    /// <summary>
    /// Skriptkontext eines Punktstrukturlayers: bietet die Bezeichnung der Punktstruktur und ihre Entitätsnamen an.
    /// </summary>
    public class PointStructureLogicalLayerContext : DefaultScriptingContext
    {
        public PointStructureLogicalLayerContext(PointStructureLogicalLayer layer)
        {
            // Null is refused here, so a null Layer can only mean the context was disposed.
            if (layer == null)
                throw new ArgumentNullException("layer");
            Layer = layer;
        }

        protected PointStructureLogicalLayer Layer { get; private set; }

        public string Bezeichnung
        {
            // A missing layer, point structure or caption all give an empty string.
            get { return Layer == null || Layer.PointStructure == null ? string.Empty : Layer.PointStructure.Caption ?? string.Empty; }
        }

        /// <summary>
        /// English alias of Bezeichnung.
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
            // Drops the layer before the base cleanup, so the getters return empty text from then
            // on.
            Layer = null;
            base.Dispose();
        }
    }
}
