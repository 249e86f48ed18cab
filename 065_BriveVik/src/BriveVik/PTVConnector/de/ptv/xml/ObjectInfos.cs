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
    public partial class ObjectInfos
    {

        private LayerObjects[] layerObjectsField;

        private ulong layerObjectsCountField;

        private bool layerObjectsCountFieldSpecified;

        [XmlElement("LayerObjects")]
        public LayerObjects[] LayerObjects
        {
            get
            {
                return layerObjectsField;
            }
            set
            {
                layerObjectsField = value;
            }
        }

        [XmlAttribute]
        public ulong LayerObjectsCount
        {
            get
            {
                return layerObjectsCountField;
            }
            set
            {
                layerObjectsCountField = value;
            }
        }

        [XmlIgnore]
        public bool LayerObjectsCountSpecified
        {
            get
            {
                return layerObjectsCountFieldSpecified;
            }
            set
            {
                layerObjectsCountFieldSpecified = value;
            }
        }
    }
}
