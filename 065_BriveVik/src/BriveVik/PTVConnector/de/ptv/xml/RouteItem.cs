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
    public partial class RouteItem
    {

        private long typeField;

        private bool typeFieldSpecified;

        private string descrField;

        private string directionField;

        private string roadField;

        private string timeField;

        private double totalDistField;

        private bool totalDistFieldSpecified;

        private double diffDistField;

        private bool diffDistFieldSpecified;

        private sbyte compassField;

        private bool compassFieldSpecified;

        private long imageXField;

        private bool imageXFieldSpecified;

        private long imageYField;

        private bool imageYFieldSpecified;

        private long refXField;

        private bool refXFieldSpecified;

        private long refYField;

        private bool refYFieldSpecified;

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
        public string Direction
        {
            get
            {
                return this.directionField;
            }
            set
            {
                this.directionField = value;
            }
        }

        [XmlAttribute]
        public string Road
        {
            get
            {
                return this.roadField;
            }
            set
            {
                this.roadField = value;
            }
        }

        [XmlAttribute]
        public string Time
        {
            get
            {
                return this.timeField;
            }
            set
            {
                this.timeField = value;
            }
        }

        [XmlAttribute]
        public double TotalDist
        {
            get
            {
                return this.totalDistField;
            }
            set
            {
                this.totalDistField = value;
            }
        }

        [XmlIgnore]
        public bool TotalDistSpecified
        {
            get
            {
                return this.totalDistFieldSpecified;
            }
            set
            {
                this.totalDistFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public double DiffDist
        {
            get
            {
                return this.diffDistField;
            }
            set
            {
                this.diffDistField = value;
            }
        }

        [XmlIgnore]
        public bool DiffDistSpecified
        {
            get
            {
                return this.diffDistFieldSpecified;
            }
            set
            {
                this.diffDistFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public sbyte Compass
        {
            get
            {
                return this.compassField;
            }
            set
            {
                this.compassField = value;
            }
        }

        [XmlIgnore]
        public bool CompassSpecified
        {
            get
            {
                return this.compassFieldSpecified;
            }
            set
            {
                this.compassFieldSpecified = value;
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
    }
}
