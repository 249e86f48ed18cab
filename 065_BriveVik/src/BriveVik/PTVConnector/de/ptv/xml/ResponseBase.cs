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
    [XmlInclude(typeof(Response))]
    [XmlType(Namespace = "http://xml.ptv.de/eServer/eServerTypes.xsd")]
    public partial class ResponseBase
    {

        private string typeField;

        private string versionField;

        private long statusField;

        private string descrField;

        [XmlAttribute]
        public string Type
        {
            get
            {
                return typeField;
            }
            set
            {
                typeField = value;
            }
        }

        [XmlAttribute]
        public string Version
        {
            get
            {
                return versionField;
            }
            set
            {
                versionField = value;
            }
        }

        [XmlAttribute]
        public long Status
        {
            get
            {
                return statusField;
            }
            set
            {
                statusField = value;
            }
        }

        [XmlAttribute]
        public string Descr
        {
            get
            {
                return descrField;
            }
            set
            {
                descrField = value;
            }
        }
    }
}
