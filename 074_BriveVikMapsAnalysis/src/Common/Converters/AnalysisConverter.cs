/*
 * Type converter for analysis components; each instance starts with the default analysis UI
 * descriptor, while DefaultTableUIDescriptor is one static slot.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Common.UIElements;

namespace BriveVik.Maps.Analysis.Common.Converters;

public class AnalysisConverter : LTComponentConverter {
    public static UITypeDescriptor DefaultTableUIDescriptor {
        get;
        set;
    }

    public AnalysisConverter() {
        Descriptor = UIDescriptors.AnalysisUIDescriptor.Default;
    }
}
