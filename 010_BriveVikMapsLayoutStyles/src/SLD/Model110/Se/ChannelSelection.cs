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
    [XmlTypeAttribute("ChannelSelectionType", Namespace = "http://www.opengis.net/se")]
    [XmlRootAttribute("ChannelSelection", Namespace = "http://www.opengis.net/se")]
    [DescriptionAttribute("\"ChannelSelection\" specifies the false-color channel selection for a multi-spectral raster source.")]
    [Serializable()]
    public class ChannelSelectionType
    {
        #region  <<< Attributes and elements >>>
        [XmlElementAttribute("RedChannel")]
        public SelectedChannelType RedChannel
        { get; set; }

        [XmlElementAttribute("GreenChannel")]
        public SelectedChannelType GreenChannel
        { get; set; }

        [XmlElementAttribute("BlueChannel")]
        public SelectedChannelType BlueChannel
        { get; set; }

        [XmlElementAttribute("GrayChannel")]
        public SelectedChannelType GrayChannel
        { get; set; }

        public ChannelSelectionType()
        {
        }
        #endregion

    }

    [GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThrough()]
    [XmlTypeAttribute("SelectedChannelType", Namespace = "http://www.opengis.net/se")]
    [XmlInclude(typeof(BlueChannel))]
    [XmlInclude(typeof(GrayChannel))]
    [XmlInclude(typeof(GreenChannel))]
    [XmlInclude(typeof(RedChannel))]
    [Serializable()]
    public class SelectedChannelType
    {
        #region  <<< Attributes and elements >>>
        [XmlElementAttribute("SourceChannelName")]
        [System.ComponentModel.DataAnnotations.RequiredAttribute()]
        public string SourceChannelName
        { get; set; }

        [XmlElementAttribute("ContrastEnhancement")]
        public ContrastEnhancementType ContrastEnhancement
        { get; set; }

        public SelectedChannelType()
        {
        }
        #endregion

    }
}
