using System;
using System.Collections.Generic;
using System.Xml;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder
{
  /// <summary>
  /// Stellt Koordinaten für logische Elemente anhand eines Schlüssels
  /// in einer Datentabelle bereit.
  /// </summary>
  [HideNodeAndChildNodes]
  public class MapObjectGeocoder : LogicalElementGeocoder, IHasBindingDesriptors
  {
    #region ctors

    /// <summary>
    /// .ctor
    /// </summary>
    public MapObjectGeocoder()
    {
      Caption = nameof(MapObjectGeocoder);
    }
    #endregion

    /// <summary>
    /// Layer, der temporär benutzt wird, um auf die logischen Elemente zuzugreifen
    /// </summary>
    protected GeographicLayer m_layer;

    /// <summary>
    /// Layer, der temporär benutzt wird, um auf die logischen Elemente zuzugreifen
    /// </summary>
    public GeographicLayer Layer
    {
      get { return m_layer; }
      set
      {
        GeographicLayer sOld = m_layer;
        m_layer = value;
        // Setting the layer also replaces the structure. This raises the base class's change and
        // ready-state events before the Layer change event.
        Struktur = value == null ? null : value.LogicalLayer;
        RaisePropertyChanged(nameof(Layer), sOld, m_layer);
      }
    }

    /// <summary>
    /// Object is ready for use
    /// </summary>
    public override bool Ready
    {
      get
      {
        // A layer that is null or deleted makes the geocoder not ready, even if a structure is
        // still set.
        return base.Ready && !Layer.IsNullOrDeleted();
      }
    }

    #region IHasBindingDesriptors Members

    List<BindingDescriptor> IHasBindingDesriptors.GetBindingDesriptors()
    {
      List<BindingDescriptor> lst = new List<BindingDescriptor>();
      // Reports the layer as a used dependency so that bindings can track it.
      lst.Add(new BindingDescriptor(this, nameof(Layer), Layer, BriveVik.Maps.Analysis.Bindings.BindingDescriptorType.Uses));
      return lst;
    }

    #endregion

    /// <summary>
    /// Filling an instance of object with data from XmlReader
    /// </summary>
    /// <param name="reader">XmlReader with data</param>
    public override void ReadXml(XmlReader reader)
    {
      // Only the base attributes are read. The layer is not part of this XML and must be assigned
      // separately.
      LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
      h.ReadElements(base.ReadXml);
    }

    /// <summary>
    /// Saving an instance of object to Xmlwriter
    /// </summary>
    /// <param name="writer">XmlWriter with data</param>
    public override void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
      h.WriteBaseClass(base.WriteXml);
    }

  }
}
