/*
 * A property-grid surrogate shows a northern arrow's type as an integer under the important
 * display category. The value is chosen through a dedicated type editor and shown through a
 * read-only converter. Reads and writes go straight to the wrapped NorthernArrow.
 */
using System.ComponentModel;
using System.Drawing.Design;

using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    [BriveVik.Common.PropertyGrid.DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class NorthernArrowSurrogateEinstellungen : GenericSurrogateDarstellung
    {
        static NorthernArrowSurrogateEinstellungen()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(NorthernArrowSurrogateEinstellungen));
        }

        public NorthernArrowSurrogateEinstellungen(NorthernArrow naElement) : base(naElement)
        {
        }

        [BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung.CategoryDarstellungWichtig]
        [LTPropertyResAttribute("Art")]
        [Editor(typeof(NorthernArrowTypesTypeEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(NorthernArrowTypesReadOnlyConverter))]
        public int NorthernArrowType
        {
            // The cast holds because the only constructor accepts a NorthernArrow.
            get { return ((NorthernArrow) m_wc).NorthernArrowType; }
            set { ((NorthernArrow) m_wc).NorthernArrowType = value; }
        }
    }
}
