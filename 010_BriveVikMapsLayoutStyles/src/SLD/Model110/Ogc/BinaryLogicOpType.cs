namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    using System.Xml.Serialization;
    using System.Collections.ObjectModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("BinaryLogicOpType", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(And))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Or))]
    public partial class BinaryLogicOpType : LogicOpsType {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Collection<ComparisonOpsType> _comparisonOps;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Collection<LogicOpsType> _logicOps;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Collection<FunctionType> _function;

        public BinaryLogicOpType() {
            this._comparisonOps = new Collection<ComparisonOpsType>();
            this._logicOps = new Collection<LogicOpsType>();
            this._function = new Collection<FunctionType>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsEqualTo", typeof(PropertyIsEqualTo), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsNotEqualTo", typeof(PropertyIsNotEqualTo), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsLessThan", typeof(PropertyIsLessThan), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsGreaterThan", typeof(PropertyIsGreaterThan), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsLessThanOrEqualTo", typeof(PropertyIsLessThanOrEqualTo), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsGreaterThanOrEqualTo", typeof(PropertyIsGreaterThanOrEqualTo), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsLike", typeof(PropertyIsLikeType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsNull", typeof(PropertyIsNullType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsBetween", typeof(PropertyIsBetweenType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("comparisonOps")]
        public Collection<ComparisonOpsType> ComparisonOps {
            get {
                return this._comparisonOps;
            }
            private set {
                this._comparisonOps = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ComparisonOpsSpecified {
            get {
                return ((bool)(this.ComparisonOps.Count != 0));
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SpatialOpsSpecified {
            get {
                return false;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("And", typeof(And), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Or", typeof(Or), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Not", typeof(UnaryLogicOpType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("logicOps")]
        public Collection<LogicOpsType> LogicOps {
            get {
                return this._logicOps;
            }
            private set {
                this._logicOps = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LogicOpsSpecified {
            get {
                return ((bool)(this.LogicOps.Count != 0));
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Function")]
        public Collection<FunctionType> Function {
            get {
                return this._function;
            }
            private set {
                this._function = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FunctionSpecified {
            get {
                return ((bool)(this.Function.Count != 0));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("UnaryLogicOpType", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlRootAttribute("Not", Namespace="http://www.opengis.net/ogc")]
    public partial class UnaryLogicOpType : LogicOpsType {
        
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsEqualTo", typeof(PropertyIsEqualTo), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsNotEqualTo", typeof(PropertyIsNotEqualTo), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsLessThan", typeof(PropertyIsLessThan), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsGreaterThan", typeof(PropertyIsGreaterThan), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsLessThanOrEqualTo", typeof(PropertyIsLessThanOrEqualTo), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsGreaterThanOrEqualTo", typeof(PropertyIsGreaterThanOrEqualTo), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsLike", typeof(PropertyIsLikeType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsNull", typeof(PropertyIsNullType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsBetween", typeof(PropertyIsBetweenType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("comparisonOps")]
        public ComparisonOpsType ComparisonOps {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("And", typeof(And), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Or", typeof(Or), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Not", typeof(UnaryLogicOpType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("logicOps")]
        public LogicOpsType LogicOps {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Function")]
        public FunctionType Function {
            get;
            set;
        }
    }
}
