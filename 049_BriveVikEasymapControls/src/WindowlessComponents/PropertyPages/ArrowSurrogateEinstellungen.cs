/*
 * Shows an Arrow's start and end line caps as two property-grid rows that read and write straight
 * through to the wrapped element, next to the fill, border and shadow rows inherited from
 * GenericSurrogateDarstellung. The static constructor registers the type with
 * LtPropertySpecTypeDescriptionProvider, as the base class does for itself.
 */
using System.ComponentModel;

using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// Settings page for an Arrow: the line caps at its start and at its end.
    /// </summary>
    [BriveVik.Common.PropertyGrid.DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class ArrowSurrogateEinstellungen : GenericSurrogateDarstellung
    {
        static ArrowSurrogateEinstellungen()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(ArrowSurrogateEinstellungen));
        }

        /// <summary>
        /// The base constructor throws on null and adds the element's verbs; taking an Arrow here
        /// is what keeps the casts in both properties valid.
        /// </summary>
        public ArrowSurrogateEinstellungen(Arrow arrow) : base(arrow)
        {
        }

        [BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung.CategoryDarstellungWichtig]
        [LTPropertyResAttribute("Anfang")]
        [Editor(typeof(LineCapEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(NotEditableTypeConverter))]
        public LineCap LineCapStart
        {
            get { return ((Arrow) m_wc).LineCapStart; }
            set { ((Arrow) m_wc).LineCapStart = value; }
        }

        [BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung.CategoryDarstellungWichtig]
        [LTPropertyResAttribute("Ende")]
        [Editor(typeof(LineCapEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(NotEditableTypeConverter))]
        public LineCap LineCapEnd
        {
            get { return ((Arrow) m_wc).LineCapEnd; }
            // Sets the cap on the Arrow itself; no pen copy is made as for the border rows.
            set { ((Arrow) m_wc).LineCapEnd = value; }
        }
    }
}
