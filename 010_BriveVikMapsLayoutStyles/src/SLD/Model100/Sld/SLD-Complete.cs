namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Sld {
    using System.Xml.Serialization;
    using System.ComponentModel.DataAnnotations;
    using BriveVik.Maps.Layout.Styles.SLD.Common;
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc;
    
    
    /// <summary>
    /// A LayerFeatureConstraints defines a set of constraint of feature style.
    /// </summary>
    [System.ComponentModel.Description("LayerFeatureConstraints define what features &amp; feature types are referenced in a layer.")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("LayerFeatureConstraints", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("LayerFeatureConstraints", Namespace="http://www.opengis.net/sld")]
    public class LayerFeatureConstraints {
        
        [System.Xml.Serialization.XmlIgnore()]
        private Collection<FeatureTypeConstraint> _featureTypeConstraint;
                
        /// <summary>
        /// Initializes a new instance of the <see cref="LayerFeatureConstraints" /> class. 
        /// </summary>
        public LayerFeatureConstraints() {

            this._featureTypeConstraint = new Collection<FeatureTypeConstraint>();
        }

        /// <summary>
        /// FeatureTypeConstraint contains the constraints to be placed on a feature/coverage/matrix type.
        /// </summary>
        [Required()]
        [XmlElement("FeatureTypeConstraint")]
        public Collection<FeatureTypeConstraint> FeatureTypeConstraint {
            get {
                return this._featureTypeConstraint;
            }
            private set {
                this._featureTypeConstraint = value;
            }
        }
    }

    /// <summary>
    /// A FeatureTypeConstraint contains the constraints to be placed on a feature/coverage/matrix type. The constraints are allowed to include a specification of what Layer/FeatureTypeStyle to use. 
    /// </summary>
    [System.ComponentModel.Description("A FeatureTypeConstraint identifies a specific feature type and supplies fitlering.")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("FeatureTypeConstraint", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("FeatureTypeConstraint", Namespace="http://www.opengis.net/sld")]
    public class FeatureTypeConstraint {
        
        [System.Xml.Serialization.XmlIgnore()]
        private Collection<Extent> _extent;
                
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureTypeConstraint" /> class. 
        /// </summary>
        public FeatureTypeConstraint() {

            this._extent = new Collection<Extent>();
        }

        /// <summary>
        /// Local web-safe name of feature/coverage type. Ideally, type names within an SLD should be unique, but may not be. If absent, this FeatureTypeConstraint applies to all featue/coverage types within target namespace.
        /// </summary>
        [XmlElement("FeatureTypeName")]
        public string FeatureTypeName {
            get; set;
        }
        
        /// <summary>
        /// If present, filter specifies conditions to be satisfied by the current feature instance, before any styling is applied.
        /// </summary>
        [XmlElement("Filter", Namespace="http://www.opengis.net/ogc")]
        public FilterType Filter {
            get; set;
        }
        
        /// <summary>
        /// Extent gives feature instance dimension ranges. Used to construct a non-spatial filter for the feature instance(s). If present, spatial extent is given in BoundingBox.
        /// </summary>
        [XmlElement("Extent")]
        public Collection<Extent> Extent {
            get {
                return this._extent;
            }
            private set {
                this._extent = value;
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the Extent property is specified.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExtentSpecified {
            get {
                return this.Extent.Count!=0;
            }
        }
    }
    
    [System.ComponentModel.Description("An Extent gives feature/coverage/raster/matrix dimension extent.")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("Extent", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("Extent", Namespace="http://www.opengis.net/sld")]
    public class Extent {

        /// <summary>
        /// Gets or sets Name. 
        /// </summary>
        [Required()]
        [XmlElement("Name")]
        public string Name {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets Value. 
        /// </summary>
        [Required()]
        [XmlElement("Value")]
        public string Value {
            get; set;
        }
    }

    
    /// <summary>
    /// A NamedStyle is used to refer to a style that has a name in a WMS.
    /// </summary>
    [System.ComponentModel.Description("A NamedStyle is used to refer to a style that has a name in a WMS.")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("NamedStyle", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("NamedStyle", Namespace="http://www.opengis.net/sld")]
    public class NamedStyle {

        /// <summary>
        /// Gets or sets Name. 
        /// </summary>
        [Required()]
        [XmlElement("Name")]
        public string Name {
            get; set;
        }
    }


    /// <summary>
    /// A UserStyle allows user-defined styling and is semantically equivalent to a WMS named style.
    /// </summary>
    [System.ComponentModel.Description("A UserStyle allows user-defined styling and is semantically equivalent to a WMS named style.")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("UserStyle", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("UserStyle", Namespace="http://www.opengis.net/sld")]
    public class UserStyle: IUserStyle {
        
        [System.Xml.Serialization.XmlIgnore()]
        private Collection<FeatureTypeStyle> _featureTypeStyle;
                
        /// <summary>
        /// Initializes a new instance of the <see cref="UserStyle" /> class. 
        /// </summary>
        public UserStyle() {

            this._featureTypeStyle = new Collection<FeatureTypeStyle>();
        }

        /// <summary>
        /// Gets or sets Name. 
        /// </summary>
        [XmlElement("Name")]
        public string Name {
            get; set;
        }
        
        /// <summary>
        /// Titles are used for informational purposes but may not be used to identify the UserStyle.
        /// </summary>
        [XmlElement("Title")]
        public string Title {
            get; set;
        }
        
        /// <summary>
        /// Abstracts are used for informational purposes, but not intended for end-user viewing.
        /// </summary>
        [XmlElement("Abstract")]
        public string Abstract {
            get; set;
        }
        
        /// <summary>
        /// IsDefault is a flag to mark whether this UserStyle isdefault in its context. Valid values are "true" or "false".
        /// </summary>
        [XmlElement("IsDefault")]
        public bool IsDefault {
            get; set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the IsDefault property is specified.
        /// </summary>
        [XmlIgnore()]
        public bool IsDefaultSpecified { get; set; }
        
        /// <summary>
        /// FeatureTypeStyle defines styling to be applied to a specific feature/coverage type over the context given in parent FeatureTypeConstraint.
        /// </summary>
        [Required()]
        [XmlElement("FeatureTypeStyle")]
        public Collection<FeatureTypeStyle> FeatureTypeStyle {
            get {
                return this._featureTypeStyle;
            }
            private set {
                this._featureTypeStyle = value;
            }
        }

        #region IUserStyle Members

        IEnumerable<IFeatureTypeStyle> IUserStyle.FeatureTypeStyles {
            get {
                return FeatureTypeStyle;
            }
        }

        #endregion
    }

    /// <summary>
    /// A FeatureTypeStyle contains styling information specific to one feature type. This is the SLD level that separates the "layer" handling from the "feature" handling.
    /// </summary>
    [System.ComponentModel.Description("A FeatureTypeStyle contains styling information specific to one feature type. This is the SLD level that separates the 'layer' handling from the 'feature' handling.")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("FeatureTypeStyle", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("FeatureTypeStyle", Namespace="http://www.opengis.net/sld")]
    public class FeatureTypeStyle: IFeatureTypeStyle {
        
        [System.Xml.Serialization.XmlIgnore()]
        private Collection<string> _semanticTypeIdentifier;

        [System.Xml.Serialization.XmlIgnore()]
        private Collection<Rule> _rule;
                
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureTypeStyle" /> class. 
        /// </summary>
        public FeatureTypeStyle() {

            this._semanticTypeIdentifier = new Collection<string>();
            this._rule = new Collection<Rule>();
        }

        /// <summary>
        /// Gets or sets Name. 
        /// </summary>
        [XmlElement("Name")]
        public string Name {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets Title.
        /// </summary>
        [XmlElement("Title")]
        public string Title {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets Abstract. 
        /// </summary>
        [XmlElement("Abstract")]
        public string Abstract {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets FeatureTypeName.
        /// </summary>
        [XmlElement("FeatureTypeName")]
        public string FeatureTypeName {
            get; set;
        }
        
        /// <summary>
        /// Semantic type identifier defines WHICH feature types this FeatureTypeStyle applies to. The feature types have to be identified other than by name, because names are web-safe identifiers and thus cannot contain prefixes or colons.
        /// </summary>
        [XmlElement("SemanticTypeIdentifier")]
        public Collection<string> SemanticTypeIdentifier {
            get {
                return this._semanticTypeIdentifier;
            }
            private set {
                this._semanticTypeIdentifier = value;
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the SemanticTypeIdentifier property is specified.
        /// </summary>
        [XmlIgnore()]
        public bool SemanticTypeIdentifierSpecified {
            get {
                return SemanticTypeIdentifier.Count != 0;
            }
        }

        /// <summary>
        /// Rule constitutes the basic working unit of Symbology. The "Rule" contains a the rendering and styling information for a certain set of features.
        /// </summary>
        /// <value>The feature type rules.</value>
        [Required()]
        [XmlElement("Rule")]
        public Collection<Rule> Rule {
            get {
                return this._rule;
            }
            private set {
                this._rule = value;
            }
        }

        #region IFeatureTypeStyle Members

        IEnumerable<IRule> IFeatureTypeStyle.Rules {
            get {
                return this.Rule;
            }
        }

        #endregion
    }

    
    /// <summary>
    /// A Rule is used to attach property/scale conditions to and group the individual symbolizers used for rendering.
    /// </summary>
    [System.ComponentModel.Description("A Rule is used to attach property/scale conditions to and group the individual symbolizers used for rendering.")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("Rule", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("Rule", Namespace="http://www.opengis.net/sld")]
    public class Rule :IRule {
        
        [System.Xml.Serialization.XmlIgnore()]
        private Collection<SymbolizerType> _symbolizer;
                
        /// <summary>
        /// Initializes a new instance of the <see cref="Rule" /> class. 
        /// </summary>
        public Rule() {

            this._symbolizer = new Collection<SymbolizerType>();
        }

        /// <summary>
        /// Name is a unique label for this rule. Each Rule within a FeatureTypeStyle SHOULD have a unique name.
        /// </summary>
        [XmlElement("Name")]
        public string Name {
            get; set;
        }
        
        /// <summary>
        /// Titles are used for informational purposes but may not be used to identify the Rule.
        /// </summary>
        [XmlElement("Title")]
        public string Title {
            get; set;
        }
        
        /// <summary>
        /// Contains descriptive information about Rule.
        /// </summary>
        [XmlElement("Abstract")]
        public string Abstract {
            get; set;
        }
        
        /// <summary>
        /// A sample (a graphic fragment) of a desired size that typifies this rule. The LegendGraphic is typically different from portrayal derived from Sumbolizer children of this Rule.
        /// </summary>
        [XmlElement("LegendGraphic")]
        public LegendGraphic LegendGraphic {
            get; set;
        }
        
        /// <summary>
        /// Filter is an (optional) filter expression that evaluates to true or false, as applied to a given feature instance. It may perform comparisons between feature properties or built-in and user-defined functions. In the absence of an If filter, the enclosed symbolizers always apply.
        /// </summary>
        [XmlElement("Filter", Namespace="http://www.opengis.net/ogc")]
        public FilterType Filter {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets ElseFilter.
        /// </summary>
        [XmlElement("ElseFilter")]
        public ElseFilter ElseFilter {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets MinScaleDenominator. 
        /// </summary>
        [XmlElement("MinScaleDenominator")]
        public double MinScaleDenominator {
            get; set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the MinScaleDenominator property is specified.
        /// </summary>
        [XmlIgnore()]
        public bool MinScaleDenominatorSpecified { get; set; }
        
        /// <summary>
        /// Gets or sets MaxScaleDenominator.
        /// </summary>
        [XmlElement("MaxScaleDenominator")]
        public double MaxScaleDenominator {
            get; set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the MaxScaleDenominator property is specified.
        /// </summary>
        [XmlIgnore()]
        public bool MaxScaleDenominatorSpecified { get; set; }
        
        /// <summary>
        /// Symbolizer specifies that the contained symbology encoding and application-specific parameters are to be applied to the incoming data.
        /// </summary>
        /// <value>The symbolizers.</value>
        [Required()]
        [XmlElement("LineSymbolizer", typeof(LineSymbolizer), Namespace="http://www.opengis.net/sld")]
        [XmlElement("PolygonSymbolizer", typeof(PolygonSymbolizer), Namespace="http://www.opengis.net/sld")]
        [XmlElement("PointSymbolizer", typeof(PointSymbolizer), Namespace="http://www.opengis.net/sld")]
        [XmlElement("TextSymbolizer", typeof(TextSymbolizer), Namespace="http://www.opengis.net/sld")]
        [XmlElement("RasterSymbolizer", typeof(RasterSymbolizer), Namespace="http://www.opengis.net/sld")]
        [XmlElement("Symbolizer")]
        public Collection<SymbolizerType> Symbolizer {
            get {
                return this._symbolizer;
            }
            private set {
                this._symbolizer = value;
            }
        }

        #region IRule Members

        IEnumerable<ISymbolizer> IRule.Symbolizers {
            get {
                return Symbolizer;
            }
        }

        #endregion
    }


    /// <summary>
    /// A sample (a graphic fragment) of a desired size that typifies the content of a FeatureTypeStyle or Rule. The LegendGraphic is typically different from the portrayal derived from Symbolizer children of the Rule.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("LegendGraphic", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("LegendGraphic", Namespace="http://www.opengis.net/sld")]
    public class LegendGraphic {

        /// <summary>
        /// Gets or sets Graphic. 
        /// </summary>
        [Required()]
        [XmlElement("Graphic")]
        public Graphic Graphic {
            get; set;
        }
    }


    /// <summary>
    /// A "Graphic" specifies or refers to a "graphic symbol" with inherent shape, size, and coloring. A graphic symbol can be one of: an image retrieved from an external image resource, a simple symbol drawn from a set of known names, or a more complex symbol drawn as a graphic display list from a known markup language. Graphics may also define anAnchorPoint and Displacement for point placement. They may also have an Opacity and/or Rotation. A graphic may utilize character shapes drawn from a font (font glyphs) or a vector drawing format.
    /// </summary>
    [System.ComponentModel.Description("A \"Graphic\" specifies or refers to a \"graphic symbol\" with inherent shape, size, and coloring.")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("Graphic", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("Graphic", Namespace="http://www.opengis.net/sld")]
    public class Graphic : IGraphicSymbol {
        
        [System.Xml.Serialization.XmlIgnore()]
        private Collection<ExternalGraphic> _externalGraphic;

        private ParameterValueType _opacity = new ParameterValueType();

        private ParameterValueType _size = new ParameterValueType();
        
        [System.Xml.Serialization.XmlIgnore()]
        private Collection<Mark> _mark;
                
        /// <summary>
        /// Initializes a new instance of the <see cref="Graphic" /> class. 
        /// </summary>
        public Graphic() {

            this._externalGraphic = new Collection<ExternalGraphic>();
            this._mark = new Collection<Mark>();
        }

        /// <summary>
        /// An "ExternalGraphic" references a graphic symbol depicted in a resource stored externally to the SLD document, and accessed by the stated OnlineResource.
        /// </summary>
        [XmlElement("ExternalGraphic")]
        public Collection<ExternalGraphic> ExternalGraphic {
            get {
                return this._externalGraphic;
            }
            private set {
                this._externalGraphic = value;
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the ExternalGraphic property is specified.
        /// </summary>
        [XmlIgnore()]
        public bool ExternalGraphicSpecified {
            get {
                return this.ExternalGraphic.Count != 0;
            }
        }
        
        /// <summary>
        /// Gets or sets Opacity.
        /// </summary>
        [XmlElement("Opacity")]
        public ParameterValueType Opacity {
            get {
                return this._opacity;
            }
            set {
                this._opacity = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Size. 
        /// </summary>
        [XmlElement("Size")]
        public ParameterValueType Size {
            get {
                return this._size;
            }
            set {
                this._size = value;
            }
        }
        
        /// <summary>
        /// A "Mark" specifies a graphic symbol with shape and coloring based on a library of well-known vector shapes, such as a "square" or "triangle".
        /// </summary>
        [XmlElement("Mark")]
        public Collection<Mark> Mark {
            get {
                return this._mark;
            }
            private set {
                this._mark = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Mark property is specified.
        /// </summary>
        [XmlIgnore()]
        public bool MarkSpecified {
            get {
                return this.Mark.Count != 0;
            }
        }
        
        /// <summary>
        /// Gets or sets Rotation. 
        /// </summary>
        [XmlElement("Rotation")]
        public ParameterValueType Rotation {
            get; set;
        }

        #region IGraphicSymbol Members

        IEnumerable<IMark> IGraphicSymbol.Marks {
            get {
                return Mark;
            }
        }

        IUnionValueOrExpression IGraphicSymbol.Size {
            get {
                return this.Size;
            }
        }

        IUnionValueOrExpression IGraphicSymbol.Opacity {
            get {
                return this.Opacity;
            }
        }

        IEnumerable<IImageSource> IGraphicSymbol.ExternalImageSources {
            get {
                return this.ExternalGraphic;
            }
        }

        #endregion
    }

    
    /// <summary>
    /// An "ExternalGraphic" gives a reference to an external raster or vector graphical object.
    /// </summary>
    [System.ComponentModel.Description("An \"ExternalGraphic\" gives a reference to an external raster or vector graphical object.")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("ExternalGraphic", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("ExternalGraphic", Namespace="http://www.opengis.net/sld")]
    public class ExternalGraphic : IImageSource {

        /// <summary>
        /// Gets or sets OnlineResource.
        /// </summary>
        [Required()]
        [XmlElement("OnlineResource")]
        public OnlineResource OnlineResource {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets Format.
        /// </summary>
        [Required()]
        [XmlElement("Format")]
        public string Format {
            get; set;
        }

        #region IImageSource Members

        string IImageSource.Url {
            get {
                return this.OnlineResource?.Href;
            }
        }

        #endregion
    }

    
    /// <summary>
    /// A "Mark" specifies a geometric shape and applies coloring to it.
    /// </summary>
    [System.ComponentModel.Description("A \"Mark\" specifies a geometric shape and applies coloring to it.")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("Mark", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("Mark", Namespace="http://www.opengis.net/sld")]
    public class Mark: IMark {

        /// <summary>
        /// Gets or sets WellKnownName.
        /// </summary>
        [XmlElement("WellKnownName")]
        public string WellKnownName {
            get; set;
        }
        
        /// <summary>
        /// A "Fill" specifies the pattern for filling an area geometry. The allowed CssParameters are: "fill" (color) and "fill-opacity".
        /// </summary>
        [XmlElement("Fill")]
        public Fill Fill {
            get; set;
        }
        
        /// <summary>
        /// A "Stroke" specifies the appearance of a linear geometry. It is defined in parallel with SVG strokes. The following CssParameters may be used: "stroke" (color), "stroke-opacity", "stroke-width", "stroke-linejoin", "stroke-linecap", "stroke-dasharray", and "stroke-dashoffset".
        /// </summary>
        [XmlElement("Stroke")]
        public Stroke Stroke {
            get; set;
        }

        #region IMark Members

        IStroke IMark.Stroke {
            get {
                return this.Stroke;
            }
        }

        IFill IMark.Fill {
            get {
                return this.Fill;
            }
        }

        #endregion
    }


    /// <summary>
    /// A "Fill" specifies the pattern for filling an area geometry. The allowed CssParameters are: "fill" (color) and "fill-opacity".
    /// </summary>
    [System.ComponentModel.Description("A \"Fill\" specifies the pattern for filling an area geometry. The allowed CssParameters are: \"fill\" (color) and \"fill-opacity\".")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("Fill", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("Fill", Namespace="http://www.opengis.net/sld")]
    public class Fill: IFill {
        
        [System.Xml.Serialization.XmlIgnore()]
        private Collection<CssParameter> _cssParameter;
                
        /// <summary>
        /// Initializes a new instance of the <see cref="Fill" /> class. 
        /// </summary>
        public Fill() {

            this._cssParameter = new Collection<CssParameter>();
        }

        /// <summary>
        /// A "GraphicFill" defines repeated-graphic filling (stippling) pattern for an area geometry.
        /// </summary>
        [XmlElement("GraphicFill")]
        public GraphicFill GraphicFill {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets CssParameter.
        /// </summary>
        [XmlElement("CssParameter")]
        public Collection<CssParameter> CssParameter {
            get {
                return this._cssParameter;
            }
            private set {
                this._cssParameter = value;
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the CssParameter property is specified.
        /// </summary>
        [XmlIgnore()]
        public bool CssParameterSpecified {
            get {
                return this.CssParameter.Count!=0;
            }
        }

        #region IFill Members

        IEnumerable<ICssParameter> IFill.CssParameters {
            get {
                return this.CssParameter;
            }
        }

        #endregion
    }

    
    /// <summary>
    /// A "GraphicFill" defines repeated-graphic filling (stippling) pattern for an area geometry.
    /// </summary>
    [System.ComponentModel.Description("A \"GraphicFill\" defines repeated-graphic filling (stippling) pattern for an area geometry.")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("GraphicFill", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("GraphicFill", Namespace="http://www.opengis.net/sld")]
    public class GraphicFill {

        /// <summary>
        /// Gets or sets Graphic.
        /// </summary>
        [Required()]
        [XmlElement("Graphic")]
        public Graphic Graphic {
            get; set;
        }
    }
    
    /// <summary>
    /// A "CssParameter" refers to an SVG/CSS graphical-formatting parameter. The parameter is identified using the "name" attribute and the content of the element gives the SVG/CSS-coded value.
    /// </summary>
    [System.ComponentModel.Description("A \"CssParameter\" refers to an SVG/CSS graphical-formatting parameter. The parameter is identified using the \"name\" attribute and the content of the element gives the SVG/CSS-coded value.")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("CssParameter", Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("CssParameter", Namespace="http://www.opengis.net/sld")]
    public class CssParameter: ParameterValueType, ICssParameter, IUnionValueOrExpression {

        /// <summary>
        /// Gets or sets Name. 
        /// </summary>
        [Required()]
        [XmlAttribute("name")]
        public string Name {
            get; set;
        }
    }

    
    /// <summary>
    /// A "Stroke" specifies the appearance of a linear geometry. It is defined in parallel with SVG strokes. The following CssParameters may be used: "stroke" (color), "stroke-opacity", "stroke-width", "stroke-linejoin", "stroke-linecap", "stroke-dasharray", and "stroke-dashoffset".
    /// </summary>
    [System.ComponentModel.Description("A \"Stroke\" specifies the appearance of a linear geometry. It is defined in parallel with SVG strokes. The following CssParameters may be used: \"stroke\" (color), \"stroke-opacity\", \"stroke-width\", \"stroke-linejoin\", \"stroke-linecap\", \"stroke-dasharray\", and \"stroke-dashoffset\".")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("Stroke", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("Stroke", Namespace="http://www.opengis.net/sld")]
    public class Stroke: IStroke {
        
        [System.Xml.Serialization.XmlIgnore()]
        private Collection<CssParameter> _cssParameter;
                
        /// <summary>
        /// Initializes a new instance of the <see cref="Stroke" /> class. 
        /// </summary>
        public Stroke() {

            this._cssParameter = new Collection<CssParameter>();
        }

        /// <summary>
        /// A "GraphicFill" defines repeated-graphic filling (stippling) pattern for an area geometry.
        /// </summary>
        [XmlElement("GraphicFill")]
        public GraphicFill GraphicFill {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets GraphicStroke.
        /// </summary>
        [XmlElement("GraphicStroke")]
        public GraphicStroke GraphicStroke {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets CssParameter.
        /// </summary>
        [XmlElement("CssParameter")]
        public Collection<CssParameter> CssParameter {
            get {
                return this._cssParameter;
            }
            private set {
                this._cssParameter = value;
            }
        }
        
        
        /// <summary>
        /// Gets or sets a value indicating whether the CssParameter property is specified.
        /// </summary>
        [XmlIgnore()]
        public bool CssParameterSpecified {
            get {
                return this.CssParameter.Count!=0;
            }
        }

        #region IStroke Members

        IEnumerable<ICssParameter> IStroke.CssParameters {
            get {
                return this.CssParameter;
            }
        }

        #endregion
    }
    
    /// <summary>
    /// A "GraphicStroke" defines a repated-linear graphic pattern to be used for stroking a line.
    /// </summary>
    [System.ComponentModel.Description("A \"GraphicStroke\" defines a repated-linear graphic pattern to be used for stroking a line.")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("GraphicStroke", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("GraphicStroke", Namespace="http://www.opengis.net/sld")]
    public class GraphicStroke {

        /// <summary>
        /// Gets or sets Graphic.
        /// </summary>
        [Required()]
        [XmlElement("Graphic")]
        public Graphic Graphic {
            get; set;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType("ElseFilter", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot("ElseFilter", Namespace="http://www.opengis.net/sld")]
    public class ElseFilter {
    }
}
