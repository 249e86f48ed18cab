using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Maps.Providers.Geocoding;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder
{
    /// <summary>
    /// A geocoder that can be serialized to XML, reports a ready state, and supplies descriptors
    /// for binding classification objects to its geocoder column.
    /// </summary>
    public interface IGeocoder2 : ILTComponent, IXmlSerializable, IGeocoderBase, IReadyState
    {
        /// <summary>
        /// Gibt die sog. BindingDescriptoren zurück.
        /// 
        /// Ein BindingDescriptor beschreibt ein Klassifikationenobjekt und
        /// zusätzliche Eigenschaften desselben, die zur Bindung an die Geokoderspalte benötigt werden.
        /// </summary>
        List<BindingDescriptor> GetBindingDesriptors();
    }
}
