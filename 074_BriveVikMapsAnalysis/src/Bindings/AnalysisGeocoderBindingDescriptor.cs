/*
 * Describes an Owns binding from a caller-named analysis property to a geocoder component, so one
 * class serves every geocoder-holding property.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;

namespace BriveVik.Maps.Analysis.Bindings;

public class AnalysisGeocoderBindingDescriptor : BindingDescriptor {

    public AnalysisGeocoderBindingDescriptor(ILTComponent analysis, string propertyName, IGeocoderComponent geocoder)
        : base(analysis, propertyName, geocoder, BindingDescriptorType.Owns) {
    }
}
