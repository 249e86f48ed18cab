namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    using System;
    using System.Collections.ObjectModel;

    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc;

    [GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThrough()]
    [XmlTypeAttribute("CategorizeType", Namespace = "http://www.opengis.net/se")]
    [XmlRootAttribute("Categorize", Namespace = "http://www.opengis.net/se")]
    [DescriptionAttribute("The transformation of continuous values to distinct values.")]
    [Serializable()]
    public class CategorizeType: FunctionType
    {
        #region  <<< Attributes and elements >>>
        [XmlIgnoreAttribute()]
        private Collection<ExpressionType> _lookupValue;

        [XmlIgnoreAttribute()]
        private Collection<ExpressionType> _value;

        [XmlIgnoreAttribute()]
        private Collection<ParameterValueType> _threshold;

        [XmlIgnoreAttribute()]
        private Collection<ParameterValueType> _value1;

        [XmlArrayAttribute("LookupValue")]
        [XmlArrayItemAttribute("Add", typeof(Add), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Sub", typeof(Sub), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Mul", typeof(Mul), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Div", typeof(Div), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("PropertyName", typeof(PropertyNameType), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Function", typeof(Ogc.FunctionType), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Literal", typeof(LiteralType), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Function", typeof(FunctionType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("FormatNumber", typeof(FormatNumberType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("FormatDate", typeof(FormatDateType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("Substring", typeof(SubstringType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("Concatenate", typeof(ConcatenateType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("ChangeCase", typeof(ChangeCaseType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("Trim", typeof(TrimType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("StringPosition", typeof(StringPositionType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("StringLength", typeof(StringLengthType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("Categorize", typeof(CategorizeType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("Interpolate", typeof(InterpolateType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("Recode", typeof(RecodeType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("InterpolationPoint", typeof(InterpolationPointType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("MapItem", typeof(MapItemType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("expression", Namespace = "http://www.opengis.net/ogc")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Collection<ExpressionType> LookupValue
        {
            get
            {
                return this._lookupValue;
            }
            private set
            {
                this._lookupValue = value;
            }
        }

        [XmlArrayAttribute("Value")]
        [XmlArrayItemAttribute("Add", typeof(Add), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Sub", typeof(Sub), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Mul", typeof(Mul), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Div", typeof(Div), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("PropertyName", typeof(PropertyNameType), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Function", typeof(Ogc.FunctionType), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Literal", typeof(LiteralType), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Function", typeof(FunctionType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("FormatNumber", typeof(FormatNumberType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("FormatDate", typeof(FormatDateType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("Substring", typeof(SubstringType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("Concatenate", typeof(ConcatenateType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("ChangeCase", typeof(ChangeCaseType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("Trim", typeof(TrimType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("StringPosition", typeof(StringPositionType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("StringLength", typeof(StringLengthType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("Categorize", typeof(CategorizeType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("Interpolate", typeof(InterpolateType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("Recode", typeof(RecodeType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("InterpolationPoint", typeof(InterpolationPointType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("MapItem", typeof(MapItemType), Namespace = "http://www.opengis.net/se")]
        [XmlArrayItemAttribute("expression", Namespace = "http://www.opengis.net/ogc")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Collection<ExpressionType> Value
        {
            get
            {
                return this._value;
            }
            private set
            {
                this._value = value;
            }
        }

        [XmlElementAttribute("Threshold")]
        public Collection<ParameterValueType> Threshold
        {
            get
            {
                return this._threshold;
            }
            private set
            {
                this._threshold = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool ThresholdSpecified
        {
            get
            {
                return (this.Threshold.Count != 0);
            }
        }

        [XmlIgnoreAttribute()]
        public Collection<ParameterValueType> Value1
        {
            get
            {
                return this._value1;
            }
            private set
            {
                this._value1 = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool Value1Specified
        {
            get
            {
                return Value1.Count != 0;
            }
        }

        [XmlAttributeAttribute("threshholdsBelongTo")]
        public ThreshholdsBelongToType ThreshholdsBelongTo
        { get; set; }

        [XmlIgnoreAttribute()]
        public bool ThreshholdsBelongToSpecified
        { get; set; }

        public CategorizeType()
        {
            this._lookupValue = new Collection<ExpressionType>();
            this._value = new Collection<ExpressionType>();
            this._threshold = new Collection<ParameterValueType>();
            this._value1 = new Collection<ParameterValueType>();
        }
        #endregion
    }
}
