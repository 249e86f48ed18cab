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
    [XmlTypeAttribute("LinePlacementType", Namespace = "http://www.opengis.net/se")]
    [XmlRootAttribute("LinePlacement", Namespace = "http://www.opengis.net/se")]
    [DescriptionAttribute("A \"LinePlacement\" specifies how a text label should be rendered relative to a linear geometry.")]
    [Serializable()]
    public class LinePlacementType : ILinePlacement
    {
        #region  <<< Attributes and elements >>>
        [XmlElementAttribute("IsRepeated")]
        public bool IsRepeated
        { get; set; }

        [XmlIgnoreAttribute()]
        public bool IsRepeatedSpecified
        { get; set; }

        [XmlElementAttribute("PerpendicularOffset")]
        public ParameterValueType PerpendicularOffset
        { get; set; }

        [XmlElementAttribute("InitialGap")]
        public ParameterValueType InitialGap
        { get; set; }

        [XmlElementAttribute("Gap")]
        public ParameterValueType Gap
        { get; set; }

        [XmlElementAttribute("IsAligned")]
        public bool IsAligned
        { get; set; }

        [XmlIgnoreAttribute()]
        public bool IsAlignedSpecified
        { get; set; }

        [XmlElementAttribute("GeneralizeLine")]
        public bool GeneralizeLine
        { get; set; }

        [XmlIgnoreAttribute()]
        public bool GeneralizeLineSpecified
        { get; set; }

        public LinePlacementType()
        {
        }

        #endregion

        #region ILinePlacement Members

        IUnionValueOrExpression ILinePlacement.Gap => this.Gap;

        IUnionValueOrExpression ILinePlacement.InitialGap => this.InitialGap;

        IUnionValueOrExpression ILinePlacement.PerpendicularOffset => this.PerpendicularOffset;

        #endregion
    }
}
