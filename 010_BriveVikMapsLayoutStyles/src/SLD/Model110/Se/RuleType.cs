namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;
    using BriveVik.Maps.Layout.Styles.SLD.Common;
    using BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc;
    
    
    /// <summary>
    /// A Rule is used to attach property/scale conditions to and group the individual symbols used for rendering.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("Rule", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlTypeAttribute("RuleType", Namespace="http://www.opengis.net/se")]
    [DescriptionAttribute(@"A Rule is used to attach property/scale conditions to and group the individual symbols used for rendering.")]
    public partial class RuleType: Common.IRule {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Collection<SymbolizerType> _symbolizer;
        
        /// <summary>
        /// A human-readable name for this Rule. This is not intended to contain
        /// the title for an action in a legend - see Description for this.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Name")]
        public string Name { get; set; }
        
        /// <summary>
        /// More detailed description of a Rule, which would normally contain a
        /// legible description of what is being portrayed when this rule is invoked.
        /// It could also be used for accessibility text for people who are visually
        /// impaired.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Description")]
        public DescriptionType Description { get; set; }
        
        /// <summary>
        /// A representation of how the features featuring this Rule should be portrayed in a legend.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("LegendGraphic")]
        public LegendGraphicType LegendGraphic { get; set; }
        
        /// <summary>
        /// This element contains a logical expression to test whether the rule is
        /// applicable based on a set of properties.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Filter", Namespace="http://www.opengis.net/ogc")]
        public BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.FilterType Filter { get; set; }
        
        /// <summary>
        /// This element indicates that this rule is the catchall rule for this
        /// FeatureTypeStyle. This rule will apply if none of the other rules match.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ElseFilter")]
        public ElseFilterType ElseFilter { get; set; }
        
        /// <summary>
        /// This element indicates the minimum "zoom level" for which the rule applies,
        /// specified by the minimum scale denominator allowed in the active map. The
        /// value is a double taken literally from the SLD.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("MinScaleDenominator")]
        public double MinScaleDenominator { get; set; }
        
        /// <summary>
        /// Wenn true, wird das Element als vorhanden erkannt.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool MinScaleDenominatorSpecified { get; set; }
        
        /// <summary>
        /// This element indicates the maximum "zoom level" for which the rule applies,
        /// specified by the maximum scale denominator allowed in the active map. The
        /// value is a double taken literally from the SLD.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("MaxScaleDenominator")]
        public double MaxScaleDenominator { get; set; }
        
        /// <summary>
        /// Wenn true, wird das Element als vorhanden erkannt.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool MaxScaleDenominatorSpecified { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("LineSymbolizer", typeof(LineSymbolizerType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("PolygonSymbolizer", typeof(PolygonSymbolizerType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("PointSymbolizer", typeof(PointSymbolizerType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("TextSymbolizer", typeof(TextSymbolizerType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("RasterSymbolizer", typeof(RasterSymbolizerType), Namespace="http://www.opengis.net/se")]
        [System.Xml.Serialization.XmlElementAttribute("Symbolizer")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public Collection<SymbolizerType> Symbolizer {
            get {
                return this._symbolizer;
            }
            private set {
                this._symbolizer = value;
            }
        }

        #region Constructors
        public RuleType() {
            this._symbolizer = new Collection<SymbolizerType>();
        }
        #endregion

        #region IRule
        /// <inheritdoc cref="RuleType"/>
        IEnumerable<ISymbolizer> IRule.Symbolizers {
            get { return Symbolizer; }
        }

        /// <inheritdoc cref="RuleType"/>
        string IRule.Title {
            get { return Description?.Title; }
        }
        #endregion
    }
}
