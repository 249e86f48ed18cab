/*
 * Describes a Uses binding from an analysis component's "Layer" property to a geographic layer,
 * with no property named on the target side.
 */
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Analysis.Bindings;

public class AnalysisBaseLayerBindingDescriptor : BindingDescriptor {
    public AnalysisBaseLayerBindingDescriptor(ILTComponent analysis, GeographicLayer layer)
        : base(analysis, "Layer", layer, BindingDescriptorType.Uses) {
    }
}
