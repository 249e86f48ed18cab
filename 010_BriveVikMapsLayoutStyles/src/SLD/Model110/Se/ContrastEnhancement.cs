namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    using System;

    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThrough()]
    [XmlTypeAttribute("ContrastEnhancementType", Namespace = "http://www.opengis.net/se")]
    [XmlRootAttribute("ContrastEnhancement", Namespace = "http://www.opengis.net/se")]
    [DescriptionAttribute("\"ContrastEnhancement\" defines the 'stretching' of contrast for a channel of a false-color image or for a whole grey/color image. Contrast enhancement is used to make ground features in images more visible.")]
    [Serializable()]
    public class ContrastEnhancementType
    {
        #region  <<< Attributes and elements >>>
        [XmlElementAttribute("Normalize")]
        public NormalizeType Normalize
        { get; set; }

        [XmlElementAttribute("Histogram")]
        public HistogramType Histogram
        { get; set; }

        [XmlElementAttribute("GammaValue")]
        public double GammaValue
        { get; set; }

        [XmlIgnoreAttribute()]
        public bool GammaValueSpecified
        { get; set; }

        public ContrastEnhancementType()
        {
        }

        #endregion
    }

    [GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThrough()]
    [XmlTypeAttribute("NormalizeType", Namespace = "http://www.opengis.net/se")]
    [XmlRootAttribute("Normalize", Namespace = "http://www.opengis.net/se")]
    [Serializable()]
    public class NormalizeType
    {
        public NormalizeType()
        {
        }
    }

    [GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThrough()]
    [XmlTypeAttribute("HistogramType", Namespace = "http://www.opengis.net/se")]
    [XmlRootAttribute("Histogram", Namespace = "http://www.opengis.net/se")]
    [Serializable()]
    public class HistogramType
    {
        public HistogramType()
        {
        }
    }
}
