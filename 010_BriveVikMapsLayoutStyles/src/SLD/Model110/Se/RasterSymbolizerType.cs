namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    using System;
    using System.Collections.ObjectModel;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using BriveVik.Maps.Layout.Styles.SLD.Common;
    using BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc;
    using OFunc = BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.FunctionType;

    [GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThrough()]
    [XmlTypeAttribute("RasterSymbolizerType", Namespace = "http://www.opengis.net/se")]
    [XmlRootAttribute("RasterSymbolizer", Namespace = "http://www.opengis.net/se")]
    [DescriptionAttribute("A \"RasterSymbolizer\" is used to specify the rendering of raster/matrix-coverage data (e.g., satellite images, DEMs).")]
    [Serializable()]
    public class RasterSymbolizerType: SymbolizerType
    {
        #region  <<< Attributes and elements >>>
        [XmlIgnoreAttribute()]
        private Collection<ExpressionType> _opacity;

        [XmlElementAttribute("Geometry")]
        public GeometryType Geometry
        { get; set; }

        [XmlArrayAttribute("Opacity")]
        [XmlArrayItemAttribute("Add", typeof(Add), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Sub", typeof(Sub), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Mul", typeof(Mul), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Div", typeof(Div), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("PropertyName", typeof(PropertyNameType), Namespace = "http://www.opengis.net/ogc")]
        [XmlArrayItemAttribute("Function", typeof(OFunc), Namespace = "http://www.opengis.net/ogc")]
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
        public Collection<ExpressionType> Opacity
        {
            get
            {
                return this._opacity;
            }
            private set
            {
                this._opacity = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool OpacitySpecified
        {
            get
            {
                return (this.Opacity.Count != 0);
            }
        }

        public RasterSymbolizerType()
        {
            this._opacity = new Collection<ExpressionType>();
        }

        [XmlElementAttribute("ChannelSelection")]
        public ChannelSelectionType ChannelSelection
        { get; set; }

        [XmlElementAttribute("OverlapBehavior")]
        public OverlapBehavior OverlapBehavior
        { get; set; }

        [XmlIgnoreAttribute()]
        public bool OverlapBehaviorSpecified
        { get; set; }

        [XmlElementAttribute("ColorMap")]
        public ColorMapType ColorMap
        { get; set; }

        [XmlElementAttribute("ContrastEnhancement")]
        public ContrastEnhancementType ContrastEnhancement
        { get; set; }

        [XmlElementAttribute("ShadedRelief")]
        public ShadedReliefType ShadedRelief
        { get; set; }

        [XmlElementAttribute("ImageOutline")]
        public ImageOutlineType ImageOutline
        { get; set; }
        #endregion
    }
}
