using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

using BriveVik.Maps.Layout.Styles.SLD.Common;

using Se = BriveVik.Maps.Layout.Styles.SLD.Model110.Se;

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    /// <summary>
    /// The "LabelPlacement" specifies where and how a text label should be rendered relative to
    /// a geometry. The present mechanism is poorly aligned with CSS/SVG.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.DescriptionAttribute("The \"LabelPlacement\" specifies where and how a text label should be rendered relative to a geometry. The present mechanism is poorly aligned with CSS/SVG.")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Xml.Serialization.XmlTypeAttribute("LabelPlacementType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("LabelPlacement", Namespace="http://www.opengis.net/se")]
    public class LabelPlacementType {
        /// <summary>
        /// The "PointPlacement" element specifies where and how the label should be placed relative
        /// to a point geometry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("PointPlacement")]
        public PointPlacementType PointPlacement { get; set; }

        /// <summary>
        /// The "LinePlacement" element specifies where and how the label should be placed relative
        /// to a line string geometry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("LinePlacement")]
        public LinePlacementType LinePlacement { get; set; }
    }
}
