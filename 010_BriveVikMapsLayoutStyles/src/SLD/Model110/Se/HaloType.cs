namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using BriveVik.Maps.Layout.Styles.SLD.Common;

    [GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThrough()]
    [XmlTypeAttribute("HaloType", Namespace = "http://www.opengis.net/se")]
    [XmlRootAttribute("Halo", Namespace = "http://www.opengis.net/se")]
    [DescriptionAttribute("A \"Halo\" fills an extended area outside the glyphs of a rendered text label to make the label easier to read over a background.")]
    [Serializable()]
    public class HaloType : IHalo
    {
        #region  <<< Attributes and elements >>>
        [XmlElementAttribute("Radius")]
        public ParameterValueType Radius
        { get; set; }

        public HaloType()
        {
            this.Radius = new ParameterValueType();
        }

        #endregion

        #region IHalo Members

        IFill IHalo.Fill => this.Fill;

        [XmlElementAttribute("Fill")]
        public FillType Fill
        { get; set; }

        IUnionValueOrExpression IHalo.Radius => this.Radius;

        #endregion
    }
}
