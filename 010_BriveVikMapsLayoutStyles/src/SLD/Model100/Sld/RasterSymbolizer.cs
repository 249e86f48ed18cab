namespace BriveVik.Maps.Layout.Styles.SLD.Model100.Sld {
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("RasterSymbolizer", Namespace="http://www.opengis.net/sld")]
    [System.Xml.Serialization.XmlRootAttribute("RasterSymbolizer", Namespace="http://www.opengis.net/sld")]
    [Description("A \"RasterSymbolizer\" is used to specify the rendering of raster/"+
        " matrix-coverage data (e.g., satellite images, DEMs).")]
    public class RasterSymbolizer : SymbolizerType {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> _opacity;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<ColorMapEntry> _colorMap;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Geometry")]
        public Geometry Geometry {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("Opacity")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Add", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Add), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Sub", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Sub), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Mul", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Mul), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Div", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.Div), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("PropertyName", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.PropertyNameType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Function", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.FunctionType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Literal", typeof(BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.LiteralType), Namespace="http://www.opengis.net/ogc")]
        [System.Xml.Serialization.XmlArrayItemAttribute("expression", Namespace="http://www.opengis.net/ogc")]
        public System.Collections.ObjectModel.Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType> Opacity {
            get {
                return this._opacity;
            }
            private set {
                this._opacity = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OpacitySpecified {
            get {
                return (this.Opacity.Count != 0);
            }
        }

        /// <remarks/>
        public RasterSymbolizer() {
            this._opacity = new System.Collections.ObjectModel.Collection<BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc.ExpressionType>();
            this._colorMap = new System.Collections.ObjectModel.Collection<ColorMapEntry>();
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ChannelSelection")]
        public ChannelSelection ChannelSelection {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("OverlapBehavior")]
        public OverlapBehavior OverlapBehavior {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("ColorMap")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ColorMapEntry", Namespace="http://www.opengis.net/sld")]
        public System.Collections.ObjectModel.Collection<ColorMapEntry> ColorMap {
            get {
                return this._colorMap;
            }
            private set {
                this._colorMap = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ColorMapSpecified {
            get {
                return (this.ColorMap.Count != 0);
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ContrastEnhancement")]
        public ContrastEnhancement ContrastEnhancement {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ShadedRelief")]
        public ShadedRelief ShadedRelief {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ImageOutline")]
        public ImageOutline ImageOutline {
            get;
            set;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("ChannelSelection", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("ChannelSelection", Namespace="http://www.opengis.net/sld")]
    [Description("\"ChannelSelection\" specifies the false-color channel selection for a"+
        " multi-spectral raster source.")]
    public class ChannelSelection {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("RedChannel")]
        public SelectedChannelType RedChannel {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("GreenChannel")]
        public SelectedChannelType GreenChannel {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("BlueChannel")]
        public SelectedChannelType BlueChannel {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("GrayChannel")]
        public SelectedChannelType GrayChannel {
            get;
            set;
        }

        /// <remarks/>
        public ChannelSelection() {
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("OverlapBehavior", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("OverlapBehavior", Namespace="http://www.opengis.net/sld")]
    [Description("\"OverlapBehavior\" tells a system how to behave when multiple raster ima"+
        "ges in a layer overlap each other, for example with satellite-image scenes.")]
    public class OverlapBehavior {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("LATEST_ON_TOP")]
        public LATEST_ON_TOP LATEST_ON_TOP {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("EARLIEST_ON_TOP")]
        public EARLIEST_ON_TOP EARLIEST_ON_TOP {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AVERAGE")]
        public AVERAGE AVERAGE {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("RANDOM")]
        public RANDOM RANDOM {
            get;
            set;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("LATEST_ON_TOP", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("LATEST_ON_TOP", Namespace="http://www.opengis.net/sld")]
    public class LATEST_ON_TOP {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("EARLIEST_ON_TOP", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("EARLIEST_ON_TOP", Namespace="http://www.opengis.net/sld")]
    public class EARLIEST_ON_TOP {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("AVERAGE", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("AVERAGE", Namespace="http://www.opengis.net/sld")]
    public class AVERAGE {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("RANDOM", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("RANDOM", Namespace="http://www.opengis.net/sld")]
    public class RANDOM {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("ColorMap", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("ColorMap", Namespace="http://www.opengis.net/sld")]
    [Description("A \"ColorMap\" defines either the colors of a pallet-type raster source or "+
        "the mapping of numeric pixel values to colors.")]
    public class ColorMap {

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<ColorMapEntry> _colorMapEntry;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ColorMapEntry")]
        public System.Collections.ObjectModel.Collection<ColorMapEntry> ColorMapEntry {
            get {
                return this._colorMapEntry;
            }
            private set {
                this._colorMapEntry = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ColorMapEntrySpecified {
            get {
                return (this.ColorMapEntry.Count != 0);
            }
        }

        /// <remarks/>
        public ColorMap() {
            this._colorMapEntry = new System.Collections.ObjectModel.Collection<ColorMapEntry>();
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("ColorMapEntry", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("ColorMapEntry", Namespace="http://www.opengis.net/sld")]
    public class ColorMapEntry {

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("color")]
        [Required]
        public string Color {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("opacity")]
        public double Opacity {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OpacitySpecified {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("quantity")]
        public double Quantity {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool QuantitySpecified {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("label")]
        public string Label {
            get;
            set;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("ShadedRelief", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("ShadedRelief", Namespace="http://www.opengis.net/sld")]
    [Description("\"ShadedRelief\" specifies the application of relief shading (or \"hill shad"+
        "ing\") to a DEM raster to give it somewhat of a three-dimensional effect and to make"+
        " elevation changes more visible.")]
    public class ShadedRelief {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("BrightnessOnly")]
        public bool BrightnessOnly {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BrightnessOnlySpecified {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ReliefFactor")]
        public double ReliefFactor {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReliefFactorSpecified {
            get;
            set;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("ImageOutline", Namespace="http://www.opengis.net/sld", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("ImageOutline", Namespace="http://www.opengis.net/sld")]
    [Description("\"ImageOutline\" specifies how individual source rasters in a multi-raster "+
        "set (such as a set of satellite-image scenes) should be outlined to make the indivi"+
        "dual-image locations visible.")]
    public class ImageOutline {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("LineSymbolizer")]
        public LineSymbolizer LineSymbolizer {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PolygonSymbolizer")]
        public PolygonSymbolizer PolygonSymbolizer {
            get;
            set;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GreenChannel", Namespace="http://www.opengis.net/sld")]
    public class GreenChannel : SelectedChannelType {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("RedChannel", Namespace="http://www.opengis.net/sld")]
    public class RedChannel : SelectedChannelType {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("BlueChannel", Namespace="http://www.opengis.net/sld")]
    public class BlueChannel : SelectedChannelType {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("GrayChannel", Namespace="http://www.opengis.net/sld")]
    public class GrayChannel : SelectedChannelType {
    }
}
