/*
 * Presents a point structure to the map as one compound logical layer that pairs a point layer
 * with a text layer, both bound to the same structure. The structure given to the base constructor
 * is read back through Structure.
 */
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Aggregation.Physical.Generic;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Physical.PointStructures {
    public class PointStructurePhysicalLayer : GenericPseudoPhysicalLayer<PointStructureBase> {
        public PointStructurePhysicalLayer(PointStructureBase structure, IPhysicalMap pm) : base(structure, pm) {
        }

        /// <summary>
        /// Each call builds new layer objects, and args is not used.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<ILogicalLayer> GetLogicalLayers(EnumerateLogicalLayerArgs args) {
            PointStructureLogicalPointLayer point = new PointStructureLogicalPointLayer() {
                PointStructure = Structure
            };
            point.SetDefaultProjectionSettings();
            PointStructureLogicalTextLayer text = new PointStructureLogicalTextLayer() {
                PointStructure = Structure
            };
            text.SetDefaultProjectionSettings();
            // The point layer comes first in the array, and its ToString result names the
            // compound.
            BaseCompoundLayer compound = new BaseCompoundLayer(new ILogicalLayer[] {
                point, text
            }, point.ToString());
            return new ILogicalLayer[] { compound };
        }
    }
}
