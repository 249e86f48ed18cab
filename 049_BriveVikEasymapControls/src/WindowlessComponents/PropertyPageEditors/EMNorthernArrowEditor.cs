/*
 * Supplies the specific property page for a NorthernArrow by wrapping it in a
 * NorthernArrowSurrogateEinstellungen. No general-page hook is overridden, so that page comes from
 * BaseWinformsPropertyPageEditor, and the class is public, unlike several sibling editors.
 */
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.UI;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Maps.Layout;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Drawing;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Graphics;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    /// <summary>
    /// PropertyGridEditor für die Legende
    /// </summary>
    public class EMNorthernArrowEditor : BaseWinformsPropertyPageEditor<NorthernArrow>
    {
        public EMNorthernArrowEditor()
        {
        }

        /// <summary>
        /// Creates a new surrogate on each call, holding the arrow it edits.
        /// </summary>
        protected override object CreateSpecificPage(NorthernArrow t)
        {
            return new NorthernArrowSurrogateEinstellungen(t);
        }
    }
}
