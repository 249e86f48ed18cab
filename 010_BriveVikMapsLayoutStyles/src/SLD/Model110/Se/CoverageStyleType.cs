namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se {
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// A CoverageStyle contains styling information specific to one Coverage offering.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("CoverageStyle", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlTypeAttribute("CoverageStyleType", Namespace="http://www.opengis.net/se")]
    [DescriptionAttribute(@"A CoverageStyle contains styling information specific to one Coverage offering.")]
    public partial class CoverageStyleType {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Collection<string> _semanticTypeIdentifier;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Collection<RuleType> _rule;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Collection<OnlineResourceType> _onlineResource;
        
        /// <summary>
        /// A human-readable name for this CoverageStyle. This is not intended to
        /// contain the title for an action in a legend - see Description for this.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Name")]
        public string Name { get; set; }
        
        /// <summary>
        /// This element allows free-text descriptions to be provided for
        /// CoverageStyles, which would normally contain a legible description of what
        /// is being portrayed when this style is invoked. It could also be used for
        /// accessibility text for people who are visually impaired.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Description")]
        public DescriptionType Description { get; set; }
        
        /// <summary>
        /// CoverageStyle is defined for the Coverage named by this CoverageName in the
        /// GetCoverage request or other application context.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("CoverageName")]
        public string CoverageName { get; set; }
        
        /// <summary>
        /// The value of SemanticTypeIdentifier can be any string value. SemanticType
        /// is a property of the Coverage, independent of its mapping to particular
        /// pieces of software. Note that the semantic type is expected to match the
        /// range of values in the coverage. (No check on this seems to be possible.)
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("SemanticTypeIdentifier")]
        public Collection<string> SemanticTypeIdentifier {
            get {
                return this._semanticTypeIdentifier;
            }
            private set {
                this._semanticTypeIdentifier = value;
            }
        }

        #region Constructors
        public CoverageStyleType() {
            this._semanticTypeIdentifier = new Collection<string>();
            this._rule = new Collection<RuleType>();
            this._onlineResource = new Collection<OnlineResourceType>();
        }
        #endregion

        /// <summary>
        /// Wenn true, wird das Element als vorhanden erkannt.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool SemanticTypeIdentifierSpecified {
            get { return SemanticTypeIdentifier.Count != 0; }
        }

        [System.Xml.Serialization.XmlElementAttribute("Rule")]
        public Collection<RuleType> Rule {
            get {
                return this._rule;
            }
            private set {
                this._rule = value;
            }
        }
        
        /// <summary>
        /// Wenn true, wird das Element als vorhanden erkannt.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool RuleSpecified {
            get { return Rule.Count != 0; }
        }

        [System.Xml.Serialization.XmlElementAttribute("OnlineResource")]
        public Collection<OnlineResourceType> OnlineResource {
            get {
                return this._onlineResource;
            }
            private set {
                this._onlineResource = value;
            }
        }
        
        /// <summary>
        /// Wenn true, wird das Element als vorhanden erkannt.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool OnlineResourceSpecified {
            get { return OnlineResource.Count != 0; }
        }
        
        /// <summary>
        /// The version is a mandatory attribute on every StyleDescriptor document.
        /// Since there is only one acceptable value, attaching this version string as
        /// a URN qualifier is a temporary solution, and should be reviewed in light of
        /// other solutions find for the SymbologyEncoding.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("version")]
        public VersionType Version { get; set; }
        
        /// <summary>
        /// Wenn true, wird das Attribut als vorhanden erkannt.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool VersionSpecified { get; set; }
    }
}
