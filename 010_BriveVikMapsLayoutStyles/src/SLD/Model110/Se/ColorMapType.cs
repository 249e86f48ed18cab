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
    [XmlTypeAttribute("ColorMapType", Namespace = "http://www.opengis.net/se")]
    [XmlRootAttribute("ColorMap", Namespace = "http://www.opengis.net/se")]
    [DescriptionAttribute("A \"ColorMap\" defines either the colors of a pallette-type raster source or the mapping of numeric pixel values to colors.")]
    [Serializable()]
    public class ColorMapType
    {
        #region  <<< Attributes and elements >>>
        [XmlElementAttribute("Categorize")]
        public CategorizeType Categorize
        { get; set; }

        [XmlElementAttribute("Interpolate")]
        public InterpolateType Interpolate
        { get; set; }

        public ColorMapType()
        {
        }
        #endregion

    }
}
