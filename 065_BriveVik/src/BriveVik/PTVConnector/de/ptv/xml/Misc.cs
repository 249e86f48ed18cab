namespace BriveVik.PTVConnector.de.ptv.xml {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2046.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace= "http://xml.ptv.de/eServer/eMapServer/xml/eMapServer.Map.v2.wsdl")]
    public partial class Arrows {
        
        private Color colorField;
        
        private bool visibleField;
        
        private bool visibleFieldSpecified;
        
        public Color Color {
            get {
                return colorField;
            }
            set {
                colorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Visible {
            get {
                return visibleField;
            }
            set {
                visibleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VisibleSpecified {
            get {
                return visibleFieldSpecified;
            }
            set {
                visibleFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2046.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace= "http://xml.ptv.de/eServer/eMapServer/xml/eMapServer.Map.v2.wsdl")]
    public partial class Icons {
        
        private string startFilenameField;
        
        private long startRefXField;

        private bool startRefXFieldSpecified;
        
        private long startRefYField;

        private bool startRefYFieldSpecified;
        
        private string midFileNameField;
        
        private long midRefXField;

        private bool midRefXFieldSpecified;
        
        private long midRefYField;

        private bool midRefYFieldSpecified;
        
        private string endFilenameField;
        
        private long endRefXField;

        private bool endRefXFieldSpecified;
        
        private long endRefYField;

        private bool endRefYFieldSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string StartFilename {
            get {
                return startFilenameField;
            }
            set {
                startFilenameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long StartRefX {
            get {
                return startRefXField;
            }
            set {
                startRefXField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StartRefXSpecified {
            get {
                return startRefXFieldSpecified;
            }
            set {
                startRefXFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long StartRefY {
            get {
                return startRefYField;
            }
            set {
                startRefYField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StartRefYSpecified {
            get {
                return startRefYFieldSpecified;
            }
            set {
                startRefYFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MidFileName {
            get {
                return midFileNameField;
            }
            set {
                midFileNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long MidRefX {
            get {
                return midRefXField;
            }
            set {
                midRefXField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MidRefXSpecified {
            get {
                return midRefXFieldSpecified;
            }
            set {
                midRefXFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long MidRefY {
            get {
                return midRefYField;
            }
            set {
                midRefYField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MidRefYSpecified {
            get {
                return midRefYFieldSpecified;
            }
            set {
                midRefYFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string EndFilename {
            get {
                return endFilenameField;
            }
            set {
                endFilenameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long EndRefX {
            get {
                return endRefXField;
            }
            set {
                endRefXField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EndRefXSpecified {
            get {
                return endRefXFieldSpecified;
            }
            set {
                endRefXFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long EndRefY {
            get {
                return endRefYField;
            }
            set {
                endRefYField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EndRefYSpecified {
            get {
                return endRefYFieldSpecified;
            }
            set {
                endRefYFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2046.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace= "http://xml.ptv.de/eServer/eServerTypes.xsd")]
    public partial class Points {
        
        private Point[] pntField;
        
        private ulong pntCountField;

        private bool pntCountFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("Pnt")]
        public Point[] Pnt {
            get {
                return pntField;
            }
            set {
                pntField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ulong PntCount {
            get {
                return pntCountField;
            }
            set {
                pntCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PntCountSpecified {
            get {
                return pntCountFieldSpecified;
            }
            set {
                pntCountFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2046.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace= "http://xml.ptv.de/eServer/eServerTypes.xsd")]
    public partial class Point {
        
        private long xField;
        
        private long yField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long x {
            get {
                return xField;
            }
            set {
                xField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public long y {
            get {
                return yField;
            }
            set {
                yField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2046.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace= "http://xml.ptv.de/eServer/eMapServer/xml/eMapServer.Map.v2.wsdl")]
    public partial class RoutingLayer : ExtLayer {
        private RouteOptions routeOptionsField;
        
        private Point[] stationField;
        
        private ulong stationCountField;

        private bool stationCountFieldSpecified;
        
        public RouteOptions RouteOptions {
            get {
                return routeOptionsField;
            }
            set {
                routeOptionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Station")]
        public Point[] Station {
            get {
                return stationField;
            }
            set {
                stationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ulong StationCount {
            get {
                return stationCountField;
            }
            set {
                stationCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StationCountSpecified {
            get {
                return stationCountFieldSpecified;
            }
            set {
                stationCountFieldSpecified = value;
            }
        }
    }
}
