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
    [XmlType(Namespace = "http://xml.ptv.de/eServer/eServerTypes.xsd")]
    public partial class ExtListOfLong
    {

        private string listField;

        private ulong itemCountField;

        private bool itemCountFieldSpecified;

        public string List
        {
            get
            {
                return listField;
            }
            set
            {
                listField = value;
            }
        }

        [XmlAttribute]
        public ulong ItemCount
        {
            get
            {
                return itemCountField;
            }
            set
            {
                itemCountField = value;
            }
        }

        [XmlIgnore]
        public bool ItemCountSpecified
        {
            get
            {
                return itemCountFieldSpecified;
            }
            set
            {
                itemCountFieldSpecified = value;
            }
        }
    }
}
