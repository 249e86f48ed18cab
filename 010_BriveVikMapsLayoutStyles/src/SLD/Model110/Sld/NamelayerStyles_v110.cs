namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Sld {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("NamedLayer", Namespace="http://www.opengis.net/sld")]
    [System.ComponentModel.DescriptionAttribute("A NamedLayer is a layer of data that has a name advertised by a WMS.")]
    public partial class NamedLayer : Common.INamedLayer {
        
        private string nameField;
        
        private Se.DescriptionType descriptionField;
        
        private System.Collections.ObjectModel.Collection<FeatureTypeConstraint> _layerFeatureConstraints;

        private System.Collections.ObjectModel.Collection<NamedStyle> _namedStyle;
        
        private System.Collections.ObjectModel.Collection<UserStyle> _userStyle;
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opengis.net/se")]
        [System.ComponentModel.DataAnnotations.Required()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opengis.net/se")]
        public Se.DescriptionType Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArray(Namespace="http://www.opengis.net/sld", ElementName="LayerFeatureConstraints")]
        [System.Xml.Serialization.XmlArrayItem("FeatureTypeConstraint", Namespace="http://www.opengis.net/sld")]
        public System.Collections.ObjectModel.Collection<FeatureTypeConstraint> LayerFeatureConstraints {
            get {
                return this._layerFeatureConstraints;
            }
            private set {
                this._layerFeatureConstraints = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool LayerFeatureConstraintsSpecified => LayerFeatureConstraints.Count != 0;

        public NamedLayer()
        {
            LayerFeatureConstraints = new System.Collections.ObjectModel.Collection<FeatureTypeConstraint>();
            NamedStyle = new System.Collections.ObjectModel.Collection<NamedStyle>();
            UserStyle = new System.Collections.ObjectModel.Collection<UserStyle>();
        }

        [System.Xml.Serialization.XmlElement("NamedStyle")]
        public System.Collections.ObjectModel.Collection<NamedStyle> NamedStyle
        {
            get => _namedStyle;
            private set => _namedStyle = value;
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool NamedStyleSpecified => NamedStyle.Count != 0;

        [System.Xml.Serialization.XmlElement("UserStyle")]
        public System.Collections.ObjectModel.Collection<UserStyle> UserStyle
        {
            get => _userStyle;
            private set => _userStyle = value;
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool UserStyleSpecified => UserStyle.Count != 0;

        #region Implementation of INamedLayer

        System.Collections.Generic.IEnumerable<Common.IUserStyle> Common.INamedLayer.UserStyles => UserStyle;

        #endregion Implementation of INamedLayer
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("LayerFeatureConstraints", Namespace="http://www.opengis.net/sld")]
    [System.ComponentModel.DescriptionAttribute("LayerFeatureConstraints define what features &amp; feature types are referenced in a layer" +
        ".")]
    public partial class LayerFeatureConstraints {
        
        private System.Collections.ObjectModel.Collection<FeatureTypeConstraint> _featureTypeConstraint;
        
        [System.Xml.Serialization.XmlElementAttribute("FeatureTypeConstraint")]
        [System.ComponentModel.DataAnnotations.Required()]
        public System.Collections.ObjectModel.Collection<FeatureTypeConstraint> FeatureTypeConstraint {
            get => _featureTypeConstraint;
            private set => _featureTypeConstraint = value;
        }

        public LayerFeatureConstraints()
        {
            FeatureTypeConstraint = new System.Collections.ObjectModel.Collection<FeatureTypeConstraint>();
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("FeatureTypeConstraint", Namespace="http://www.opengis.net/sld")]
    [System.ComponentModel.DescriptionAttribute("A FeatureTypeConstraint identifies a specific feature type and supplies fi" +
        "tlering.")]
    public partial class FeatureTypeConstraint {
        
        private System.Xml.XmlQualifiedName featureTypeNameField;
        
        private System.Collections.ObjectModel.Collection<Extent> _extent;
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opengis.net/se")]
        public System.Xml.XmlQualifiedName FeatureTypeName {
            get {
                return this.featureTypeNameField;
            }
            set {
                this.featureTypeNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Extent")]
        public System.Collections.ObjectModel.Collection<Extent> Extent {
            get => _extent;
            private set => _extent = value;
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool ExtentSpecified => Extent.Count != 0;

        public FeatureTypeConstraint() => Extent = new System.Collections.ObjectModel.Collection<Extent>();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("Extent", Namespace="http://www.opengis.net/sld")]
    [System.ComponentModel.DescriptionAttribute("An Extent gives feature/coverage/raster/matrix dimension extent.")]
    public partial class Extent {
        
        private string nameField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opengis.net/se")]
        [System.ComponentModel.DataAnnotations.Required()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute()]
        [System.ComponentModel.DataAnnotations.Required()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("NamedStyle", Namespace="http://www.opengis.net/sld")]
    [System.ComponentModel.DescriptionAttribute("A NamedStyle is used to refer to a style that has a name in a WMS.")]
    public partial class NamedStyle {
        
        private string nameField;
        
        private Se.DescriptionType descriptionField;
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opengis.net/se")]
        [System.ComponentModel.DataAnnotations.Required()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opengis.net/se")]
        public Se.DescriptionType Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("UserStyle", Namespace="http://www.opengis.net/sld")]
    [System.ComponentModel.DescriptionAttribute("A UserStyle allows user-defined styling and is semantically equivalent to a" +
        " WMS named style. External FeatureTypeStyles or CoverageStyles can be linked usi" +
        "ng an OnlineResource-element")]
    public partial class UserStyle : Common.IUserStyle {
        
        private string nameField;
        
        private Se.DescriptionType descriptionField;
        
        private bool isDefaultField;
        
        private bool _isDefaultSpecified;

        private System.Collections.ObjectModel.Collection<Se.FeatureTypeStyleType> _featureTypeStyle;

        private System.Collections.ObjectModel.Collection<Se.CoverageStyleType> _coverageStyle;

        private System.Collections.ObjectModel.Collection<Se.OnlineResourceType> _onlineResource;
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.opengis.net/se")]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.opengis.net/se")]
        public Se.DescriptionType Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute()]
        public bool IsDefault {
            get {
                return this.isDefaultField;
            }
            set {
                this.isDefaultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsDefaultSpecified {
            get {
                return this._isDefaultSpecified;
            }
            set {
                this._isDefaultSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElement("FeatureTypeStyle", Namespace="http://www.opengis.net/se")]
        public System.Collections.ObjectModel.Collection<Se.FeatureTypeStyleType> FeatureTypeStyle {
            get => _featureTypeStyle;
            private set => _featureTypeStyle = value;
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool FeatureTypeStyleSpecified => FeatureTypeStyle.Count != 0;

        public UserStyle()
        {
            FeatureTypeStyle = new System.Collections.ObjectModel.Collection<Se.FeatureTypeStyleType>();
            CoverageStyle = new System.Collections.ObjectModel.Collection<Se.CoverageStyleType>();
            OnlineResource = new System.Collections.ObjectModel.Collection<Se.OnlineResourceType>();
        }

        [System.Xml.Serialization.XmlElement("CoverageStyle", Namespace="http://www.opengis.net/se")]
        public System.Collections.ObjectModel.Collection<Se.CoverageStyleType> CoverageStyle {
            get => _coverageStyle;
            private set => _coverageStyle = value;
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool CoverageStyleSpecified => CoverageStyle.Count != 0;

        [System.Xml.Serialization.XmlElement("OnlineResource", Namespace="http://www.opengis.net/se")]
        public System.Collections.ObjectModel.Collection<Se.OnlineResourceType> OnlineResource {
            get => _onlineResource;
            private set => _onlineResource = value;
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool OnlineResourceSpecified => OnlineResource.Count != 0;

        #region Implementation of IUserStyle

        System.Collections.Generic.IEnumerable<Common.IFeatureTypeStyle> Common.IUserStyle.FeatureTypeStyles => FeatureTypeStyle;

        string Common.IUserStyle.Title => Description?.Title;

        string Common.IUserStyle.Abstract => Description?.Abstract;

        #endregion Implementation of IUserStyle
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("UserLayer", Namespace="http://www.opengis.net/sld")]
    [System.ComponentModel.DescriptionAttribute("A UserLayer allows a user-defined layer to be built from WFS and WCS data.")]
    public partial class UserLayer {
        
        private string nameField;
        
        private Se.DescriptionType descriptionField;
        
        private RemoteOWS remoteOWSField;

        private System.Collections.ObjectModel.Collection<FeatureTypeConstraint> _layerFeatureConstraints;

        private System.Collections.ObjectModel.Collection<CoverageConstraint> _layerCoverageConstraints;
        
        private System.Collections.ObjectModel.Collection<UserStyle> _userStyle;

        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opengis.net/se")]
        public string Name {
            get => nameField;
            set => nameField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opengis.net/se")]
        public Se.DescriptionType Description {
            get => descriptionField;
            set => descriptionField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute()]
        public RemoteOWS RemoteOWS {
            get => remoteOWSField;
            set => remoteOWSField = value;
        }

        public UserLayer()
        {
            LayerFeatureConstraints = new System.Collections.ObjectModel.Collection<FeatureTypeConstraint>();
            LayerCoverageConstraints = new System.Collections.ObjectModel.Collection<CoverageConstraint>();
            UserStyle = new System.Collections.ObjectModel.Collection<UserStyle>();
        }

        [System.Xml.Serialization.XmlArray(Namespace="http://www.opengis.net/sld", ElementName="LayerFeatureConstraints")]
        [System.Xml.Serialization.XmlArrayItem("FeatureTypeConstraint", Namespace="http://www.opengis.net/sld")]
        public System.Collections.ObjectModel.Collection<FeatureTypeConstraint> LayerFeatureConstraints {
            get {
                return this._layerFeatureConstraints;
            }
            private set {
                this._layerFeatureConstraints = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool LayerFeatureConstraintsSpecified => LayerFeatureConstraints.Count != 0;

        [System.Xml.Serialization.XmlArray(Namespace="http://www.opengis.net/sld", ElementName="LayerCoverageConstraints")]
        [System.Xml.Serialization.XmlArrayItem("CoverageConstraint", Namespace="http://www.opengis.net/sld")]
        public System.Collections.ObjectModel.Collection<CoverageConstraint> LayerCoverageConstraints {
            get {
                return this._layerCoverageConstraints;
            }
            private set {
                this._layerCoverageConstraints = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool LayerCoverageConstraintsSpecified => LayerCoverageConstraints.Count != 0;

        [System.Xml.Serialization.XmlElementAttribute("UserStyle")]
        [System.ComponentModel.DataAnnotations.Required()]
        public System.Collections.ObjectModel.Collection<UserStyle> UserStyle {
            get => _userStyle;
            private set => _userStyle = value;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("RemoteOWS", Namespace="http://www.opengis.net/sld")]
    [System.ComponentModel.DescriptionAttribute("A RemoteOWS gives a reference to a remote WFS/WCS/other-OWS server.")]
    public partial class RemoteOWS {
        
        private Service serviceField;

        private Se.OnlineResourceType onlineResourceField;

        [System.Xml.Serialization.XmlElementAttribute()]
        [System.ComponentModel.DataAnnotations.Required()]
        public Service Service {
            get => serviceField;
            set => serviceField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opengis.net/se")]
        [System.ComponentModel.DataAnnotations.Required()]
        public Se.OnlineResourceType OnlineResource {
            get => onlineResourceField;
            set => onlineResourceField = value;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("LayerCoverageConstraints", Namespace="http://www.opengis.net/sld")]
    [System.ComponentModel.DescriptionAttribute("LayerCoverageConstraints define what coverage offering subsets are referenced" +
        " in a layer.")]
    public partial class LayerCoverageConstraints {
        
        private System.Collections.ObjectModel.Collection<CoverageConstraint> _coverageConstraint;
        
        [System.Xml.Serialization.XmlElementAttribute("CoverageConstraint")]
        [System.ComponentModel.DataAnnotations.Required()]
        public System.Collections.ObjectModel.Collection<CoverageConstraint> CoverageConstraint {
            get => _coverageConstraint;
            private set => _coverageConstraint = value;
        }

        public LayerCoverageConstraints()
        {
            CoverageConstraint = new System.Collections.ObjectModel.Collection<CoverageConstraint>();
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("CoverageConstraint", Namespace="http://www.opengis.net/sld")]
    [System.ComponentModel.DescriptionAttribute("A CoverageConstraint identifies a specific coverage offering and supplies ti" +
        "me and range selection.")]
    public partial class CoverageConstraint {
        
        private string coverageNameField;
        
        private CoverageExtent coverageExtentField;
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opengis.net/se")]
        [System.ComponentModel.DataAnnotations.Required()]
        public string CoverageName {
            get {
                return this.coverageNameField;
            }
            set {
                this.coverageNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute()]
        public CoverageExtent CoverageExtent {
            get {
                return this.coverageExtentField;
            }
            set {
                this.coverageExtentField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("CoverageExtent", Namespace="http://www.opengis.net/sld")]
    [System.ComponentModel.DescriptionAttribute("The CoverageExtent describes the time or range selections.")]
    public partial class CoverageExtent {
        
        private string timePeriodField;
        
        private System.Collections.ObjectModel.Collection<RangeAxis> _rangeAxis;
        
        [System.Xml.Serialization.XmlElementAttribute()]
        public string TimePeriod {
            get => this.timePeriodField;
            set => this.timePeriodField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("RangeAxis")]
        public System.Collections.ObjectModel.Collection<RangeAxis> RangeAxis {
            get => _rangeAxis;
            private set => _rangeAxis = value;
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool RangeAxisSpecified => RangeAxis.Count != 0;

        public CoverageExtent()
        {
            RangeAxis = new System.Collections.ObjectModel.Collection<RangeAxis>();
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.opengis.net/sld")]
    [System.ComponentModel.DescriptionAttribute("A RangeAxis describes the range selection for a coverage.")]
    public partial class RangeAxis {
        
        private string nameField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.opengis.net/se")]
        [System.ComponentModel.DataAnnotations.Required()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute()]
        [System.ComponentModel.DataAnnotations.Required()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("UserDefinedSymbolization", Namespace="http://www.opengis.net/sld")]
    public partial class UserDefinedSymbolization {
        
        private bool _supportSLD;

        private bool _userLayer;

        private bool _userStyle;

        private bool _remoteWFS;

        private bool _inlineFeature;

        private bool _remoteWCS;

        [System.Xml.Serialization.XmlAttributeAttribute]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SupportSLD {
            get => this._supportSLD;
            set => this._supportSLD = value;
        }

        [System.Xml.Serialization.XmlAttributeAttribute]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool UserLayer {
            get => this._userLayer;
            set => this._userLayer = value;
        }

        [System.Xml.Serialization.XmlAttributeAttribute]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool UserStyle {
            get => this._userStyle;
            set => this._userStyle = value;
        }

        [System.Xml.Serialization.XmlAttributeAttribute]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool RemoteWFS {
            get => this._remoteWFS;
            set => this._remoteWFS = value;
        }

        [System.Xml.Serialization.XmlAttributeAttribute]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool InlineFeature {
            get => this._inlineFeature;
            set => this._inlineFeature = value;
        }

        [System.Xml.Serialization.XmlAttributeAttribute]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool RemoteWCS {
            get =>_remoteWCS;
            set =>_remoteWCS = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("DescribeLayer", Namespace="http://www.opengis.net/sld")]
    public partial class DescribeLayer : Model110.Wms.OperationType {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GetLegendGraphic", Namespace="http://www.opengis.net/sld")]
    public partial class GetLegendGraphic : Model110.Wms.OperationType { }
}
