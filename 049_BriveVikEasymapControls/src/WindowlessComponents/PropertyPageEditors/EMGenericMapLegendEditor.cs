/*
 * Supplies property-page content for an EMGeographicLegendComponent through the two page hooks of
 * BaseWinformsPropertyPageEditor. The general hook yields no object, and the specific hook wraps
 * the component in a HeaderedGridSurrogateEinstellungen.
 */
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    /// <summary>
    /// PropertyGridEditor für die Legende
    /// </summary>
    class EMGenericMapLegendEditor : BaseWinformsPropertyPageEditor<EMGeographicLegendComponent>
    {
        public EMGenericMapLegendEditor()
        {
        }

        protected override object CreatePageAllgemein(EMGeographicLegendComponent t)
        {
            return null;
        }

        /// <summary>
        /// Wraps the component whatever its LegendDescriptionSource is, because no connector type
        /// is checked here, unlike in EMGeographicLegendEditor.
        /// </summary>
        protected override object CreateSpecificPage(EMGeographicLegendComponent t)
        {
            return new HeaderedGridSurrogateEinstellungen(t);
        }
    }
}
