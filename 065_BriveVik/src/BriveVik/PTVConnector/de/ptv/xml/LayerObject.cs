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
    public partial class LayerObject
    {

        private long imageXField;

        private long imageYField;

        private long refXField;

        private long refYField;

        private string descrField;

        private string hiIDField;

        private string loIDField;

        [XmlAttribute]
        public long ImageX
        {
            get
            {
                return imageXField;
            }
            set
            {
                imageXField = value;
            }
        }

        [XmlAttribute]
        public long ImageY
        {
            get
            {
                return imageYField;
            }
            set
            {
                imageYField = value;
            }
        }

        [XmlAttribute]
        public long RefX
        {
            get
            {
                return refXField;
            }
            set
            {
                refXField = value;
            }
        }

        [XmlAttribute]
        public long RefY
        {
            get
            {
                return refYField;
            }
            set
            {
                refYField = value;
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

        [XmlAttribute]
        public string HiID
        {
            get
            {
                return hiIDField;
            }
            set
            {
                hiIDField = value;
            }
        }

        [XmlAttribute]
        public string LoID
        {
            get
            {
                return loIDField;
            }
            set
            {
                loIDField = value;
            }
        }
    }
}
