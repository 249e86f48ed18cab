namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se {
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc;

    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot("Interpolate", Namespace = "http://www.opengis.net/se")]
    [XmlType("InterpolateType", Namespace = "http://www.opengis.net/se")]
    [Description("The transformation of continuous values to a number of values.")]
    public class InterpolateType : FunctionType {
        [Required]
        [XmlArray("LookupValue")]
        [XmlArrayItem("Add", typeof(Add), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItem("Sub", typeof(Sub), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItem("Mul", typeof(Mul), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItem("Div", typeof(Div), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItem("PropertyName", typeof(PropertyNameType), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItem("Function", typeof(Ogc.FunctionType), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItem("Literal", typeof(LiteralType), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItem("Function", typeof(FunctionType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("FormatNumber", typeof(FormatNumberType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("FormatDate", typeof(FormatDateType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("Substring", typeof(SubstringType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("Concatenate", typeof(ConcatenateType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("ChangeCase", typeof(ChangeCaseType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("Trim", typeof(TrimType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("StringPosition", typeof(StringPositionType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("StringLength", typeof(StringLengthType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("Categorize", typeof(CategorizeType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("Interpolate", typeof(InterpolateType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("Recode", typeof(RecodeType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("InterpolationPoint", typeof(InterpolationPointType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("MapItem", typeof(MapItemType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("expression", Namespace = "http://www.opengis.net/ogc")]
        public Collection<ExpressionType> LookupValue { get; private set; }

        public InterpolateType() {
            LookupValue = new Collection<ExpressionType>();
            InterpolationPoint = new Collection<InterpolationPointType>();
        }

        [Required]
        [XmlElement("InterpolationPoint")]
        public Collection<InterpolationPointType> InterpolationPoint { get; private set; }

        [XmlAttribute("mode")]
        public ModeType Mode { get; set; }

        [XmlIgnore]
        public bool ModeSpecified { get; set; }

        [XmlAttribute("method")]
        public MethodType Method { get; set; }

        [XmlIgnore]
        public bool MethodSpecified { get; set; }
    }

    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot("InterpolationPoint", Namespace = "http://www.opengis.net/se")]
    [XmlType("InterpolationPointType", Namespace = "http://www.opengis.net/se")]
    public class InterpolationPointType : ExpressionType {
        [Required]
        [XmlElement("Data")]
        public double Data { get; set; }

        [Required]
        [XmlArray("Value")]
        [XmlArrayItem("Add", typeof(Add), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItem("Sub", typeof(Sub), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItem("Mul", typeof(Mul), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItem("Div", typeof(Div), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItem("PropertyName", typeof(PropertyNameType), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItem("Function", typeof(Ogc.FunctionType), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItem("Literal", typeof(LiteralType), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItem("Function", typeof(FunctionType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("FormatNumber", typeof(FormatNumberType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("FormatDate", typeof(FormatDateType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("Substring", typeof(SubstringType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("Concatenate", typeof(ConcatenateType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("ChangeCase", typeof(ChangeCaseType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("Trim", typeof(TrimType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("StringPosition", typeof(StringPositionType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("StringLength", typeof(StringLengthType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("Categorize", typeof(CategorizeType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("Interpolate", typeof(InterpolateType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("Recode", typeof(RecodeType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("InterpolationPoint", typeof(InterpolationPointType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("MapItem", typeof(MapItemType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItem("expression", Namespace = "http://www.opengis.net/ogc")]
        public Collection<ExpressionType> Value { get; private set; } = new Collection<ExpressionType>();
    }
}
