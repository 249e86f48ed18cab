using System.Collections.Generic;

namespace BriveVik.WindowlessComponents.Special.ImportExport.Export.ImageFormat.Pbf.Metadata
{
    /// <summary>
    /// Serialises as a simple array of <see cref="LayerMetaData"/>.
    /// </summary>
    class LayerCollection : List<LayerMetaData>
    {
    }
}
