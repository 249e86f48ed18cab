/*
 * Registers a property page editor for MapServerStreetLayer that returns one page. When the PTV
 * map server is installed, the page is the street line style editor bound to the layer; otherwise
 * it is a PageMissingPTVMapserver page.
 */
using System;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.PTVConnector.Mapserver;

namespace BriveVik.PTVConnector.mapserver.special
{
    [EditorFor(typeof(MapServerStreetLayer), typeof(WinformsPropertyPageEditor))]
    public class MapServerStreetLayerEditor : BaseLayerEditor
    {
        #region BaseLayerEditor Overrides

        protected override Type GetLayerType()
        {
            return typeof(MapServerStreetLayer);
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            // Only the first selected instance is used, so with several layers selected the page
            // edits only the first one. If it is not a street layer, no pages are created.
            MapServerStreetLayer layer = args.Instances.FirstOrDefault() as MapServerStreetLayer;
            if (layer == null)
                return CreatePropertyPagesResult.Empty;

            System.Windows.Forms.Control[] controls = new System.Windows.Forms.Control[1];

            if (PTVControlHost.IsMapserverInstalled)
            {
                controls[0] = new BriveVik.PTVConnector.mapserver.special.ui.StreetsLinestyleEditor(layer);
                controls[0].Name = Special_Resources.Liniendarstellung;
            }
            else
            {
                controls[0] = new BriveVik.PTVConnector.mapserver.special.ui.PageMissingPTVMapserver();
            }

            return new CreatePropertyPagesResult(controls,true);
        }

        #endregion
    }

}
