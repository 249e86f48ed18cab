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
    [XmlType(Namespace = "http://xml.ptv.de/eServer/eMapServer/xml/eMapServerTypes.xsd")]
    public partial class LayerObjects
    {

        private LayerObject[] layerObjectField;

        private string nameField;

        private ulong layerObjectCountField;

        private bool layerObjectCountFieldSpecified;

        [XmlElement("LayerObject")]
        public LayerObject[] LayerObject
        {
            get
            {
                return layerObjectField;
            }
            set
            {
                layerObjectField = value;
            }
        }

        [XmlAttribute]
        public string Name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }

        [XmlAttribute]
        public ulong LayerObjectCount
        {
            get
            {
                return layerObjectCountField;
            }
            set
            {
                layerObjectCountField = value;
            }
        }

        [XmlIgnore]
        public bool LayerObjectCountSpecified
        {
            get
            {
                return layerObjectCountFieldSpecified;
            }
            set
            {
                layerObjectCountFieldSpecified = value;
            }
        }
    }
}
