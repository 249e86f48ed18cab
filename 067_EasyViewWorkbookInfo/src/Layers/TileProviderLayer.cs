/*
 * A Layer subclass for tiles from a provider, holding a key, a map type, a visible zoom range and
 * search settings. Unlike its siblings, it leaves Category at the base default, Optional.
 */
using System;
using System.Web;
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo.Layers
{
    [DataContract]
    public class TileProviderLayer : Layer
    {
        public new const string TypeName = "TileProviderLayer";

        public TileProviderLayer()
        {
            Type = TypeName;
            VisibleZoomFrom = 0;
            // By default the layer is visible from zoom level 0 through 19.
            VisibleZoomTo = 19;
            SearchEnabled = true;
            SearchAction = SearchAction.Default;
        }

        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string MapType { get; set; }

        [DataMember]
        public int VisibleZoomFrom { get; set; }

        [DataMember]
        public int VisibleZoomTo { get; set; }

        [DataMember]
        public bool SearchEnabled { get; set; }

        [DataMember]
        public SearchAction SearchAction { get; set; }
    }
}
