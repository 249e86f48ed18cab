/*
 * Adapts the generic geocoder chooser page to an EMDocument by answering its requests for data
 * sources, maps and layers from that document. A layer passes only if it matches an allowed type
 * and no forbidden type. By default area layers are allowed, while analysis geographic layers and
 * dead-border layers are forbidden. Setting Document refreshes the chooser's controls, and each
 * request handler leaves its arguments unchanged while Document is null.
 */
using System;
using System.Linq;
using BriveVik.Common.Collections;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased.Geocoder.UI;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Dialogs.GeocoderSettings
{
  public class EMPageGeocoderChooser : PageGeocoderChooser
  {

    public EMPageGeocoderChooser()
    {
      GeocoderChooser.AvailableDataSourcesRequested += GeocoderChooser_AvailableDataSourcesRequested;
      GeocoderChooser.AvailableLayersRequested += GeocoderChooser_AvailableLayersRequested;
      GeocoderChooser.AvailableMapsRequested += GeocoderChooser1_AvailableMapsRequested;
      // The type lists already exist here because field initializers run before the constructor
      // body.
      m_allowedLayerTypes.Add(typeof(ILogicalAreaLayer));
      m_forbiddenLayerTypes.Add(typeof(AnalysisGeographicLayer));
      m_forbiddenLayerTypes.Add(typeof(ILogicalDeadBorderLayer));
      GeocoderChooser.TableDescriptor = UIDescriptors.TableUIDescriptor.Default;
    }

    EMDocument m_doc;
    public EMDocument Document
    {
      get { return m_doc; }
      set
      {
        m_doc = value;
        // The refill comes after the field is set, so the request handlers see the new document.
        GeocoderChooser.FillControls();
      }
    }

    private NotifyingCollection<Type> m_allowedLayerTypes = new NotifyingCollection<Type>();
    public NotifyingCollection<Type> AllowedLayerTypes { get { return m_allowedLayerTypes; } }

    private NotifyingCollection<Type> m_forbiddenLayerTypes = new NotifyingCollection<Type>();
    public NotifyingCollection<Type> ForbiddenLayerTypes { get { return m_forbiddenLayerTypes; } }

    /// <summary>
    /// Each type is checked against both the logical layer's type and the layer's own type. At
    /// least one allowed match is required, and any forbidden match rejects, so an empty allowed
    /// list rejects every layer. For example, an AnalysisGeographicLayer over an area layer is
    /// allowed by type but then forbidden.
    /// </summary>
    private bool IsLayerAllowed(GeographicLayer gl)
    {
      Type layer = gl.LogicalLayer.GetType();
      bool match = false;
      foreach(Type t in AllowedLayerTypes)
        if(Common.ComponentModel.LTComponentHelper.MatchType(layer, t) || Common.ComponentModel.LTComponentHelper.MatchType(gl.GetType(), t))
        { match = true; break; }
      if(!match)
        return false;

      bool forbidden = false;
      foreach(Type t in ForbiddenLayerTypes)
        if(Common.ComponentModel.LTComponentHelper.MatchType(layer, t) || Common.ComponentModel.LTComponentHelper.MatchType(gl.GetType(), t))
        { forbidden = true; break; }
      if(forbidden)
        return false;

      return true;
    }

    void GeocoderChooser_AvailableLayersRequested(object sender, AvailableComponentsRequestedArgs<GeographicLayer> e)
    {
      if(this.Document == null) return;

      // Where is deferred, so the type lists are read when the chooser enumerates the result, not
      // here.
      e.AvailableComponents = Common.ComponentModel.LTComponentHelper.FindByType<GeographicLayer>(Document.NodeManager, false).Where(IsLayerAllowed);
    }

    void GeocoderChooser1_AvailableMapsRequested(object sender, AvailableComponentsRequestedArgs<GeographicArea> e)
    {
      if(this.Document == null) return;

      e.AvailableComponents = Common.ComponentModel.LTComponentHelper.FindByType<GeographicArea>(Document.NodeManager, false);
    }

    void GeocoderChooser_AvailableDataSourcesRequested(object sender, AvailableComponentsRequestedArgs<object> e)
    {
      if(this.Document == null) return;

      // Every document data source is offered, unfiltered.
      e.AvailableComponents = this.Document.DataSources.Cast<object>();
    }

  }
}
