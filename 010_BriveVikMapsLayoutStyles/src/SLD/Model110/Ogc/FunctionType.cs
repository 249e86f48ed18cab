namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc {
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;
    using BriveVik.Maps.Layout.Styles.SLD.Model110.Se;
    
    
    /// <summary>
    /// An expression consisting of a named function that has accepted expression
    /// arguments.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Function", Namespace="http://www.opengis.net/ogc")]
    [System.Xml.Serialization.XmlTypeAttribute("FunctionType", Namespace="http://www.opengis.net/ogc")]
    public partial class FunctionType: ExpressionType {
        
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
        public Collection<ExpressionType> Expression {
            get {
                return this._expression;
            }
            private set {
                this._expression = value;
            }
        }
        
        /// <summary>
        /// The name attribute identifies the Function in the SLD.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string Name { get; set; }

        #region Constructors
        public FunctionType() {
            this._expression = new Collection<ExpressionType>();
        }
        #endregion

        /// <summary>
        /// Wenn true, wird das Element als vorhanden erkannt.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool ExpressionSpecified {
            get { return Expression.Count != 0; }
        }
    }
}
