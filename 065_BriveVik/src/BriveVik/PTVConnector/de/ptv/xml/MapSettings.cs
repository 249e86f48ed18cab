using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BriveVik.PTVConnector.de.ptv.xml
{
    [GeneratedCode("System.Xml", "4.7.2046.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://xml.ptv.de/eServer/eMapServer/xml/eMapServer.Map.v2.wsdl")]
    public partial class MapSettings
    {

        private ExtLayer[] itemsField;

        private ulong layerCountField;

        private bool layerCountFieldSpecified;

        [XmlElement("DispatchLayer", typeof(DispatchLayer))]
        [XmlElement("GenericLayer", typeof(GenericLayer))]
        public ExtLayer[] Items
        {
            get
            {
                return itemsField;
            }
            set
            {
                itemsField = value;
            }
        }

        [XmlAttribute]
        public ulong LayerCount
        {
            get
            {
                return layerCountField;
            }
            set
            {
                layerCountField = value;
            }
        }

        [XmlIgnore]
        public bool LayerCountSpecified
        {
            get
            {
                return layerCountFieldSpecified;
            }
            set
            {
                layerCountFieldSpecified = value;
            }
        }
    }
}
