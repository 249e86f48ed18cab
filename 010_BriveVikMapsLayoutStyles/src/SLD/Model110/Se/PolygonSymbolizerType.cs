using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

using BriveVik.Maps.Layout.Styles.SLD.Common;

using DC = System.ComponentModel.DataAnnotations;
using Se = BriveVik.Maps.Layout.Styles.SLD.Model110.Se;

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    /// <summary>
    /// A "PolygonSymbolizer" specifies the rendering of a polygon or area geometry, including its interior
    /// fill and border stroke.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.DescriptionAttribute("A \"PolygonSymbolizer\" specifies the rendering of a polygon or area geometry, including its interior fill and border stroke.")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Xml.Serialization.XmlTypeAttribute("PolygonSymbolizerType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("PolygonSymbolizer", Namespace="http://www.opengis.net/se")]
    public class PolygonSymbolizerType : SymbolizerType, Common.IPolygonSymbolizer {
        /// <summary>
        /// An expression that evaluates to a geometry (usually a Polygon or a MultiPolygon)
        /// for the called object.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Geometry")]
        public GeometryType Geometry { get; set; }

        /// <summary>
        /// The fill specifies the pattern and style for filling the interior area of a polygon.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Fill")]
        public FillType Fill { get; set; }

        /// <summary>
        /// The stroke (line drawing) properties to use for the border of the polygon or area.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Stroke")]
        public StrokeType Stroke { get; set; }

        /// <summary>
        /// The displacement of the polygon rendering relative to the geometry location, for effects like drop"shadows.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Displacement")]
        public DisplacementType Displacement { get; set; }

        /// <summary>
        /// A perpendicular offset for rendering a line string adjacent to, rather than on, its defining geometry.
        /// Positive values offset to the right-hand side and negative values to the left-hand side of the line
        /// direction vector.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("PerpendicularOffset")]
        public ParameterValueType PerpendicularOffset { get; set; }

        /// <summary>
        /// Implements interface member.
        /// </summary>
        IStroke IPolygonSymbolizer.Stroke
        {
            get { return Stroke; }
        }

        /// <summary>
        /// Implements interface member.
        /// </summary>
        IFill IPolygonSymbolizer.Fill
        {
            get { return Fill; }
        }
    }
}
