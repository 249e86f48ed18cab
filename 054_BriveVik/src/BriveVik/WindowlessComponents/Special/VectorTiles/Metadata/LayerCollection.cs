/*
 * A named list of LayerMetaData entries with no behaviour beyond List.
 */
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents.Special.VectorTiles.Metadata
{
    class LayerCollection:List<LayerMetaData>
    {
    }
}
