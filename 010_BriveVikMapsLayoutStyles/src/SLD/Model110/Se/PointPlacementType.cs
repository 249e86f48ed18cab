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
    [XmlTypeAttribute("PointPlacementType", Namespace = "http://www.opengis.net/se")]
    [XmlRootAttribute("PointPlacement", Namespace = "http://www.opengis.net/se")]
    [DescriptionAttribute("A \"PointPlacement\" specifies how a text label should be rendered relative to a geometric point.")]
    [Serializable()]
    public class PointPlacementType : IPointPlacement
    {
        #region  <<< Attributes and elements >>>
        [XmlElementAttribute("AnchorPoint")]
        public AnchorPointType AnchorPoint
        { get; set; }

        [XmlElementAttribute("Displacement")]
        public DisplacementType Displacement
        { get; set; }

        [XmlElementAttribute("Rotation")]
        public ParameterValueType Rotation
        { get; set; }

        public PointPlacementType()
        {
        }

        #endregion

        #region IPointPlacement Members

        IUnionValueOrExpression IPointPlacement.DisplacementX => this.Displacement?.DisplacementX;

        IUnionValueOrExpression IPointPlacement.DisplacementY => this.Displacement?.DisplacementY;

        IUnionValueOrExpression IPointPlacement.AnchorPointX => this.AnchorPoint?.AnchorPointX;

        IUnionValueOrExpression IPointPlacement.AnchorPointY => this.AnchorPoint?.AnchorPointY;

        IUnionValueOrExpression IPointPlacement.Rotation => this.Rotation;
        #endregion
    }
}
