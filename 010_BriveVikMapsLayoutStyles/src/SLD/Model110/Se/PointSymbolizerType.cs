using System.ComponentModel;

using BriveVik.Maps.Layout.Styles.SLD.Common;

using DC = System.ComponentModel.DataAnnotations;
using Se = BriveVik.Maps.Layout.Styles.SLD.Model110.Se;

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    /// <summary>
    /// A "PointSymbolizer" specifies the rendering of a "graphic Symbolizer" at a point.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.DescriptionAttribute("A \"PointSymbolizer\" specifies the rendering of a \"graphic Symbolizer\" at a point.")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Xml.Serialization.XmlTypeAttribute("PointSymbolizerType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("PointSymbolizer", Namespace="http://www.opengis.net/se")]
    public class PointSymbolizerType : SymbolizerType, IPointSymbolizer {

        /// <summary>
        /// An expression that evaluates to a geometry (usually a Point or a MultiPoint)
        /// for the called object.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Geometry")]
        public GeometryType Geometry { get; set; }

        /// <summary>
        /// A "Graphic" is a combination of one or more pictographic or ideographic marks, which may
        /// be well known named shapes (such as "square", "triangle", "star", "X", or "cross"),
        /// image file references (such as "png", "tiff", or "svg" format files), or font glyphs.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Graphic")]
        public GraphicType Graphic { get; set; }

        /// <summary>
        /// Implements interface member.
        /// </summary>
        IGraphicSymbol IPointSymbolizer.Graphics
        {
            get { return Graphic; }
        }
    }
}
