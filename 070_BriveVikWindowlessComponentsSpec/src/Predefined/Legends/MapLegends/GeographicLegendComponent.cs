/*
 * Provides a legend component whose geographic layer comes from its legend provider and whose icon
 * requests go to its description source, plus static helpers that return legend icons and
 * captions. Icons are built from resource XAML at the requested size and background colour, and
 * captions are resource strings.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.UI;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends
{
    public class GeographicLegendComponent : LegendComponent, IIconProvider, IGeographicLayerBasedLegend
    {
        public GeographicLegendComponent()
        { }

        public System.Collections.IEnumerable MasterEnumerator { get; set; }

        /// <summary>
        /// Recomputed from LegendProvider on every read and never cached, so it always reflects the
        /// current provider.
        /// </summary>
        public GeographicLayer GeographicLayer => LegendProvider.ToGeographicLayer();

        #region IIconProvider Members

        /// <summary>
        /// Returns null when the description source does not implement IIconProvider, so no
        /// fallback icon is supplied here.
        /// </summary>
        IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            var icon = LegendDescriptionSource as IIconProvider;
            if (icon == null)
            {
                return null;
            }

            return icon.GetIcon(args);
        }

        #endregion
    }

    public static class Icons
    {
        public static IImage GetGeographicLayerLegendIcon(IconProviderArgs args)
        {
            return IconHelper.GeticonFromXamlDef("Grenzlegende", Properties.Resources.GrenzlegendeXaml, args.Size, args.BackColor);
        }
        public static IImage GetAreaLegendIcon(IconProviderArgs args)
        {
            return IconHelper.GeticonFromXamlDef("Gebietslegende", Properties.Resources.GebietslegendeXaml, args.Size, args.BackColor);
        }
    }

    public static class DefaultCaptions
    {
        public static string GetGeographicLayerLegendCaption()
        {
            return Properties.Resources.Grenzlegende;
        }

        public static string GetAreaLegendCaption()
        {
            return Properties.Resources.Gebietslegende;
        }
    }
}
