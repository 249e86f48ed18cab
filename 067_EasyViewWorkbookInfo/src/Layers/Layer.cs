/*
 * Describes a map layer so that both DataContractSerializer and XmlSerializer can handle it. The
 * attributes register the four subclasses, so either serializer can read and write them through a
 * Layer reference. Type records the concrete kind as a string: each subclass hides TypeName with
 * its own constant and assigns it in its constructor. A layer holds a list of LayerInfo entries.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace EasyView.WorkbookInfo.Layers
{
    [DataContract, XmlInclude(typeof(TileLayer)), XmlInclude(typeof(TileProviderLayer)), XmlInclude(typeof(MarkerLayer)), XmlInclude(typeof(VectorTileLayer))]
    [KnownType(typeof(TileProviderLayer)), KnownType(typeof(VectorTileLayer)), KnownType(typeof(TileLayer)), KnownType(typeof(MarkerLayer))]
    public class Layer
    {
        /// <summary>
        /// Subclasses hide this constant with new. The base constructor's assignment always binds
        /// to this value, whatever the runtime type.
        /// </summary>
        public const string TypeName = "Layer";

        public Layer()
        {
            LayerInfos = new List<LayerInfo>();
            ShowInLayerSwitcher = true;
            EnableDragNDrop = false;
            Visible = true;
            Opacity = 1.0f;
            ShowOpacitySlider = true;
            Category = LayerCategory.Optional;
            // Subclass constructors run after this one and overwrite Type, so a new TileLayer ends
            // with Type "TileLayer".
            Type = TypeName;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Caption { get; set; }

        [DataMember]
        public LayerCategory Category { get; set; }

        [DataMember]
        public string Group { get; set; }

        [DataMember]
        public string GroupUniform { get; set; }

        [DataMember]
        public float Opacity { get; set; }

        [DataMember]
        public bool Visible { get; set; }

        [DataMember]
        public bool ShowInLayerSwitcher { get; set; }

        [DataMember]
        public bool ShowOpacitySlider { get; set; }

        [DataMember]
        public bool EnableDragNDrop { get; set; }

        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public string Tooltip { get; set; }

        [DataMember]
        public List<LayerInfo> LayerInfos { get; set; }

        [DataMember]
        public string ActivatedPlugins { get; set; }

        [DataMember]
        public string PluginSettings { get; set; }
    }
}
