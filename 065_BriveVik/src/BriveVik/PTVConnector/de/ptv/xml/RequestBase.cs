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
    [XmlInclude(typeof(Request))]
    [XmlType(Namespace = "http://xml.ptv.de/eServer/eServerTypes.xsd")]
    public partial class RequestBase
    {

        private string typeField;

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

        private string versionField;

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

        private string userField;

        [XmlAttribute]
        public string User
        {
            get
            {
                return userField;
            }
            set
            {
                userField = value;
            }
        }

        private string pwdField;

        [XmlAttribute]
        public string Pwd
        {
            get
            {
                return pwdField;
            }
            set
            {
                pwdField = value;
            }
        }
    }
}
