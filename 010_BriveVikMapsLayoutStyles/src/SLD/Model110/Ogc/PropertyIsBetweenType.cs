namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("PropertyIsBetweenType", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlRootAttribute("PropertyIsBetween", Namespace="http://www.opengis.net/ogc")]
    public partial class PropertyIsBetweenType : ComparisonOpsType {
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("Add", typeof(Add), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Sub", typeof(Sub), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Mul", typeof(Mul), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Div", typeof(Div), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyName", typeof(PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Function", typeof(FunctionType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Literal", typeof(LiteralType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Function", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.FunctionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("FormatNumber", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.FormatNumberType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("FormatDate", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.FormatDateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Substring", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.SubstringType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Concatenate", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.ConcatenateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("ChangeCase", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Trim", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.TrimType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("StringPosition", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.StringPositionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("StringLength", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.StringLengthType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Categorize", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.CategorizeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Interpolate", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.InterpolateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Recode", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.RecodeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("InterpolationPoint", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("MapItem", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.MapItemType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("expression")]
        public ExpressionType Expression {
            get;
            set;
        }

        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("LowerBoundary")]
        public LowerBoundaryType LowerBoundary {
            get;
            set;
        }
        
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("UpperBoundary")]
        public UpperBoundaryType UpperBoundary {
            get;
            set;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("LowerBoundaryType", Namespace="http://www.opengis.net/ogc")]
    public partial class LowerBoundaryType {
        
        [System.Xml.Serialization.XmlElementAttribute("Add", typeof(Add), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Sub", typeof(Sub), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Mul", typeof(Mul), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Div", typeof(Div), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyName", typeof(PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Function", typeof(FunctionType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Literal", typeof(LiteralType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Function", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.FunctionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("FormatNumber", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.FormatNumberType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("FormatDate", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.FormatDateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Substring", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.SubstringType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Concatenate", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.ConcatenateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("ChangeCase", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Trim", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.TrimType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("StringPosition", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.StringPositionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("StringLength", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.StringLengthType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Categorize", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.CategorizeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Interpolate", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.InterpolateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Recode", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.RecodeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("InterpolationPoint", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("MapItem", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.MapItemType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("expression")]
        public ExpressionType Expression {
            get;
            set;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("UpperBoundaryType", Namespace="http://www.opengis.net/ogc")]
    public partial class UpperBoundaryType {
        
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        [System.Xml.Serialization.XmlElementAttribute("Add", typeof(Add), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Sub", typeof(Sub), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Mul", typeof(Mul), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Div", typeof(Div), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyName", typeof(PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Function", typeof(FunctionType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Literal", typeof(LiteralType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Function", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.FunctionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("FormatNumber", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.FormatNumberType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("FormatDate", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.FormatDateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Substring", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.SubstringType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Concatenate", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.ConcatenateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("ChangeCase", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Trim", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.TrimType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("StringPosition", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.StringPositionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("StringLength", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.StringLengthType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Categorize", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.CategorizeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Interpolate", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.InterpolateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Recode", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.RecodeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("InterpolationPoint", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("MapItem", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.MapItemType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("expression")]
        public ExpressionType Expression {
            get;
            set;
        }
    }
}
