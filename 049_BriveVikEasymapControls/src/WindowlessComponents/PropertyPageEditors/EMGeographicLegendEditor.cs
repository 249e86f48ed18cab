/*
 * Chooses the property-page surrogates for an EMGeographicLegendComponent by the runtime type of
 * its LegendDescriptionSource. A GeographicLayerLegendConnector selects the GeographicLayerLegend
 * surrogates, and an AreaLegendConnector selects the area-legend surrogates. Any other source, or
 * none, gives no general page and a HeaderedGridSurrogateEinstellungen as the specific page. Both
 * page hooks run the same two checks in the same order.
 */
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.AreaLegend;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GeographicLayerLegend;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Winforms.Styles.UI;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using static BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer;
using TransparentImage = BriveVik.Common.Graphics.TransparentImage.TransparentImage;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.Charts;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.UI;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    class EMGeographicLegendEditor : BaseWinformsPropertyPageEditor<EMGeographicLegendComponent>
    {
        public EMGeographicLegendEditor()
        {
        }

        /// <summary>
        /// Null-safe: a null component or a null source yields false, so a null component ends in
        /// the fallback branches.
        /// </summary>
        bool IsGrenzlegende(EMGeographicLegendComponent t)
        {
            return t?.LegendDescriptionSource is GeographicLayerLegendConnector;
        }

        bool IsGebietslegende(EMGeographicLegendComponent t)
        {
            return t?.LegendDescriptionSource is AreaLegendConnector;
        }

        protected override object CreatePageAllgemein(EMGeographicLegendComponent t)
        {
            if (this.IsGrenzlegende(t))
            {
                return new GeographicLayerLegendSurrogateAllgemein(t);
            }
            if (this.IsGebietslegende(t))
            {
                return new LegendSurrogateAreaLegendAllgemein(t);
            }
            // Other sources get no general-page object.
            return null;
        }

        protected override object CreateSpecificPage(EMGeographicLegendComponent t)
        {
            if (this.IsGrenzlegende(t))
            {
                return new MapLegendSurrogateEinstellungen(t);
            }
            if (this.IsGebietslegende(t))
            {
                return new LegendSurrogateAreaLegendEinstellungen(t);
            }
            // Fallback for any other source type, giving the same specific page as
            // EMGenericMapLegendEditor.
            return new HeaderedGridSurrogateEinstellungen(t);
        }
    }
}
