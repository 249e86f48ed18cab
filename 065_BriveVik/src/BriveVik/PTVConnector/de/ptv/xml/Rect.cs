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
    public partial class Rect
    {

        private long leftField;

        private long topField;

        private long rightField;

        private long bottomField;

        [XmlAttribute]
        public long left
        {
            get
            {
                return this.leftField;
            }
            set
            {
                this.leftField = value;
            }
        }

        [XmlAttribute]
        public long top
        {
            get
            {
                return this.topField;
            }
            set
            {
                this.topField = value;
            }
        }

        [XmlAttribute]
        public long right
        {
            get
            {
                return this.rightField;
            }
            set
            {
                this.rightField = value;
            }
        }

        [XmlAttribute]
        public long bottom
        {
            get
            {
                return this.bottomField;
            }
            set
            {
                this.bottomField = value;
            }
        }
    }
}
