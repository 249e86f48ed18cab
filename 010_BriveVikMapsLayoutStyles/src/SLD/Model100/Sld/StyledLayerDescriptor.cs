namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Sld {
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using BriveVik.Maps.Layout.Styles.SLD.Common;
    using BriveVik.Maps.Layout.Styles.SLD.Model100.Xlink;
    using BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc;


    /// <summary>
    /// A StyledLayerDescriptor is a sequence of styled layers, represented at the first level by NamedLayer and UserLayer elements.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("StyledLayerDescriptor", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("StyledLayerDescriptor", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A StyledLayerDescriptor is a sequence of styled layers, represented at the first level by NamedLayer and UserLayer elements.")]
    public class StyledLayerDescriptor : IStyledLayerDescriptor {

        [XmlIgnore]
        private Collection<NamedLayer> _namedLayer;

        [XmlIgnore]
        private Collection<UserLayer> _userLayer;

        public StyledLayerDescriptor() {
            this._namedLayer = new Collection<NamedLayer>();
            this._userLayer = new Collection<UserLayer>();
        }

        /// <remarks/>
        [XmlElement("Name")]
        public string Name { get; set; }

        /// <remarks/>
        [XmlElement("Title")]
        public string Title { get; set; }

        /// <remarks/>
        [XmlElement("Abstract")]
        public string Abstract { get; set; }

        /// <remarks/>
        [XmlElement("NamedLayer")]
        public Collection<NamedLayer> NamedLayer {
            get {
                return this._namedLayer;
            }
            private set {
                this._namedLayer = value;
            }
        }

        [XmlIgnore]
        public bool NamedLayerSpecified {
            get {
                return (this.NamedLayer.Count > 0);
            }
        }

        /// <remarks/>
        [XmlElement("UserLayer")]
        public Collection<UserLayer> UserLayer {
            get {
                return this._userLayer;
            }
            private set {
                this._userLayer = value;
            }
        }

        [XmlIgnore]
        public bool UserLayerSpecified {
            get {
                return (this.UserLayer.Count > 0);
            }
        }

        /// <remarks/>
        [XmlAttribute("version")]
        public string Version { get; set; } = "1.0.0";

        IEnumerable<INamedLayer> IStyledLayerDescriptor.NamedLayers { get { return this.NamedLayer; } }
    }

    /// <summary>
    /// A NamedLayer is a layer of data that has a name advertised by a WMS.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("NamedLayer", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("NamedLayer", Namespace="http://www.opengis.net/sld")]
    [DescriptionAttribute("A NamedLayer is a layer of data that has a name advertised by a WMS.")]
    public class NamedLayer : INamedLayer {

        [XmlIgnore]
        private Collection<FeatureTypeConstraint> _layerFeatureConstraints;

        [XmlIgnore]
        private Collection<NamedStyle> _namedStyle;

        [XmlIgnore]
        private Collection<UserStyle> _userStyle;

        public NamedLayer() {
            this._layerFeatureConstraints = new Collection<FeatureTypeConstraint>();
            this._namedStyle = new Collection<NamedStyle>();
            this._userStyle = new Collection<UserStyle>();
        }

        /// <remarks/>
        [XmlElement("Name")]
        public string Name { get; set; }

        /// <remarks/>
        [XmlArray("LayerFeatureConstraints")]
        [XmlArrayItem("FeatureTypeConstraint", Namespace="http://www.opengis.net/sld")]
        public Collection<FeatureTypeConstraint> LayerFeatureConstraints {
            get {
                return this._layerFeatureConstraints;
            }
            private set {
                this._layerFeatureConstraints = value;
            }
        }

        [XmlIgnore]
        public bool LayerFeatureConstraintsSpecified {
            get {
                return (this.LayerFeatureConstraints.Count > 0);
            }
        }

        /// <remarks/>
        [XmlElement("NamedStyle")]
        public Collection<NamedStyle> NamedStyle {
            get {
                return this._namedStyle;
            }
            private set {
                this._namedStyle = value;
            }
        }

        /// <remarks/>
        [XmlElement("UserStyle")]
        public Collection<UserStyle> UserStyle {
            get {
                return this._userStyle;
            }
            private set {
                this._userStyle = value;
            }
        }

        IEnumerable<IUserStyle> INamedLayer.UserStyles { get { return this.UserStyle; } }
    }

    /// <summary>
    /// Abstract base of the symbolizers (Line, Polygon, Point, Text, Raster). SLD 1.0 gives it no content of its own;
    /// the optional "uom" attribute and the VendorOption elements are the common extensions read by the converter.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("SymbolizerType", Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LineSymbolizer))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PolygonSymbolizer))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PointSymbolizer))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TextSymbolizer))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RasterSymbolizer))]
    public abstract class SymbolizerType : ISymbolizer {

        [XmlIgnore]
        private Collection<Model110.Se.VendorOption> _vendorOption = new Collection<Model110.Se.VendorOption>();

        /// <remarks/>
        [XmlAttribute("uom")]
        public string Uom { get; set; }

        /// <remarks/>
        [XmlElement("VendorOption", Namespace="http://www.opengis.net/sld")]
        public Collection<Model110.Se.VendorOption> VendorOption {
            get {
                return this._vendorOption;
            }
            private set {
                this._vendorOption = value;
            }
        }

        [XmlIgnore]
        public bool VendorOptionSpecified {
            get {
                return (this.VendorOption.Count > 0);
            }
        }

        string ISymbolizer.Name => null;

        string ISymbolizer.Title => null;

        IEnumerable<IVendorOption> ISymbolizer.VendorOptions => this.VendorOption;
    }

    /// <summary>
    /// The "ParameterValueType" uses WFS-Filter expressions to give values for SLD graphic parameters. A "mixed"
    /// element-content model is used with textual substitution for values.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("ParameterValueType", Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CssParameter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Size))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Opacity))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Rotation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Label))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AnchorPointX))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AnchorPointY))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DisplacementX))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DisplacementY))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PerpendicularOffset))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Radius))]
    public class ParameterValueType : IUnionValueOrExpression {

        [XmlIgnore]
        private Collection<ExpressionType> _expression;

        public ParameterValueType() {
            this._expression = new Collection<ExpressionType>();
        }

        /// <summary>
        /// The filter expressions that give the value; when present, the text content is ignored.
        /// </summary>
        [XmlElement("Add", typeof(Add), Namespace="http://www.opengis.net/ogc")]
        [XmlElement("Sub", typeof(Sub), Namespace="http://www.opengis.net/ogc")]
        [XmlElement("Mul", typeof(Mul), Namespace="http://www.opengis.net/ogc")]
        [XmlElement("Div", typeof(Div), Namespace="http://www.opengis.net/ogc")]
        [XmlElement("PropertyName", typeof(PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [XmlElement("Function", typeof(FunctionType), Namespace="http://www.opengis.net/ogc")]
        [XmlElement("Literal", typeof(LiteralType), Namespace="http://www.opengis.net/ogc")]
        [XmlElement("expression", Namespace="http://www.opengis.net/ogc")]
        public Collection<ExpressionType> Expression {
            get {
                return this._expression;
            }
            private set {
                this._expression = value;
            }
        }

        [XmlIgnore]
        public bool ExpressionSpecified {
            get {
                return (this.Expression.Count != 0);
            }
        }

        /// <summary>
        /// The text content of the element (textual substitution for the value).
        /// </summary>
        [XmlText()]
        public string[] Text { get; set; }

        void IUnionValueOrExpression.SetExpression(Collection<ExpressionType> value) {
            this.Expression = value;
        }
    }

    /// <summary>
    /// A reference to an external resource (an xlink simple link).
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("OnlineResource", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("OnlineResource", Namespace="http://www.opengis.net/sld")]
    public class OnlineResource : ISimpleAttrs {

        /// <remarks/>
        [XmlAttribute("type", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        [DefaultValueAttribute(TypeType.Simple)]
        public TypeType Type { get; set; } = TypeType.Simple;

        /// <remarks/>
        [XmlAttribute("href", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public string Href { get; set; }

        /// <remarks/>
        [XmlAttribute("role", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public string Role { get; set; }

        /// <remarks/>
        [XmlAttribute("arcrole", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public string Arcrole { get; set; }

        /// <remarks/>
        [XmlAttribute("title", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public string Title { get; set; }

        /// <remarks/>
        [XmlAttribute("show", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public ShowType Show { get; set; }

        [XmlIgnore]
        public bool ShowSpecified { get; set; }

        /// <remarks/>
        [XmlAttribute("actuate", Namespace="http://www.w3.org/1999/xlink", Form=XmlSchemaForm.Qualified)]
        public ActuateType Actuate { get; set; }

        [XmlIgnore]
        public bool ActuateSpecified { get; set; }
    }

    /// <summary>
    /// A "SelectedChannelType" names a source channel and how its contrast is enhanced.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("SelectedChannelType", Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RedChannel))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GreenChannel))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BlueChannel))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GrayChannel))]
    public class SelectedChannelType {

        /// <remarks/>
        [XmlElement("SourceChannelName")]
        public string SourceChannelName { get; set; }

        /// <remarks/>
        [XmlElement("ContrastEnhancement")]
        public ContrastEnhancement ContrastEnhancement { get; set; }
    }

    /// <summary>
    /// "ContrastEnhancement" defines the 'stretching' of contrast for a channel of a false-color image or for a whole
    /// grey/color image.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("ContrastEnhancement", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("ContrastEnhancement", Namespace="http://www.opengis.net/sld")]
    public class ContrastEnhancement {

        /// <remarks/>
        [XmlElement("Normalize")]
        public Normalize Normalize { get; set; }

        /// <remarks/>
        [XmlElement("Histogram")]
        public Histogram Histogram { get; set; }

        /// <remarks/>
        [XmlElement("GammaValue")]
        public double GammaValue { get; set; }

        [XmlIgnore]
        public bool GammaValueSpecified { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Normalize", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("Normalize", Namespace="http://www.opengis.net/sld")]
    public class Normalize {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Histogram", AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("Histogram", Namespace="http://www.opengis.net/sld")]
    public class Histogram {
    }
}
