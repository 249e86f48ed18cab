/*
 * Describes an Owns binding from an analysis's "AnalyseLayer" property to its layer component,
 * whose property "Analyse" points back to the analysis.
 */
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Analysis.Bindings;

public class AnalysisLayerBindingDescriptor : BindingDescriptor {

    public AnalysisLayerBindingDescriptor(ILTComponent analyse, WindowlessComponent analyseLayer)
        : base(analyse, "AnalyseLayer", analyseLayer, "Analyse", BindingDescriptorType.Owns) {
    }
}
