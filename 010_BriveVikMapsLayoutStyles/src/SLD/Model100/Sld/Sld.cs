namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Sld
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ComponentModel.DataAnnotations;
    using System.Collections.ObjectModel;
    using BriveVik.Maps.Layout.Styles.SLD.Common;
    using BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc;
    
    
    /// <summary>
    ///A UserLayer allows a user-defined layer to be built from WFS and WCS data.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("UserLayer", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("UserLayer", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A UserLayer allows a user-defined layer to be built from WFS and WCS data.")]
    public class UserLayer
    {
        [XmlIgnore]
        Collection<FeatureTypeConstraint> _layerFeatureConstraints;

        [XmlIgnore]
        Collection<UserStyle> _userStyle;

        [System.Xml.Serialization.XmlElementAttribute("Name")]
        public string Name
        {
            get;
            set;
        }
        
        /// <summary>
        ///A RemoteOWS gives a reference to a remote WFS/WCS/other-OWS server.
        ///</summary>
        [System.Xml.Serialization.XmlElementAttribute("RemoteOWS")]
        public RemoteOWS RemoteOWS
        {
            get;
            set;
        }
        
        /// <summary>
        ///Filter (Feature Selection) constraints on features in the layer.
        ///</summary>
        [XmlArray("LayerFeatureConstraints")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FeatureTypeConstraint", Namespace="http://www.opengis.net/sld")]
        [Required]
        public Collection<FeatureTypeConstraint> LayerFeatureConstraints
        {
            get
            {
                return _layerFeatureConstraints;
            }
            private set
            {
                _layerFeatureConstraints = value;
            }
        } 

        /// <summary>
        ///Initializes a new instance of the <see cref="UserLayer"/> class.
        ///</summary>
        public UserLayer()
        {
            _layerFeatureConstraints = new Collection<FeatureTypeConstraint>();
            _userStyle = new Collection<UserStyle>();
        }

        [System.Xml.Serialization.XmlElementAttribute("UserStyle")]
        [Required]
        public Collection<UserStyle> UserStyle
        {
            get
            {
                return _userStyle;
            }
            private set
            {
                _userStyle = value;
            }
        }
    }
    
    /// <summary>
    ///A RemoteOWS gives a reference to a remote WFS/WCS/other-OWS server.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("RemoteOWS", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("RemoteOWS", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A RemoteOWS gives a reference to a remote WFS/WCS/other-OWS server.")]
    public class RemoteOWS
    {
        /// <summary>
        ///Identifies the remote service (WFS, WCS, etc.).
        ///</summary>
        [System.Xml.Serialization.XmlElementAttribute("Service")]
        [Required]
        public Service Service
        {
            get;
            set;
        }
        
        /// <summary>
        ///URL for the online server, from which layer data are available.
        ///</summary>
        [System.Xml.Serialization.XmlElementAttribute("OnlineResource")]
        [Required]
        public OnlineResource OnlineResource
        {
            get;
            set;
        }
    }
    
    /// <summary>
    ///A LineSymbolizer is used to render a "stroke" along a linear geometry.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("LineSymbolizer", Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("LineSymbolizer", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A LineSymbolizer is used to render a \"stroke\" along a linear geometry.")]
    public class LineSymbolizer : SymbolizerType, ILineSymbolizer
    {
        [System.Xml.Serialization.XmlElementAttribute("Geometry")]
        public Geometry Geometry
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute("Stroke")]
        public Stroke Stroke
        {
            get;
            set;
        }

        IStroke ILineSymbolizer.Stroke => Stroke;
    }
    
    /// <summary>
    ///A Geometry gives reference to a (the) geometry property of a feature to be used for rendering.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Geometry", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("Geometry", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A Geometry gives reference to a (the) geometry property of a feature to be used for rendering.")]
    public class Geometry
    {
        /// <summary>
        ///A reference to a geometry-valued feature attribute. Defaults to the feature default geometry.
        ///</summary>
        [System.Xml.Serialization.XmlElementAttribute("PropertyName", Namespace="http://www.opengis.net/ogc")]
        [Required]
        public PropertyNameType PropertyName
        {
            get;
            set;
        }
    }
    
    /// <summary>
    ///A "PolygonSymbolizer" specifies the rendering of a polygon or area geometry, including its interior fill and border stroke.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("PolygonSymbolizer", Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("PolygonSymbolizer", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A \"PolygonSymbolizer\" specifies the rendering of a polygon or area geometry, including it" +
        "s interior fill and border stroke.")]
    public class PolygonSymbolizer : SymbolizerType, IPolygonSymbolizer
    {
        [System.Xml.Serialization.XmlElementAttribute("Geometry")]
        public Geometry Geometry
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute("Fill")]
        public Fill Fill
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute("Stroke")]
        public Stroke Stroke
        {
            get;
            set;
        }

        IStroke IPolygonSymbolizer.Stroke => Stroke;

        IFill IPolygonSymbolizer.Fill => Fill;
    }
    
    /// <summary>
    ///A "PointSymbolizer" specifies the rendering of a "graphic symbol" at a point.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("PointSymbolizer", Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("PointSymbolizer", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A \"PointSymbolizer\" specifies the rendering of a \"graphic symbol\" at a point.")]
    public class PointSymbolizer : SymbolizerType, IPointSymbolizer
    {
        [System.Xml.Serialization.XmlElementAttribute("Geometry")]
        public Geometry Geometry
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute("Graphic")]
        public Graphic Graphic
        {
            get;
            set;
        }

        IGraphicSymbol IPointSymbolizer.Graphics => Graphic;
    }
    
    /// <summary>
    ///A "Size" value uses a WFS-Filter container to give a symbol size value, in SLD. Interpretations of the size differ based on type of graphic used.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Size", Namespace="http://www.opengis.net/sld")]
    public class Size : ParameterValueType
    {
    }
    
    /// <summary>
    ///The "ParameterValueType" uses WFS-Filter expressions to give values for SLD graphic parameters. A "mixed" element-content model is used with textual substitution for values.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Opacity", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("The \"ParameterValueType\" uses WFS-Filter expressions to give values for SLD graphic par" +
        "ameters. A \"mixed\" element-content model is used with textual substitution for v" +
        "alues.")]
    public class Opacity : ParameterValueType
    {
    }
    
    /// <summary>
    ///A "Rotation" value uses a WFS-Filter container to give a symbol rotation value, in SLD. Interpretations of the rotation differ based on type of graphic used.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Rotation", Namespace="http://www.opengis.net/sld")]
    public class Rotation : ParameterValueType
    {
    }
    
    /// <summary>
    ///A "TextSymbolizer" is used to render text labels according to various graphical parameters.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("TextSymbolizer", Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("TextSymbolizer", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A \"TextSymbolizer\" is used to render text labels according to various graphical paramet" +
        "ers.")]
    public class TextSymbolizer : SymbolizerType, ITextSymbolizer
    {
        [XmlIgnore]
        Collection<CssParameter> _font;

        [System.Xml.Serialization.XmlElementAttribute("Geometry")]
        public Geometry Geometry
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute("Label")]
        public ParameterValueType Label { get; set; } = new ParameterValueType();

        [XmlArray("Font")]
        [System.Xml.Serialization.XmlArrayItemAttribute("CssParameter", Namespace="http://www.opengis.net/sld")]
        public Collection<CssParameter> Font
        {
            get
            {
                return _font;
            }
            private set
            {
                _font = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FontSpecified
        {
            get
            {
                return this.Font.Count != 0;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("LabelPlacement")]
        public LabelPlacement LabelPlacement
        {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Halo")]
        public Halo Halo
        {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Fill")]
        public Fill Fill
        {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Graphic")]
        public Graphic Graphic
        {
            get;
            set;
        }
        
        /// <summary>
        ///Initializes a new instance of the <see cref="TextSymbolizer"/> class.
        ///</summary>
        public TextSymbolizer()
        {
            _font = new Collection<CssParameter>();
        }

        IEnumerable<ICssParameter> ITextSymbolizer.FontCssParameters => Font;

        IFill ITextSymbolizer.Fill => Fill;

        IGraphicSymbol ITextSymbolizer.Symbol => Graphic;

        ILinePlacement ITextSymbolizer.LinePlacementOptions => LabelPlacement?.LinePlacement;

        IPointPlacement ITextSymbolizer.PointPlacementOptions => LabelPlacement?.PointPlacement;

        IUnionValueOrExpression ITextSymbolizer.Label => Label;

        IHalo ITextSymbolizer.Halo => Halo;
    }
    
    /// <summary>
    ///A "Font" element specifies the text font to use. The allowed CssParameters are: "font-family", "font-style", "font-weight", and "font-size".
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Font", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("Font", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A \"Font\" element specifies the text font to use. The allowed CssParameters are: \"font-" +
        "family\", \"font-style\", \"font-weight\", and \"font-size\".")]
    public class Font
    {
        [XmlIgnore]
        Collection<CssParameter> _cssParameter;

        [XmlElement("CssParameter")]
        public Collection<CssParameter> CssParameter
        {
            get
            {
                return _cssParameter;
            }
            private set
            {
                _cssParameter = value;
            }
        }
        
        [XmlIgnore()]
        public bool CssParameterSpecified
        {
            get
            {
                return this.CssParameter.Count != 0;
            }
        }

        /// <summary>
        ///Initializes a new instance of the <see cref="Font"/> class.
        ///</summary>
        public Font()
        {
            _cssParameter = new Collection<CssParameter>();
        }
    }
    
    /// <summary>
    ///The "LabelPlacement" specifies where and how a text label should be rendered relative to a geometry. The present mechanism is poorly aligned with CSS/SVG.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("LabelPlacement", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("LabelPlacement", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("The \"LabelPlacement\" specifies where and how a text label should be rendered relativ" +
        "e to a geometry. The present mechanism is poorly aligned with CSS/SVG.")]
    public class LabelPlacement
    {
        [System.Xml.Serialization.XmlElementAttribute("PointPlacement")]
        public PointPlacement PointPlacement
        {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("LinePlacement")]
        public LinePlacement LinePlacement
        {
            get;
            set;
        }
        
    }
    
    /// <summary>
    ///A "PointPlacement" specifies how a text label should be rendered relative to a geometric point.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("PointPlacement", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("PointPlacement", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A \"PointPlacement\" specifies how a text label should be rendered relative to a geom" +
        "etric point.")]
    public class PointPlacement : IPointPlacement
    {
        [System.Xml.Serialization.XmlElementAttribute("AnchorPoint")]
        public AnchorPoint AnchorPoint
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute("Displacement")]
        public Displacement Displacement
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute("Rotation")]
        public ParameterValueType Rotation { get; set; } = new ParameterValueType();

        IUnionValueOrExpression IPointPlacement.DisplacementX => Displacement ?.DisplacementX;

        IUnionValueOrExpression IPointPlacement.DisplacementY => Displacement?.DisplacementY;

        IUnionValueOrExpression IPointPlacement.AnchorPointX => AnchorPoint?.AnchorPointX;

        IUnionValueOrExpression IPointPlacement.AnchorPointY => AnchorPoint?.AnchorPointY;

        IUnionValueOrExpression IPointPlacement.Rotation => Rotation;
    }
    
    /// <summary>
    ///An "AnchorPoint" identifies the location inside of a text label to use an an 'anchor' for positioning it relative to a point geometry.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("AnchorPoint", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("AnchorPoint", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("An \"AnchorPoint\" identifies the location inside of a text label to use an an \'ancho" +
        "r\' for positioning it relative to a point geometry.")]
    public class AnchorPoint
    {
        
        /// <summary>
        ///Normalized X value for anchor along labels orientation dimension, left-to-right(0.0==left-end, 0.5==centered, 1.0==right-end).
        ///</summary>
        [System.Xml.Serialization.XmlElementAttribute("AnchorPointX")]
        [Required]
        public ParameterValueType AnchorPointX
        {
            get;
            set;
        }
        
        /// <summary>
        ///Normalized Y value for anchor across orientation dimension, left-to-right (0.0==bottom, 0.5==centered, 1.0== top).
        ///</summary>
        [System.Xml.Serialization.XmlElementAttribute("AnchorPointY")]
        [Required]
        public ParameterValueType AnchorPointY
        {
            get;
            set;
        }
    }
    
    /// <summary>
    ///A "Displacement" gives X and Y offset displacements to use for rendering a text label near a point.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Displacement", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("Displacement", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A \"Displacement\" gives X and Y offset displacements to use for rendering a text label" +
        " near a point.")]
    public class Displacement
    {
        /// <summary>
        ///Number of pixels to displace a label to the right, perpendicular to lines' orientation (may be negative) - positive is clockwise, negative is counter clockwise.
        ///</summary>
        [System.Xml.Serialization.XmlElementAttribute("DisplacementX")]
        [Required]
        public ParameterValueType DisplacementX { get; set; } = new ParameterValueType();

        /// <summary>
        ///Number of pixels to displace a label up, oriented with lines(may be negative) - positive is up,  perpendicular to the ppositive X direction.
        ///</summary>
        [System.Xml.Serialization.XmlElementAttribute("DisplacementY")]
        [Required]
        public ParameterValueType DisplacementY { get; set; } = new ParameterValueType();
    }
    
    /// <summary>
    ///A "LinePlacement" specifies how a text label should be rendered relative to a linear geometry.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("LinePlacement", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("LinePlacement", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A \"LinePlacement\" specifies how a text label should be rendered relative to a linea" +
        "r geometry.")]
    public class LinePlacement : ILinePlacement
    {
        /// <summary>
        ///A "PerpendicularOffset" gives the perpendicular distance away from a line to draw a label. This is a conventional (jargon) meaning of "offset" in cartography, distinct from the term offset used in computer science.
        ///</summary>
        [System.Xml.Serialization.XmlElementAttribute("PerpendicularOffset")]
        public ParameterValueType PerpendicularOffset { get; set; } = new ParameterValueType();

        bool ILinePlacement.IsRepeated => false;

        IUnionValueOrExpression ILinePlacement.Gap => new ParameterValueType();

        IUnionValueOrExpression ILinePlacement.InitialGap => new ParameterValueType();

        IUnionValueOrExpression ILinePlacement.PerpendicularOffset => PerpendicularOffset;
    }
    
    /// <summary>
    ///A "Halo" fills an extended area outside the glyphs of a rendered text label to make the label easier to read over a background.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Halo", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("Halo", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A \"Halo\" fills an extended area outside the glyphs of a rendered text label to make " +
        "the label easier to read over a background.")]
    public class Halo : IHalo
    {
        [System.Xml.Serialization.XmlElementAttribute("Radius")]
        public ParameterValueType Radius
        {
            get;
            set;
        } = new ParameterValueType();

        [System.Xml.Serialization.XmlElementAttribute("Fill")]
        public Fill Fill
        {
            get;
            set;
        }

        IUnionValueOrExpression IHalo.Radius => Radius;

        IFill IHalo.Fill => Fill;
    }
    
    /// <summary>
    ///A "Label" specifies the textual content to be rendered.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Label", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A \"Label\" specifies the textual content to be rendered.")]
    public class Label : ParameterValueType
    {
        
    }
    

    /// <summary>
    ///An "AnchorPointX" gives the normalized X value, horizontally positioning the anchor point in the center (0.0), at the right (1.0) or left (-1.0) end of the labes footprint.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("AnchorPointX", Namespace="http://www.opengis.net/sld")]
    public class AnchorPointX : ParameterValueType
    {
        
    }

    /// <summary>
    ///An "AnchorPointY" gives the normalized Y value used to position the anchor point at the center (0.0), top (1.0) or bottom (-1.0) of the labels footprint.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("AnchorPointY", Namespace="http://www.opengis.net/sld")]
    public class AnchorPointY : ParameterValueType
    {
        
    }
    
    /// <summary>
    ///DisplacementX value uses a WFS-Filter container to give the number of pixels to displace a label to the right (may be negative) perpendicular to linework directions.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DisplacementX", Namespace="http://www.opengis.net/sld")]
    public class DisplacementX : ParameterValueType
    {
        
    }
    
    /// <summary>
    ///DisplacementY value uses a WFS-Filter container to give the number of pixels to displace a label up (may be negative) parallel to linework directions.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DisplacementY", Namespace="http://www.opengis.net/sld")]
    public class DisplacementY : ParameterValueType
    {
        
    }
    
    /// <summary>
    ///A "PerpendicularOffset" gives the perpendicular distance away from a line to draw a label.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("PerpendicularOffset", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A \"PerpendicularOffset\" gives the perpendicular distance away from a line to draw a" +
        " label.")]
    public class PerpendicularOffset : ParameterValueType
    {
        
    }
    
    /// <summary>
    ///A "Radius" element uses a WFS-Filter container to give the distance around a text label glyph in which to draw an extended 'halo' in SLD.
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Radius", Namespace="http://www.opengis.net/sld")]
    public class Radius : ParameterValueType
    {
        
    }
}
