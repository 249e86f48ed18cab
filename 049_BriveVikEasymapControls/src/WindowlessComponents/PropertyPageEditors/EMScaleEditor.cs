/*
 * Supplies both property pages for a Scale: a ScaleSurrogateAllgemein as the general page and a
 * ScaleSurrogateEinstellungen as the specific page. Each is a new surrogate around the same Scale
 * on every call. Unlike some sibling editors the class is public, and it passes no extra state to
 * either surrogate.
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
    public class EMScaleEditor : BaseWinformsPropertyPageEditor<Scale>
    {
        public EMScaleEditor()
        {
        }

        protected override object CreatePageAllgemein(Scale t)
        {
            return new ScaleSurrogateAllgemein(t);
        }

        protected override object CreateSpecificPage(Scale t)
        {
            return new ScaleSurrogateEinstellungen(t);
        }
    }
}
