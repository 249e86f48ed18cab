namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    /// <summary>
    /// The <see cref="ParameterValueType"/> type is used to express parameters with values that may commonly
    /// encode using XML sub-elements. Examples include text labels, which may be encoded with "CDATA" contents
    /// like, "<Label><![CDATA[Main Street]]></Label>".
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Xml.Serialization.XmlTypeAttribute("ParameterValueType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Label))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Position))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Value))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LookupValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Radius))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Threshold))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DateValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AnchorPointX))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AnchorPointY))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DisplacementX))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DisplacementY))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Gap))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InitialGap))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Length))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LookupString))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NumericValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Opacity))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PerpendicularOffset))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Rotation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Size))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StringValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SvgParameterType))]
    public class ParameterValueType : Common.IUnionValueOrExpression {
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<Ogc.ExpressionType> _expression;

        /// <summary>
        /// Any of a multitude of standard OGC Filter Expressions, which is to be evaluated at run-time
        /// against a working-feature schema. If an element of this kind is given then the pre-existing
        /// text contents of the <see cref="ParameterValueType"/> element are to be ignored.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Add", typeof(Ogc.Add), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Div", typeof(Ogc.Div), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Literal", typeof(Ogc.LiteralType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Mul", typeof(Ogc.Mul), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("PropertyName", typeof(Ogc.PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Function", typeof(Ogc.FunctionType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Sub", typeof(Ogc.Sub), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlElementAttribute("Categorize", typeof(CategorizeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("ChangeCase", typeof(ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Concatenate", typeof(ConcatenateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Function", typeof(FunctionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("FormatNumber", typeof(FormatNumberType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("FormatDate", typeof(FormatDateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("InterpolationPoint", typeof(InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Interpolate", typeof(InterpolateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("MapItem", typeof(MapItemType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Recode", typeof(RecodeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Trim", typeof(TrimType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("StringLength", typeof(StringLengthType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("StringPosition", typeof(StringPositionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Substring", typeof(SubstringType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("expression", Namespace="http://www.opengis.net/ogc")]
        public System.Collections.ObjectModel.Collection<Ogc.ExpressionType> Expression {
            get {
                return _expression;
            }
            private set {
                _expression = value;
            }
        }

        /// <summary>
        /// Used to confirm existance of a value.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpressionSpecified {
            get {
                return 0 != Expression.Count;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ParameterValueType() {
            _expression = new System.Collections.ObjectModel.Collection<Ogc.ExpressionType>();
        }

        /// <summary>
        /// A text string that parameterizes or extends the semantics of an SE element for rendering.
        /// Note that the contents need to be contained in a CDATA segment in the XML schema instance,
        /// e.g. "<Label><![CDATA[string value *here*]]></Label>".
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text { get; set; }

        /// <summary>
        /// Implementation of explicit interface member required to compile successfully.
        /// </summary>
        void Common.IUnionValueOrExpression.SetExpression(System.Collections.ObjectModel.Collection<Ogc.ExpressionType> value) {
            Expression = value;
        }
    }
}
