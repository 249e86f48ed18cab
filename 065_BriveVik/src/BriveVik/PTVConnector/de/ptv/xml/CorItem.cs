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
    public partial class CorItem
    {

        private long typeField;

        private bool typeFieldSpecified;

        private string layerNameField;

        private double distanceField;

        private bool distanceFieldSpecified;

        private long imageXField;

        private bool imageXFieldSpecified;

        private long imageYField;

        private bool imageYFieldSpecified;

        private long refXField;

        private bool refXFieldSpecified;

        private long refYField;

        private bool refYFieldSpecified;

        private string descrField;

        private long hiIDField;

        private bool hiIDFieldSpecified;

        private long loIDField;

        private bool loIDFieldSpecified;

        public CorItem()
        {
            this.typeField = 2L;
        }

        [XmlAttribute]
        public long Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        [XmlIgnore]
        public bool TypeSpecified
        {
            get
            {
                return this.typeFieldSpecified;
            }
            set
            {
                this.typeFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public string LayerName
        {
            get
            {
                return this.layerNameField;
            }
            set
            {
                this.layerNameField = value;
            }
        }

        [XmlAttribute]
        public double Distance
        {
            get
            {
                return this.distanceField;
            }
            set
            {
                this.distanceField = value;
            }
        }

        [XmlIgnore]
        public bool DistanceSpecified
        {
            get
            {
                return this.distanceFieldSpecified;
            }
            set
            {
                this.distanceFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public long ImageX
        {
            get
            {
                return this.imageXField;
            }
            set
            {
                this.imageXField = value;
            }
        }

        [XmlIgnore]
        public bool ImageXSpecified
        {
            get
            {
                return this.imageXFieldSpecified;
            }
            set
            {
                this.imageXFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public long ImageY
        {
            get
            {
                return this.imageYField;
            }
            set
            {
                this.imageYField = value;
            }
        }

        [XmlIgnore]
        public bool ImageYSpecified
        {
            get
            {
                return this.imageYFieldSpecified;
            }
            set
            {
                this.imageYFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public long RefX
        {
            get
            {
                return this.refXField;
            }
            set
            {
                this.refXField = value;
            }
        }

        [XmlIgnore]
        public bool RefXSpecified
        {
            get
            {
                return this.refXFieldSpecified;
            }
            set
            {
                this.refXFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public long RefY
        {
            get
            {
                return this.refYField;
            }
            set
            {
                this.refYField = value;
            }
        }

        [XmlIgnore]
        public bool RefYSpecified
        {
            get
            {
                return this.refYFieldSpecified;
            }
            set
            {
                this.refYFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public string Descr
        {
            get
            {
                return this.descrField;
            }
            set
            {
                this.descrField = value;
            }
        }

        [XmlAttribute]
        public long HiID
        {
            get
            {
                return this.hiIDField;
            }
            set
            {
                this.hiIDField = value;
            }
        }

        [XmlIgnore]
        public bool HiIDSpecified
        {
            get
            {
                return this.hiIDFieldSpecified;
            }
            set
            {
                this.hiIDFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public long LoID
        {
            get
            {
                return this.loIDField;
            }
            set
            {
                this.loIDField = value;
            }
        }

        [XmlIgnore]
        public bool LoIDSpecified
        {
            get
            {
                return this.loIDFieldSpecified;
            }
            set
            {
                this.loIDFieldSpecified = value;
            }
        }
    }
}
