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
    [XmlRoot("FormatNumber", Namespace = "http://www.opengis.net/se")]
    [XmlType("FormatNumberType", Namespace = "http://www.opengis.net/se")]
    [Description("Function for formatting numbers to make them human readable.")]
    public class FormatNumberType : FunctionType {
        [XmlIgnore]
        private string _decimalPoint = ".";

        [XmlIgnore]
        private string _groupingSeparator = ",";

        [Required]
        [XmlArray("NumericValue")]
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
        public Collection<ExpressionType> NumericValue { get; private set; }

        [Required]
        [XmlElement("Pattern")]
        public string Pattern { get; set; }

        [XmlElement("NegativePattern")]
        public string NegativePattern { get; set; }

        [DefaultValue(".")]
        [XmlAttribute("decimalPoint")]
        public string DecimalPoint {
            get {
                return _decimalPoint;
            } set {
                _decimalPoint = value;
            }
        }

        [DefaultValue(",")]
        [XmlAttribute("groupingSeparator")]
        public string GroupingSeparator {
            get {
                return _groupingSeparator;
            } set {
                _groupingSeparator = value;
            }
        }

        public FormatNumberType() {
            NumericValue = new Collection<ExpressionType>();
        }
    }
}
