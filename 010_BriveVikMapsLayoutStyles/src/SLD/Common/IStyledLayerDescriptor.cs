/*
 * Top-level style document view that exposes only its named layers.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.SLD.Common {
    internal interface IStyledLayerDescriptor {
        IEnumerable<INamedLayer> NamedLayers { get; }
    }
}
