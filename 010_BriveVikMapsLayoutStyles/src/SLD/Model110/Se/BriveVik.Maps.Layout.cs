namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("StringPositionType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("StringPosition", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("Returns position of first occurence of a substring")]
    public class StringPositionType : FunctionType {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> _lookupString;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> _stringValue;

        public StringPositionType() {
            this._lookupString = new System.Collections.ObjectModel.Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType>();
            this._stringValue = new System.Collections.ObjectModel.Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType>();
        }

        [System.Xml.Serialization.XmlArrayAttribute("LookupString")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Add", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Add), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Sub", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Sub), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Mul", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Mul), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Div", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Div), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("PropertyName", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Function", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.FunctionType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Literal", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.LiteralType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Function", typeof(FunctionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FormatNumber", typeof(FormatNumberType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FormatDate", typeof(FormatDateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Substring", typeof(SubstringType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Concatenate", typeof(ConcatenateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ChangeCase", typeof(ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Trim", typeof(TrimType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("StringPosition", typeof(StringPositionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("StringLength", typeof(StringLengthType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Categorize", typeof(CategorizeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Interpolate", typeof(InterpolateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Recode", typeof(RecodeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("InterpolationPoint", typeof(InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("MapItem", typeof(MapItemType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("expression", Namespace="http://www.opengis.net/ogc")]
        [System.ComponentModel.DataAnnotations.Required()]
        public System.Collections.ObjectModel.Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> LookupString {
            get {
                return this._lookupString;
            }
            private set {
                this._lookupString = value;
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute("StringValue")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Add", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Add), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Sub", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Sub), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Mul", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Mul), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Div", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Div), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("PropertyName", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Function", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.FunctionType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Literal", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.LiteralType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Function", typeof(FunctionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FormatNumber", typeof(FormatNumberType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FormatDate", typeof(FormatDateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Substring", typeof(SubstringType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Concatenate", typeof(ConcatenateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ChangeCase", typeof(ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Trim", typeof(TrimType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("StringPosition", typeof(StringPositionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("StringLength", typeof(StringLengthType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Categorize", typeof(CategorizeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Interpolate", typeof(InterpolateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Recode", typeof(RecodeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("InterpolationPoint", typeof(InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("MapItem", typeof(MapItemType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("expression", Namespace="http://www.opengis.net/ogc")]
        [System.ComponentModel.DataAnnotations.Required()]
        public System.Collections.ObjectModel.Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> StringValue {
            get {
                return this._stringValue;
            }
            private set {
                this._stringValue = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("searchDirection")]
        public SearchDirectionType SearchDirection {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SearchDirectionSpecified {
            get;
            set;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("StringLengthType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("StringLength", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("Returns length of string")]
    public class StringLengthType : FunctionType {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> _stringValue;
        
        public StringLengthType() {
            this._stringValue = new System.Collections.ObjectModel.Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("StringValue")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Add", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Add), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Sub", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Sub), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Mul", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Mul), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Div", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Div), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("PropertyName", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Function", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.FunctionType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Literal", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.LiteralType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Function", typeof(FunctionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FormatNumber", typeof(FormatNumberType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FormatDate", typeof(FormatDateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Substring", typeof(SubstringType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Concatenate", typeof(ConcatenateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ChangeCase", typeof(ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Trim", typeof(TrimType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("StringPosition", typeof(StringPositionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("StringLength", typeof(StringLengthType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Categorize", typeof(CategorizeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Interpolate", typeof(InterpolateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Recode", typeof(RecodeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("InterpolationPoint", typeof(InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("MapItem", typeof(MapItemType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItemAttribute("expression", Namespace="http://www.opengis.net/ogc")]
        [System.ComponentModel.DataAnnotations.Required()]
        public System.Collections.ObjectModel.Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> StringValue {
            get {
                return this._stringValue;
            }
            private set {
                this._stringValue = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Gap", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("Gap defines the empty space between two Graphics or Labels.")]
    public class Gap : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("InitialGap", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("The \"ParameterValueType\" uses WFS-Filter expressions to give values for SE graphic par" +
        "ameters. A \"mixed\" element-content model is used with textual substitution for v" +
        "alues.")]
    public class InitialGap : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Opacity", Namespace="http://www.opengis.net/se")]
    public class Opacity : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Size", Namespace="http://www.opengis.net/se")]
    public class Size : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Rotation", Namespace="http://www.opengis.net/se")]
    public class Rotation : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Label", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("A \"Label\" specifies the textual content to be rendered.")]
    public class Label : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("AnchorPointX", Namespace="http://www.opengis.net/se")]
    public class AnchorPointX : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("AnchorPointY", Namespace="http://www.opengis.net/se")]
    public class AnchorPointY : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DisplacementX", Namespace="http://www.opengis.net/se")]
    public class DisplacementX : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DisplacementY", Namespace="http://www.opengis.net/se")]
    public class DisplacementY : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PerpendicularOffset", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("A \"PerpendicularOffset\" gives the perpendicular distance away from a line to d" +
        "raw a label.")]
    public class PerpendicularOffset : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Radius", Namespace="http://www.opengis.net/se")]
    public class Radius : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GreenChannel", Namespace="http://www.opengis.net/se")]
    public class GreenChannel : SelectedChannelType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("RedChannel", Namespace="http://www.opengis.net/se")]
    public class RedChannel : SelectedChannelType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("BlueChannel", Namespace="http://www.opengis.net/se")]
    public class BlueChannel : SelectedChannelType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GrayChannel", Namespace="http://www.opengis.net/se")]
    public class GrayChannel : SelectedChannelType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("NumericValue", Namespace="http://www.opengis.net/se")]
    public class NumericValue : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DateValue", Namespace="http://www.opengis.net/se")]
    public class DateValue : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Position", Namespace="http://www.opengis.net/se")]
    public class Position : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Length", Namespace="http://www.opengis.net/se")]
    public class Length : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("StringValue", Namespace="http://www.opengis.net/se")]
    public class StringValue : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("LookupString", Namespace="http://www.opengis.net/se")]
    public class LookupString : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("LookupValue", Namespace="http://www.opengis.net/se")]
    public class LookupValue : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Value : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Threshold", Namespace="http://www.opengis.net/se")]
    public class Threshold : ParameterValueType {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("FeatureTypeStyleType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("FeatureTypeStyle", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("A FeatureTypeStyle contains styling information specific to one feature type.")]
    public class FeatureTypeStyleType : BriveVik.Maps.Layout.Styles.SLD.Common.IFeatureTypeStyle {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<string> _semanticTypeIdentifier;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<RuleType> _rule;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<OnlineResourceType> _onlineResource;
        
        public FeatureTypeStyleType() {
            this._semanticTypeIdentifier = new System.Collections.ObjectModel.Collection<string>();
            this._rule = new System.Collections.ObjectModel.Collection<RuleType>();
            this._onlineResource = new System.Collections.ObjectModel.Collection<OnlineResourceType>();
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Name", Namespace="http://www.opengis.net/se")]
        public string Name {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Description", Namespace="http://www.opengis.net/se")]
        public DescriptionType Description {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("FeatureTypeName")]
        public System.Xml.XmlQualifiedName FeatureTypeName {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SemanticTypeIdentifier")]
        public System.Collections.ObjectModel.Collection<string> SemanticTypeIdentifier {
            get {
                return this._semanticTypeIdentifier;
            }
            private set {
                this._semanticTypeIdentifier = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SemanticTypeIdentifierSpecified {
            get {
                return this.SemanticTypeIdentifier.Count != 0;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Rule", Namespace="http://www.opengis.net/se")]
        public System.Collections.ObjectModel.Collection<RuleType> Rule {
            get {
                return this._rule;
            }
            private set {
                this._rule = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RuleSpecified {
            get {
                return this.Rule.Count != 0;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("OnlineResource")]
        public System.Collections.ObjectModel.Collection<OnlineResourceType> OnlineResource {
            get {
                return this._onlineResource;
            }
            private set {
                this._onlineResource = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OnlineResourceSpecified {
            get {
                return this.OnlineResource.Count != 0;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("version")]
        public VersionType Version {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VersionSpecified {
            get;
            set;
        }

        System.Collections.Generic.IEnumerable<BriveVik.Maps.Layout.Styles.SLD.Common.IRule> BriveVik.Maps.Layout.Styles.SLD.Common.IFeatureTypeStyle.Rules {
            get {
                return Rule;
            }
        }

        string BriveVik.Maps.Layout.Styles.SLD.Common.IFeatureTypeStyle.Title {
            get {
                return Description?.Title;
            }
        }
    }
}
