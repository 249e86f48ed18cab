using System.ComponentModel;

using BriveVik.Maps.Layout.Styles.SLD.Common;

using DC = System.ComponentModel.DataAnnotations;
using Se = BriveVik.Maps.Layout.Styles.SLD.Model110.Se;

namespace BriveVik.Maps.Layout.Styles.SLD.Model110.Se
{
    /// <summary>
    /// A "Mark" specifies a geometric shape and applies coloring to it.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.DescriptionAttribute("A \"Mark\" specifies a geometric shape and applies coloring to it.")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.810.0")]
    [System.Xml.Serialization.XmlTypeAttribute("MarkType", Namespace="http://www.opengis.net/se")]
    [System.Xml.Serialization.XmlRootAttribute("Mark", Namespace="http://www.opengis.net/se")]
    public class MarkType : Common.IMark {
        /// <summary>
        /// A "well known name" that identifies a primitive geometric shape. Shape names "square" and "triangle"
        /// identify 2-D shapes, "star" identifies a 3-D star with five vertices, and "cross" and "x" identify
        /// X-crosshatch and plus-crosshatch line-graphic patterns typical of mineral concentration analysis
        /// and cadastral surveys, respectively.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("WellKnownName")]
        public string WellKnownName { get; set; }

        /// <summary>
        /// A URI designating an external resource to use for the mark.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("OnlineResource")]
        public Se.OnlineResourceType OnlineResource { get; set; }

        /// <summary>
        /// XML-encoded data to use for the mark (such as raw SVG contents). Note that
        /// the contents need to be contained in a CDATA segment in the XML schema instance,
        /// e.g. "<InlineContent><![CDATA[ *ICON-XML*  ]]></InlineContent>".
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("InlineContent")]
        public InlineContentType InlineContent { get; set; }

        /// <summary>
        /// The MIME format type to use for the inline content data specified above. The value might, for example,
        /// be given as "image/png".
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Format")]
        public string Format { get; set; }

        /// <summary>
        /// For graphic formats that have multiple internal 'symbol' numbers (such as SVG, True-Type, or PostScript),
        /// this identifies the number to use out of the symbols in the resource. This means of specifying a symbol
        /// reference is distinct and different from the process used for a uDig defined WellKnownName and the following
        /// URL query conventions. Format-specific URL query conventions may prevail in actual deployment contexts
        /// as well.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("MarkIndex")]
        public string MarkIndex { get; set; }

        /// <summary>
        /// Specifies the pattern for filling a polygon or area geometry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Fill")]
        public FillType Fill { get; set; }

        /// <summary>
        /// Specifies the pattern for stroking a line geometry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Stroke")]
        public StrokeType Stroke { get; set; }

        /// <summary>
        /// Implements interface member.
        /// </summary>
        IStroke IMark.Stroke
        {
            get { return Stroke; }
        }

        /// <summary>
        /// Implements interface member.
        /// </summary>
        IFill IMark.Fill
        {
            get { return Fill; }
        }
    }
}
