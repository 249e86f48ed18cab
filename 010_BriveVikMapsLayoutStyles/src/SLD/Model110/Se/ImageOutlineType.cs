namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se {
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.810.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot("ImageOutline", Namespace = "http://www.opengis.net/se")]
    [XmlType("ImageOutlineType", Namespace = "http://www.opengis.net/se")]
    [Description("\"ImageOutline\" specifies how individual source rasters in a multi-raster set (such as a set of satellite-image scenes) should be outlined to make the individual-image locations visible.")]
    public class ImageOutlineType {
        [XmlElement("LineSymbolizer")]
        public LineSymbolizerType LineSymbolizer { get; set; }

        [XmlElement("PolygonSymbolizer")]
        public PolygonSymbolizerType PolygonSymbolizer { get; set; }
    }
}
