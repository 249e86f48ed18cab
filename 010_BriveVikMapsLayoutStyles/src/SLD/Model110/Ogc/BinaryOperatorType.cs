namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;
    using BriveVik.Maps.Layout.Styles.SLD.Model110.Se;
    
    
    /// <summary>
    /// An expression consisting of a binary operator expression (+, -, *, or /) of two
    /// other expressions.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Add))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Div))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Mul))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Sub))]
    [System.Xml.Serialization.XmlTypeAttribute("BinaryOperatorType", Namespace="http://www.opengis.net/ogc")]
    public partial class BinaryOperatorType: ExpressionType {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Collection<ExpressionType> _expression;
        
        [System.Xml.Serialization.XmlElementAttribute("Add", typeof(Add), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Sub", typeof(Sub), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Mul", typeof(Mul), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Div", typeof(Div), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyName", typeof(PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Function", typeof(FunctionType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Literal", typeof(LiteralType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Function", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Se.FunctionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("FormatNumber", typeof(FormatNumberType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("FormatDate", typeof(FormatDateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Substring", typeof(SubstringType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Concatenate", typeof(ConcatenateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("ChangeCase", typeof(ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Trim", typeof(TrimType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("StringPosition", typeof(StringPositionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("StringLength", typeof(StringLengthType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Categorize", typeof(CategorizeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Interpolate", typeof(InterpolateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Recode", typeof(RecodeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("InterpolationPoint", typeof(InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("MapItem", typeof(MapItemType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("expression")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Collection<ExpressionType> Expression {
            get {
                return this._expression;
            }
            private set {
                this._expression = value;
            }
        }

        #region Constructors
        public BinaryOperatorType() {
            this._expression = new Collection<ExpressionType>();
        }
        #endregion
    }
}
