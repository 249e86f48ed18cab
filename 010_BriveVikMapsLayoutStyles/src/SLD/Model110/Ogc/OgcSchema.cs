namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("FID", Namespace="http://www.opengis.net/ogc", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("FID", Namespace="http://www.opengis.net/ogc")]
    public class FID {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("EID", Namespace="http://www.opengis.net/ogc", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("EID", Namespace="http://www.opengis.net/ogc")]
    public class EID {
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GmlObjectIdType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FeatureIdType))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("AbstractIdType", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlRootAttribute("_Id", Namespace="http://www.opengis.net/ogc")]
    public abstract class AbstractIdType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("GmlObjectIdType", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlRootAttribute("GmlObjectId", Namespace="http://www.opengis.net/ogc")]
    public class GmlObjectIdType : AbstractIdType {
        
        private string idField;
        
        [System.Xml.Serialization.XmlAttributeAttribute("id", Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.opengis.net/gml")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("FeatureIdType", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlRootAttribute("FeatureId", Namespace="http://www.opengis.net/ogc")]
    public class FeatureIdType : AbstractIdType {
        
        private string fidField;
        
        [System.Xml.Serialization.XmlAttributeAttribute("fid")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string Fid {
            get {
                return this.fidField;
            }
            set {
                this.fidField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BinaryLogicOpType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Or))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UnaryLogicOpType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(And))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("LogicOpsType", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlRootAttribute("logicOps", Namespace="http://www.opengis.net/ogc")]
    public abstract class LogicOpsType {
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsNotEqualTo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsEqualTo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BinaryComparisonOpType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsNullType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsLikeType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsLessThan))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsLessThanOrEqualTo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsBetweenType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsGreaterThan))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsGreaterThanOrEqualTo))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("ComparisonOpsType", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlRootAttribute("comparisonOps", Namespace="http://www.opengis.net/ogc")]
    public abstract class ComparisonOpsType {
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsEqualTo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsNotEqualTo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsGreaterThan))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsLessThan))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsLessThanOrEqualTo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyIsGreaterThanOrEqualTo))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("BinaryComparisonOpType", Namespace="http://www.opengis.net/ogc")]
    public class BinaryComparisonOpType : ComparisonOpsType {
        
        private System.Collections.ObjectModel.Collection<ExpressionType> _expression;
        
        private bool _matchCase = true;
        
        public BinaryComparisonOpType() {
            this._expression = new System.Collections.ObjectModel.Collection<ExpressionType>();
        }

        [System.Xml.Serialization.XmlElementAttribute("expression")]
        [System.Xml.Serialization.XmlElementAttribute("Literal", Type=typeof(LiteralType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("FormatNumber", Type=typeof(Se.FormatNumberType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Trim", Type=typeof(Se.TrimType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Recode", Type=typeof(Se.RecodeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("InterpolationPoint", Type=typeof(Se.InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Div", Type=typeof(Div), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Function", Type=typeof(FunctionType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Function", Type=typeof(Se.FunctionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Mul", Type=typeof(Mul), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("FormatDate", Type=typeof(Se.FormatDateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("StringLength", Type=typeof(Se.StringLengthType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Categorize", Type=typeof(Se.CategorizeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Substring", Type=typeof(Se.SubstringType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Sub", Type=typeof(Sub), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyName", Type=typeof(PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("ChangeCase", Type=typeof(Se.ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Add", Type=typeof(Add), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Interpolate", Type=typeof(Se.InterpolateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("MapItem", Type=typeof(Se.MapItemType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Concatenate", Type=typeof(Se.ConcatenateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("StringPosition", Type=typeof(Se.StringPositionType), Namespace="http://www.opengis.net/se")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public System.Collections.ObjectModel.Collection<ExpressionType> Expression {
            get {
                return this._expression;
            }
            private set {
                this._expression = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("matchCase")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool MatchCase {
            get {
                return this._matchCase;
            }
            set {
                this._matchCase = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("PropertyIsLikeType", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlRootAttribute("PropertyIsLike", Namespace="http://www.opengis.net/ogc")]
    public class PropertyIsLikeType : ComparisonOpsType {
        
        private PropertyNameType propertyNameField;

        private LiteralType literalField;
        
        private string wildCardField;
        
        private string singleCharField;
        
        private string escapeCharField;
        
        private bool _matchCase = true;
        
        [System.Xml.Serialization.XmlElementAttribute("PropertyName")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public PropertyNameType PropertyName {
            get {
                return this.propertyNameField;
            }
            set {
                this.propertyNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Literal")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public LiteralType Literal {
            get {
                return this.literalField;
            }
            set {
                this.literalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("wildCard")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string WildCard {
            get {
                return this.wildCardField;
            }
            set {
                this.wildCardField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("singleChar")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string SingleChar {
            get {
                return this.singleCharField;
            }
            set {
                this.singleCharField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("escapeChar")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string EscapeChar {
            get {
                return this.escapeCharField;
            }
            set {
                this.escapeCharField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("matchCase")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool MatchCase {
            get {
                return this._matchCase;
            }
            set {
                this._matchCase = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("PropertyIsNullType", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlRootAttribute("PropertyIsNull", Namespace="http://www.opengis.net/ogc")]
    public class PropertyIsNullType : ComparisonOpsType {
        
        private PropertyNameType propertyNameField;
        
        [System.Xml.Serialization.XmlElementAttribute("PropertyName")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public PropertyNameType PropertyName {
            get {
                return this.propertyNameField;
            }
            set {
                this.propertyNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("SpatialOperatorType", Namespace="http://www.opengis.net/ogc")]
    public class SpatialOperatorType {
        
        private System.Collections.ObjectModel.Collection<GeometryOperandType> _geometryOperands;
        
        public SpatialOperatorType() {
            this._geometryOperands = new System.Collections.ObjectModel.Collection<GeometryOperandType>();
        }

        [System.Xml.Serialization.XmlArray("GeometryOperands")]
        [System.Xml.Serialization.XmlArrayItemAttribute("GeometryOperand", Namespace="http://www.opengis.net/ogc")]
        public System.Collections.ObjectModel.Collection<GeometryOperandType> GeometryOperands {
            get {
                return this._geometryOperands;
            }
            private set {
                this._geometryOperands = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public SpatialOperatorNameType Name {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NameSpecified {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GeometryOperandsSpecified {
            get {
                return this.GeometryOperands.Count != 0;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("FilterType", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlRootAttribute("Filter", Namespace="http://www.opengis.net/ogc")]
    public class FilterType {

        private System.Collections.ObjectModel.Collection<AbstractIdType> __Id;

        public FilterType() {
            this.__Id = new System.Collections.ObjectModel.Collection<AbstractIdType>();
        }

        [System.Xml.Serialization.XmlElementAttribute("comparisonOps")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsBetween", Type=typeof(PropertyIsBetweenType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsEqualTo", Type=typeof(PropertyIsEqualTo), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsGreaterThan", Type=typeof(PropertyIsGreaterThan), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsGreaterThanOrEqualTo", Type=typeof(PropertyIsGreaterThanOrEqualTo), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsLessThanOrEqualTo", Type=typeof(PropertyIsLessThanOrEqualTo), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsLessThan", Type=typeof(PropertyIsLessThan), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsLike", Type=typeof(PropertyIsLikeType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsNotEqualTo", Type=typeof(PropertyIsNotEqualTo), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyIsNull", Type=typeof(PropertyIsNullType), Namespace="http://www.opengis.net/ogc")]
        public ComparisonOpsType ComparisonOps {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute("logicOps")]
        [System.Xml.Serialization.XmlElementAttribute("And", Type=typeof(And), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Not", Type=typeof(UnaryLogicOpType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Or", Type=typeof(Or), Namespace="http://www.opengis.net/ogc")]
        public LogicOpsType LogicOps {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute("_Id")]
        [System.Xml.Serialization.XmlElementAttribute("FeatureId", Type=typeof(FeatureIdType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("GmlObjectId", Type=typeof(GmlObjectIdType), Namespace="http://www.opengis.net/ogc")]
        public System.Collections.ObjectModel.Collection<AbstractIdType> _Id {
            get {
                return this.__Id;
            }
            private set {
                this.__Id = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool _IdSpecified {
            get {
                return this._Id.Count != 0;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("ComparisonOperatorsType", Namespace="http://www.opengis.net/ogc")]
    public class ComparisonOperatorsType {
        
        private System.Collections.ObjectModel.Collection<ComparisonOperatorType> _comparisonOperator;
        
        public ComparisonOperatorsType() {
            this._comparisonOperator = new System.Collections.ObjectModel.Collection<ComparisonOperatorType>();
        }

        [System.Xml.Serialization.XmlElementAttribute("ComparisonOperator")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public System.Collections.ObjectModel.Collection<ComparisonOperatorType> ComparisonOperator {
            get {
                return this._comparisonOperator;
            }
            private set {
                this._comparisonOperator = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("ArithmeticOperatorsType", Namespace="http://www.opengis.net/ogc")]
    public class ArithmeticOperatorsType {
        
        private System.Collections.ObjectModel.Collection<SimpleArithmetic> _simpleArithmetic;
        
        private System.Collections.ObjectModel.Collection<FunctionsType> _functions;
        
        public ArithmeticOperatorsType() {
            this._simpleArithmetic = new System.Collections.ObjectModel.Collection<SimpleArithmetic>();
            this._functions = new System.Collections.ObjectModel.Collection<FunctionsType>();
        }

        [System.Xml.Serialization.XmlElementAttribute("SimpleArithmetic")]
        public System.Collections.ObjectModel.Collection<SimpleArithmetic> SimpleArithmetic {
            get {
                return this._simpleArithmetic;
            }
            private set {
                this._simpleArithmetic = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Functions")]
        public System.Collections.ObjectModel.Collection<FunctionsType> Functions {
            get {
                return this._functions;
            }
            private set {
                this._functions = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SimpleArithmeticSpecified {
            get {
                return this.SimpleArithmetic.Count != 0;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FunctionsSpecified {
            get {
                return this.Functions.Count != 0;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("SimpleArithmetic", Namespace="http://www.opengis.net/ogc", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("SimpleArithmetic", Namespace="http://www.opengis.net/ogc")]
    public class SimpleArithmetic {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("FunctionsType", Namespace="http://www.opengis.net/ogc")]
    public class FunctionsType {
        
        private System.Collections.ObjectModel.Collection<FunctionNameType> _functionNames;
        
        public FunctionsType() {
            this._functionNames = new System.Collections.ObjectModel.Collection<FunctionNameType>();
        }

        [System.Xml.Serialization.XmlArray("FunctionNames")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FunctionName", Namespace="http://www.opengis.net/ogc")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public System.Collections.ObjectModel.Collection<FunctionNameType> FunctionNames {
            get {
                return this._functionNames;
            }
            private set {
                this._functionNames = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("FunctionNamesType", Namespace="http://www.opengis.net/ogc")]
    public class FunctionNamesType {
        
        private System.Collections.ObjectModel.Collection<FunctionNameType> _functionName;
        
        public FunctionNamesType() {
            this._functionName = new System.Collections.ObjectModel.Collection<FunctionNameType>();
        }

        [System.Xml.Serialization.XmlElementAttribute("FunctionName")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public System.Collections.ObjectModel.Collection<FunctionNameType> FunctionName {
            get {
                return this._functionName;
            }
            private set {
                this._functionName = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("FunctionNameType", Namespace="http://www.opengis.net/ogc")]
    public class FunctionNameType {

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttributeAttribute("nArgs")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string NArgs {
            get;
            set;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Id_CapabilitiesType", Namespace="http://www.opengis.net/ogc")]
    public class Id_CapabilitiesType {
        
        private System.Collections.ObjectModel.Collection<EID> _eID;
        
        private System.Collections.ObjectModel.Collection<FID> _fID;
        
        public Id_CapabilitiesType() {
            this._eID = new System.Collections.ObjectModel.Collection<EID>();
            this._fID = new System.Collections.ObjectModel.Collection<FID>();
        }

        [System.Xml.Serialization.XmlElementAttribute("EID")]
        public System.Collections.ObjectModel.Collection<EID> EID {
            get {
                return this._eID;
            }
            private set {
                this._eID = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("FID")]
        public System.Collections.ObjectModel.Collection<FID> FID {
            get {
                return this._fID;
            }
            private set {
                this._fID = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EIDSpecified {
            get {
                return this.EID.Count != 0;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FIDSpecified {
            get {
                return this.FID.Count != 0;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Scalar_CapabilitiesType", Namespace="http://www.opengis.net/ogc")]
    public class Scalar_CapabilitiesType {
        
        private System.Collections.ObjectModel.Collection<ComparisonOperatorType> _comparisonOperators;
        
        public Scalar_CapabilitiesType() {
            this._comparisonOperators = new System.Collections.ObjectModel.Collection<ComparisonOperatorType>();
        }

        [System.Xml.Serialization.XmlElementAttribute("LogicalOperators")]
        public LogicalOperators LogicalOperators {
            get;
            set;
        }

        [System.Xml.Serialization.XmlArray("ComparisonOperators")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ComparisonOperator", Namespace="http://www.opengis.net/ogc")]
        public System.Collections.ObjectModel.Collection<ComparisonOperatorType> ComparisonOperators {
            get {
                return this._comparisonOperators;
            }
            private set {
                this._comparisonOperators = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ArithmeticOperators")]
        public ArithmeticOperatorsType ArithmeticOperators {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ComparisonOperatorsSpecified {
            get {
                return this.ComparisonOperators.Count != 0;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("LogicalOperators", AnonymousType=true, Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlRootAttribute("LogicalOperators", Namespace="http://www.opengis.net/ogc")]
    public class LogicalOperators {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Filter_Capabilities", Namespace="http://www.opengis.net/ogc", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("Filter_Capabilities", Namespace="http://www.opengis.net/ogc")]
    public class Filter_Capabilities {
        
        private Spatial_CapabilitiesType spatial_CapabilitiesField;
        
        private Scalar_CapabilitiesType scalar_CapabilitiesField;
        
        private Id_CapabilitiesType id_CapabilitiesField;
        
        [System.Xml.Serialization.XmlElementAttribute("Spatial_Capabilities")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Spatial_CapabilitiesType Spatial_Capabilities {
            get {
                return this.spatial_CapabilitiesField;
            }
            set {
                this.spatial_CapabilitiesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Scalar_Capabilities")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Scalar_CapabilitiesType Scalar_Capabilities {
            get {
                return this.scalar_CapabilitiesField;
            }
            set {
                this.scalar_CapabilitiesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Id_Capabilities")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Id_CapabilitiesType Id_Capabilities {
            get {
                return this.id_CapabilitiesField;
            }
            set {
                this.id_CapabilitiesField = value;
            }
        }
    }
}
