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
    [XmlRoot("ShadedRelief", Namespace = "http://www.opengis.net/se")]
    [XmlType("ShadedReliefType", Namespace = "http://www.opengis.net/se")]
    [Description("\"ShadedRelief\" specifies the application of relief shading (or \"hill shading\") to a DEM raster to give it somewhat of a three-dimensional effect and to make elevation changes more visible.")]
    public class ShadedReliefType {
        [XmlElement("BrightnessOnly")]
        public bool BrightnessOnly { get; set; }

        [XmlIgnore]
        public bool BrightnessOnlySpecified { get; set; }

        [XmlElement("ReliefFactor")]
        public double ReliefFactor { get; set; }

        [XmlIgnore]
        public bool ReliefFactorSpecified { get; set; }
    }
}
