/*
 * Supplies the specific property page for a Rect by wrapping it in a RectSurrogateEinstellungen.
 * No general-page hook is overridden, so that page comes from BaseWinformsPropertyPageEditor.
 */
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.UI;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Logging;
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
    public class EMRectEditor : BaseWinformsPropertyPageEditor<Rect>
    {
        public EMRectEditor()
        {
        }
        /// <summary>
        /// Returns a fresh surrogate per call, bound to the Rect passed in, for the page to edit.
        /// </summary>
        protected override object CreateSpecificPage(Rect t)
        {
            return new RectSurrogateEinstellungen(t);
        }
    }
}
