/*
 * Describes a Uses binding from an analysis's "DataSource" property to a data source component,
 * with no target property.
 */
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Analysis.Bindings;

public class AnalysisDataSourceBindingDescriptor : BindingDescriptor {

    public AnalysisDataSourceBindingDescriptor(ILTComponent analyse, ILTComponent dataSource)
        : base(analyse, "DataSource", dataSource, null, BindingDescriptorType.Uses) {
    }
}
