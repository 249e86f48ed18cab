using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se {
    /// <summary>
    /// Returns substrings.
    /// <para>XML namespace: http://www.opengis.net/se</para>
    /// </summary>
    [Serializable]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [Description("Returns substrings.")]
    [XmlType("SubstringType", Namespace = "http://www.opengis.net/se")]
    [XmlRoot("Substring", Namespace = "http://www.opengis.net/se")]
    public class SubstringType : FunctionType {
        
        [XmlIgnore()]
        private Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> _stringValue;

        [XmlIgnore()]
        private Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> _position;

        [XmlIgnore()]
        private Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> _length;
        
        public SubstringType() {
            _stringValue = new Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType>();
            _position = new Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType>();
            _length = new Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType>();
        }
        
        [Required()]
        [XmlArray("StringValue")]
        [XmlArrayItem("Add", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Add), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Sub", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Sub), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Mul", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Mul), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Div", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Div), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("PropertyName", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Function", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.FunctionType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Literal", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.LiteralType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Function", Type=typeof(FunctionType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("FormatNumber", Type=typeof(FormatNumberType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("FormatDate", Type=typeof(FormatDateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Substring", Type=typeof(SubstringType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Concatenate", Type=typeof(ConcatenateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("ChangeCase", Type=typeof(ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Trim", Type=typeof(TrimType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("StringPosition", Type=typeof(StringPositionType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("StringLength", Type=typeof(StringLengthType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Categorize", Type=typeof(CategorizeType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Interpolate", Type=typeof(InterpolateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Recode", Type=typeof(RecodeType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("InterpolationPoint", Type=typeof(InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("MapItem", Type=typeof(MapItemType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("expression", Namespace="http://www.opengis.net/ogc")]
        public Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> StringValue {
            get {
                return this._stringValue;
            }
            private set {
                this._stringValue = value;
            }
        }
        
        [XmlArray("Position")]
        [XmlArrayItem("Add", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Add), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Sub", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Sub), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Mul", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Mul), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Div", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Div), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("PropertyName", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Function", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.FunctionType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Literal", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.LiteralType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Function", Type=typeof(FunctionType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("FormatNumber", Type=typeof(FormatNumberType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("FormatDate", Type=typeof(FormatDateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Substring", Type=typeof(SubstringType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Concatenate", Type=typeof(ConcatenateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("ChangeCase", Type=typeof(ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Trim", Type=typeof(TrimType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("StringPosition", Type=typeof(StringPositionType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("StringLength", Type=typeof(StringLengthType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Categorize", Type=typeof(CategorizeType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Interpolate", Type=typeof(InterpolateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Recode", Type=typeof(RecodeType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("InterpolationPoint", Type=typeof(InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("MapItem", Type=typeof(MapItemType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("expression", Namespace="http://www.opengis.net/ogc")]
        public Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> Position {
            get {
                return this._position;
            }
            private set {
                this._position = value;
            }
        }
        
        [XmlIgnore()]
        public bool PositionSpecified {
            get {
                return (this.Position.Count != 0);
            }
        }
        
        [XmlArray("Length")]
        [XmlArrayItem("Add", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Add), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Sub", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Sub), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Mul", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Mul), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Div", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Div), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("PropertyName", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Function", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.FunctionType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Literal", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.LiteralType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Function", Type=typeof(FunctionType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("FormatNumber", Type=typeof(FormatNumberType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("FormatDate", Type=typeof(FormatDateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Substring", Type=typeof(SubstringType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Concatenate", Type=typeof(ConcatenateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("ChangeCase", Type=typeof(ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Trim", Type=typeof(TrimType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("StringPosition", Type=typeof(StringPositionType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("StringLength", Type=typeof(StringLengthType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Categorize", Type=typeof(CategorizeType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Interpolate", Type=typeof(InterpolateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Recode", Type=typeof(RecodeType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("InterpolationPoint", Type=typeof(InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("MapItem", Type=typeof(MapItemType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("expression", Namespace="http://www.opengis.net/ogc")]
        public Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> Length {
            get {
                return this._length;
            }
            private set {
                this._length = value;
            }
        }
        
        [XmlIgnore()]
        public bool LengthSpecified {
            get {
                return (this.Length.Count != 0);
            }
        }
    }
    
    /// <summary>
    ///Concatenates values to a string.
    /// <para>XML namespace: http://www.opengis.net/se</para>
    /// </summary>
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [Description("Concatenates strings.")]
    [XmlType("ConcatenateType", Namespace="http://www.opengis.net/se")]
    [XmlRoot("Concatenate", Namespace="http://www.opengis.net/se")]
    public class ConcatenateType : FunctionType {
        
        [XmlIgnore()]
        private Collection<ParameterValueType> _stringValue;
        
        public ConcatenateType() {
            _stringValue = new Collection<ParameterValueType>();
        }
        
        [Required()]
        [XmlElement("StringValue")]
        public Collection<ParameterValueType> StringValue {
            get {
                return this._stringValue;
            }
            private set {
                this._stringValue = value;
            }
        }
    }
    
    /// <summary>
    /// Changes the case of strings.
    /// <para>XML namespace: http://www.opengis.net/se</para>
    /// </summary>
    [Serializable]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [Description("Changes the case of strings.")]
    [XmlType("ChangeCaseType", Namespace = "http://www.opengis.net/se")]
    [XmlRoot("ChangeCase", Namespace = "http://www.opengis.net/se")]
    public class ChangeCaseType : FunctionType {
        
        [XmlIgnore()]
        private Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> _stringValue;
        
        public ChangeCaseType() {
            _stringValue = new Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType>();
        }
        
        [Required()]
        [XmlArray("StringValue")]
        [XmlArrayItem("Add", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Add), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Sub", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Sub), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Mul", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Mul), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Div", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Div), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("PropertyName", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Function", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.FunctionType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Literal", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.LiteralType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Function", Type=typeof(FunctionType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("FormatNumber", Type=typeof(FormatNumberType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("FormatDate", Type=typeof(FormatDateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Substring", Type=typeof(SubstringType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Concatenate", Type=typeof(ConcatenateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("ChangeCase", Type=typeof(ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Trim", Type=typeof(TrimType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("StringPosition", Type=typeof(StringPositionType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("StringLength", Type=typeof(StringLengthType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Categorize", Type=typeof(CategorizeType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Interpolate", Type=typeof(InterpolateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Recode", Type=typeof(RecodeType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("InterpolationPoint", Type=typeof(InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("MapItem", Type=typeof(MapItemType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("expression", Namespace="http://www.opengis.net/ogc")]
        public Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> StringValue {
            get {
                return this._stringValue;
            }
            private set {
                this._stringValue = value;
            }
        }
        
        [XmlAttribute("direction")]
        public DirectionType Direction {
            get; set;
        }
        
        [XmlIgnore()]
        public bool DirectionSpecified { get; set; }
    }
    
    /// <summary>
    ///Strips off chars from a string value.
    /// <para>XML namespace: http://www.opengis.net/se</para>
    /// </summary>
    [Serializable]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [XmlRoot("Trim", Namespace="http://www.opengis.net/se")]
    [XmlType("TrimType", Namespace="http://www.opengis.net/se")]
    [Description("Strips off chars from a string value")]
    public class TrimType : FunctionType {
        
        [XmlIgnore()]
        private Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> _stringValue;
        
        public TrimType() {
            _stringValue = new Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType>();
        }
        
        [Required()]
        [XmlArray("StringValue")]
        [XmlArrayItem("Add", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Add), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Sub", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Sub), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Mul", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Mul), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Div", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Div), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("PropertyName", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Function", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.FunctionType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Literal", Type=typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.LiteralType), Namespace="http://www.opengis.net/ogc")]
        [XmlArrayItem("Function", Type=typeof(FunctionType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("FormatNumber", Type=typeof(FormatNumberType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("FormatDate", Type=typeof(FormatDateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Substring", Type=typeof(SubstringType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Concatenate", Type=typeof(ConcatenateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("ChangeCase", Type=typeof(ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Trim", Type=typeof(TrimType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("StringPosition", Type=typeof(StringPositionType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("StringLength", Type=typeof(StringLengthType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Categorize", Type=typeof(CategorizeType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Interpolate", Type=typeof(InterpolateType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("Recode", Type=typeof(RecodeType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("InterpolationPoint", Type=typeof(InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("MapItem", Type=typeof(MapItemType), Namespace="http://www.opengis.net/se")]
        [XmlArrayItem("expression", Namespace="http://www.opengis.net/ogc")]
        public Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> StringValue {
            get {
                return this._stringValue;
            }
            private set {
                this._stringValue = value;
            }
        }
        
        [XmlAttribute("stripOffPosition")]
        public StripOffPositionType StripOffPosition {
            get; set;
        }
        
        [XmlIgnore()]
        public bool StripOffPositionSpecified { get; set; }
        
        [XmlAttribute("stripOffChar")]
        public string StripOffChar {
            get; set;
        }
    }
}
