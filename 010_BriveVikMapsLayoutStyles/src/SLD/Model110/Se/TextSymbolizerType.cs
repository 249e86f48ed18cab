using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

using BriveVik.Maps.Layout.Styles.SLD.Common;

using DC = System.ComponentModel.DataAnnotations;
using Se = BriveVik.Maps.Layout.Styles.SLD.Model110.Se;

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    /// <summary>
    /// A "TextSymbolizer" is used to render text labels according to various graphical parameters.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.DescriptionAttribute("A \"TextSymbolizer\" is used to render text labels according to various graphical parameters.")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Xml.Serialization.XmlTypeAttribute("TextSymbolizerType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("TextSymbolizer", Namespace="http://www.opengis.net/se")]
    public class TextSymbolizerType : SymbolizerType, ITextSymbolizer {

        /// <summary>
        /// Geometry is used to override the normally rendered geometry with an expression that
        /// evaluates to a geometry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Geometry")]
        public GeometryType Geometry { get; set; }

        /// <summary>
        /// A "Label" element gives the text to render.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Label")]
        public ParameterValueType Label { get; set; }

        /// <summary>
        /// The "Font" element specifies the text font to use. The allowed SvgParameters are:
        /// "font-family", "font-style", "font-weight", and "font-size".
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.ObjectModel.Collection<Model110.Se.SvgParameterType> _font;

        /// <summary>
        /// Constructor
        /// </summary>
        public TextSymbolizerType() {
            _font = new System.Collections.ObjectModel.Collection<Model110.Se.SvgParameterType>();
        }

        /// <summary>
        /// The "Font" element specifies the text font to use. The allowed SvgParameters are:
        /// "font-family", "font-style", "font-weight", and "font-size".
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("Font")]
        [System.Xml.Serialization.XmlArrayItemAttribute("SvgParameter", Namespace="http://www.opengis.net/se")]
        public System.Collections.ObjectModel.Collection<Model110.Se.SvgParameterType> Font {
            get {
                return _font;
            }
            private set {
                _font = value;
            }
        }

        /// <summary>
        /// Used to confirm existance of a value.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FontSpecified {
            get {
                return 0 != Font.Count;
            }
        }

        /// <summary>
        /// A "LabelPlacement" element specifies where and how the label should be placed relative
        /// to a geometry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("LabelPlacement")]
        public LabelPlacementType LabelPlacement { get; set; }

        /// <summary>
        /// A "Halo" element specifies the region to use for outlining and filling the text characters
        /// within a text label; providing a contrasting background for legibility and letting the labels
        /// be rendered on top of visually complex or densly drawn 'map content' without complete
        /// obfuscation of that content.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Halo")]
        public HaloType Halo { get; set; }

        /// <summary>
        /// Specifies the pattern Symbolizerfor filling the text characters.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Fill")]
        public FillType Fill { get; set; }

        /// <summary>
        /// Used if the label is a string consisting of a single glyph, such as text from a
        /// "Wingdings" font or a uDig mark name like "shape://arrow".
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Graphic")]
        public GraphicType Graphic { get; set; }

        /// <summary>
        /// Implements interface member.
        /// </summary>
        IEnumerable<ICssParameter> ITextSymbolizer.FontCssParameters
        {
            get { return Font; }
        }

        /// <summary>
        /// Implements interface member.
        /// </summary>
        IFill ITextSymbolizer.Fill
        {
            get { return Fill; }
        }

        /// <summary>
        /// Implements interface member.
        /// </summary>
        IGraphicSymbol ITextSymbolizer.Symbol
        {
            get { return Graphic; }
        }

        /// <summary>
        /// Implements interface member.
        /// </summary>
        ILinePlacement ITextSymbolizer.LinePlacementOptions
        {
            get { return LabelPlacement?.LinePlacement; }
        }

        /// <summary>
        /// Implements interface member.
        /// </summary>
        IPointPlacement ITextSymbolizer.PointPlacementOptions
        {
            get { return LabelPlacement?.PointPlacement; }
        }

        /// <summary>
        /// Implements interface member.
        /// </summary>
        IUnionValueOrExpression ITextSymbolizer.Label
        {
            get { return Label; }
        }

        /// <summary>
        /// Implements interface member.
        /// </summary>
        IHalo ITextSymbolizer.Halo
        {
            get { return Halo; }
        }
    }
}
