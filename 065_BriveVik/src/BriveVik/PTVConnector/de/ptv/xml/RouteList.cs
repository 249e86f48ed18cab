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
    public partial class RouteList
    {

        private object[] itemsField;

        private ulong itemCountField;

        private bool itemCountFieldSpecified;

        [XmlElement("CorItem", typeof(CorItem))]
        [XmlElement("RouteItem", typeof(RouteItem))]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

        [XmlAttribute]
        public ulong ItemCount
        {
            get
            {
                return this.itemCountField;
            }
            set
            {
                this.itemCountField = value;
            }
        }

        [XmlIgnore]
        public bool ItemCountSpecified
        {
            get
            {
                return this.itemCountFieldSpecified;
            }
            set
            {
                this.itemCountFieldSpecified = value;
            }
        }
    }
}
