using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Diagnostics;

#pragma warning disable 1591

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("InlineContentType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("InlineContent", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("\"InlineContent\" is XML- or base64-encoded encoded content in some externally-defi" +
        "ned format that is included in an SE in-line.")]
    public class InlineContentType {
        
        private System.Xml.XmlElement anyField;
        
        private InlineContentTypeEncoding encodingField;
        
        private string[] textField;
        
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement Any {
            get {
                return this.anyField;
            }
            set {
                this.anyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("encoding")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public InlineContentTypeEncoding Encoding {
            get {
                return this.encodingField;
            }
            set {
                this.encodingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("SymbolizerType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("Symbolizer", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LineSymbolizerType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PointSymbolizerType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PolygonSymbolizerType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RasterSymbolizerType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TextSymbolizerType))]
    [System.ComponentModel.DescriptionAttribute("A \"SymbolizerType\" is an abstract type for encoding the graphical properties us" +
        "ed to portray geographic information. Concrete Symbolizer types are derived fro" +
        "m this base type.")]
    public abstract class SymbolizerType : BriveVik.Maps.Layout.Styles.SLD.Common.ISymbolizer {
        
        private string nameField;
        
        private DescriptionType descriptionField;
        
        private BaseSymbolizerType baseSymbolizerField;
        
        private VersionType versionField;
        
        private bool versionFieldSpecified;
        
        private string uomField;
        
        private Collection<VendorOption> vendorOptionField = new Collection<VendorOption>();
        
        [System.Xml.Serialization.XmlElementAttribute("Name")]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Description")]
        public DescriptionType Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("BaseSymbolizer")]
        public BaseSymbolizerType BaseSymbolizer {
            get {
                return this.baseSymbolizerField;
            }
            set {
                this.baseSymbolizerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("version")]
        public VersionType Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VersionSpecified {
            get {
                return this.versionFieldSpecified;
            }
            set {
                this.versionFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("uom")]
        public string Uom {
            get {
                return this.uomField;
            }
            set {
                this.uomField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("VendorOption")]
        public Collection<VendorOption> VendorOptions {
            get {
                return this.vendorOptionField;
            }
            set {
                this.vendorOptionField = value;
            }
        }

        IEnumerable<SLD.Common.IVendorOption> SLD.Common.ISymbolizer.VendorOptions => this.VendorOptions;

        string SLD.Common.ISymbolizer.Title => this.Description?.Title;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("BaseSymbolizerType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("BaseSymbolizer", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("A \"BaseSymbolizer\" defines the default properties of a Symbolizer to be those o" +
        "f an external Symbolizer, which will frequently be inside of an OGC Symbolizer " +
        "repository. The Symbolizer properties given in-line override the base-Symbolize" +
        "r properties.")]
    public class BaseSymbolizerType {
        
        private OnlineResourceType onlineResourceField;
        
        [System.Xml.Serialization.XmlElementAttribute("OnlineResource")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public OnlineResourceType OnlineResource {
            get {
                return this.onlineResourceField;
            }
            set {
                this.onlineResourceField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("LineSymbolizerType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("LineSymbolizer", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("A LineSymbolizer is used to render a \"stroke\" along a linear geometry.")]
    public class LineSymbolizerType : SymbolizerType, SLD.Common.ILineSymbolizer {

        [System.Xml.Serialization.XmlIgnore]
        private Collection<Ogc.ExpressionType> _perpendicularOffset;

        [System.Xml.Serialization.XmlElementAttribute("Geometry")]
        public GeometryType Geometry {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Stroke")]
        public StrokeType Stroke {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlArray("PerpendicularOffset")]
        [System.Xml.Serialization.XmlArrayItem("Add", typeof(Model110.Ogc.Add), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItem("Sub", typeof(Model110.Ogc.Sub), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItem("Mul", typeof(Model110.Ogc.Mul), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItem("Div", typeof(Model110.Ogc.Div), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItem("PropertyName", typeof(Model110.Ogc.PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItem("Function", typeof(Model110.Ogc.FunctionType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItem("Literal", typeof(Model110.Ogc.LiteralType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItem("Function", typeof(FunctionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("FormatNumber", typeof(FormatNumberType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("FormatDate", typeof(FormatDateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("Substring", typeof(SubstringType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("Concatenate", typeof(ConcatenateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("ChangeCase", typeof(ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("Trim", typeof(TrimType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("StringPosition", typeof(StringPositionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("StringLength", typeof(StringLengthType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("Categorize", typeof(CategorizeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("Interpolate", typeof(InterpolateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("Recode", typeof(RecodeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("InterpolationPoint", typeof(InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("MapItem", typeof(MapItemType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("expression", Namespace="http://www.opengis.net/ogc")]
        public Collection<Model110.Ogc.ExpressionType> PerpendicularOffset {
            get {
                return _perpendicularOffset;
            }
            private set {
                _perpendicularOffset = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool PerpendicularOffsetSpecified => this.PerpendicularOffset.Count != 0;

        public LineSymbolizerType()
        {
            _perpendicularOffset = new Collection<Ogc.ExpressionType>();
        }

        SLD.Common.IStroke SLD.Common.ILineSymbolizer.Stroke => this.Stroke;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("GeometryType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("Geometry", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("A Geometry gives reference to a (the) geometry property of a feature to be used fo" +
        "r rendering.")]
    public class GeometryType {
        
        private Model110.Ogc.PropertyNameType propertyNameField;
        
        [System.Xml.Serialization.XmlElementAttribute("PropertyName", Namespace="http://www.opengis.net/ogc")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Model110.Ogc.PropertyNameType PropertyName {
            get {
                return this.propertyNameField;
            }
            set {
                this.propertyNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("StrokeType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("Stroke", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute(@"A ""Stroke"" specifies the appearance of a linear geometry. It is defined in parallel with SVG strokes. The following SvgParameters may be used: ""stroke"" (color), ""stroke-opacity"", ""stroke-width"", ""stroke-linejoin"", ""stroke-linecap"", ""stroke-dasharray"", and ""stroke-dashoffset"". Others are not officially supported.")]
    public class StrokeType : SLD.Common.IStroke {
        
        private GraphicFillType graphicFillField;
        
        private GraphicStrokeType graphicStrokeField;
        
        [System.Xml.Serialization.XmlIgnore]
        private Collection<SvgParameterType> _svgParameter;
        
        [System.Xml.Serialization.XmlElementAttribute("GraphicFill")]
        public GraphicFillType GraphicFill {
            get {
                return this.graphicFillField;
            }
            set {
                this.graphicFillField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("GraphicStroke")]
        public GraphicStrokeType GraphicStroke {
            get {
                return this.graphicStrokeField;
            }
            set {
                this.graphicStrokeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SvgParameter")]
        public Collection<SvgParameterType> SvgParameter {
            get {
                return _svgParameter;
            }
            private set {
                _svgParameter = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool SvgParameterSpecified => this.SvgParameter.Count != 0;

        public StrokeType()
        {
            _svgParameter = new Collection<SvgParameterType>();
        }

        IEnumerable<SLD.Common.ICssParameter> SLD.Common.IStroke.CssParameters => this.SvgParameter;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("GraphicFillType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("GraphicFill", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("A \"GraphicFill\" defines repeated-graphic filling (stippling) pattern for an area " +
        "geometry.")]
    public class GraphicFillType {
        
        private GraphicType graphicField;
        
        [System.Xml.Serialization.XmlElementAttribute("Graphic")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public GraphicType Graphic {
            get {
                return this.graphicField;
            }
            set {
                this.graphicField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("GraphicType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("Graphic", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("A \"Graphic\" specifies or refers to a \"graphic Symbolizer\" with inherent shape, si" +
        "ze, and coloring.")]
    public class GraphicType : SLD.Common.IGraphicSymbol {
        
        [System.Xml.Serialization.XmlIgnore]
        private Collection<ExternalGraphicType> _externalGraphic;
        
        [System.Xml.Serialization.XmlIgnore]
        private Collection<MarkType> _mark;
        
        [System.Xml.Serialization.XmlElementAttribute("ExternalGraphic")]
        public Collection<ExternalGraphicType> ExternalGraphic {
            get {
                return _externalGraphic;
            }
            private set {
                _externalGraphic = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool ExternalGraphicSpecified => this.ExternalGraphic.Count != 0;

        public GraphicType()
        {
            _externalGraphic = new Collection<ExternalGraphicType>();
            _mark = new Collection<MarkType>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Mark")]
        public Collection<MarkType> Mark {
            get {
                return _mark;
            }
            private set {
                _mark = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore]
        public bool MarkSpecified
        {
            get
            {
                return this.Mark.Count != 0;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Opacity")]
        public ParameterValueType Opacity {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Size")]
        public ParameterValueType Size {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Rotation")]
        public ParameterValueType Rotation {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("AnchorPoint")]
        public AnchorPointType AnchorPoint {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Displacement")]
        public DisplacementType Displacement {
            get;
            set;
        }

        IEnumerable<SLD.Common.IMark> SLD.Common.IGraphicSymbol.Marks => this.Mark;

        SLD.Common.IUnionValueOrExpression SLD.Common.IGraphicSymbol.Size => this.Size;

        SLD.Common.IUnionValueOrExpression SLD.Common.IGraphicSymbol.Opacity => this.Opacity;

        IEnumerable<SLD.Common.IImageSource> SLD.Common.IGraphicSymbol.ExternalImageSources => this.ExternalGraphic;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("ExternalGraphicType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("ExternalGraphic", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("An \"ExternalGraphic\" gives a reference to a raster or vector graphical object, " +
        "either online or inline, in an externally-defined graphic format.")]
    public class ExternalGraphicType : SLD.Common.IImageSource {
        
        private InlineContentType inlineContentField;

        [System.Xml.Serialization.XmlIgnore]
        private Collection<ColorReplacementType> _colorReplacement;

        [System.Xml.Serialization.XmlElementAttribute("OnlineResource")]
        public OnlineResourceType OnlineResource {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("InlineContent")]
        public InlineContentType InlineContent {
            get {
                return this.inlineContentField;
            }
            set {
                this.inlineContentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Format")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string Format {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ColorReplacement")]
        public Collection<ColorReplacementType> ColorReplacement {
            get {
                return _colorReplacement;
            }
            private set {
                _colorReplacement = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool ColorReplacementSpecified => this.ColorReplacement.Count != 0;

        public ExternalGraphicType()
        {
            _colorReplacement = new Collection<ColorReplacementType>();
        }

        string SLD.Common.IImageSource.Url => this.OnlineResource?.Href;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("ColorReplacementType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("ColorReplacement", Namespace="http://www.opengis.net/se")]
    public class ColorReplacementType {
        
        private RecodeType recodeField;
        
        [System.Xml.Serialization.XmlElementAttribute("Recode")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public RecodeType Recode {
            get {
                return this.recodeField;
            }
            set {
                this.recodeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("RecodeType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("Recode", Namespace="http://www.opengis.net/se")]
    [System.ComponentModel.DescriptionAttribute("Transformation of discrete values to other values")]
    public class RecodeType : FunctionType {
        
        [System.Xml.Serialization.XmlIgnore]
        private Collection<Model110.Ogc.ExpressionType> _lookupValue;
        
        [System.Xml.Serialization.XmlIgnore]
        private Collection<MapItemType> _mapItem;
        
        [System.Xml.Serialization.XmlArray("LookupValue")]
        [System.Xml.Serialization.XmlArrayItem("Add", typeof(Model110.Ogc.Add), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItem("Sub", typeof(Model110.Ogc.Sub), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItem("Mul", typeof(Model110.Ogc.Mul), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItem("Div", typeof(Model110.Ogc.Div), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItem("PropertyName", typeof(Model110.Ogc.PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItem("Function", typeof(Model110.Ogc.FunctionType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItem("Literal", typeof(Model110.Ogc.LiteralType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItem("Function", typeof(FunctionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("FormatNumber", typeof(FormatNumberType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("FormatDate", typeof(FormatDateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("Substring", typeof(SubstringType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("Concatenate", typeof(ConcatenateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("ChangeCase", typeof(ChangeCaseType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("Trim", typeof(TrimType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("StringPosition", typeof(StringPositionType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("StringLength", typeof(StringLengthType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("Categorize", typeof(CategorizeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("Interpolate", typeof(InterpolateType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("Recode", typeof(RecodeType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("InterpolationPoint", typeof(InterpolationPointType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("MapItem", typeof(MapItemType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlArrayItem("expression", Namespace="http://www.opengis.net/ogc")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Collection<Model110.Ogc.ExpressionType> LookupValue {
            get {
                return _lookupValue;
            }
            private set {
                _lookupValue = value;
            }
        }

        public RecodeType()
        {
            _lookupValue = new Collection<Ogc.ExpressionType>();
            _mapItem = new Collection<MapItemType>();
        }

        [System.Xml.Serialization.XmlElementAttribute("MapItem")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Collection<MapItemType> MapItem {
            get {
                return _mapItem;
            }
            private set {
                _mapItem = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("FunctionType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("Function", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CategorizeType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ChangeCaseType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ConcatenateType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FormatDateType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FormatNumberType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InterpolateType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RecodeType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StringLengthType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StringPositionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SubstringType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TrimType))]
    public abstract class FunctionType : Model110.Ogc.ExpressionType {
        
        private string fallbackValueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute("fallbackValue")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string FallbackValue {
            get {
                return this.fallbackValueField;
            }
            set {
                this.fallbackValueField = value;
            }
        }
    }
}

#pragma warning restore 1591
