/*
 * Renders legend and chart icons from XAML resource strings through IconHelper, each call passing
 * a key, the XAML, and the size and background color from the provider args. GetLegendIcon picks
 * key and XAML for an EditedFeature through two parallel switches. The diagram size legend reuses
 * the size legend icon.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Common
{
    using BriveVik.Classify;
    using BriveVik.Maps.Analysis.Properties;

    public static class StaticIcons
    {
        /// <summary>
        /// Each key is passed together with its matching XAML; Formlegende pairs with
        /// SymbollegendeXaml, not with a resource of the same name.
        /// </summary>
        private static string IconKeyFarblegende = "Farblegende";
        private static string IconKeyGroessenlegende = "Groessenlegende";
        private static string IconKeyKombilegende = "Kombilegende";
        private static string IconKeyFormlegende = "Formlegende";

        public static IBitmap GetFarblegendeIcon(IconProviderArgs args)
        {
            return (IBitmap)IconHelper.GeticonFromXamlDef(IconKeyFarblegende, Resources.FarblegendeXaml, args.Size, args.BackColor);
        }

        public static IBitmap GetBostonGridLegendeIcon(IconProviderArgs args)
        {
            // The Boston grid and histogram icons use literal keys that GetLegendIcon never
            // produces.
            return (IBitmap)IconHelper.GeticonFromXamlDef("BostonGridLegende", Resources.BostonGridLegendeXaml, args.Size, args.BackColor);
        }

        public static IBitmap GetGroessenlegendeIcon(IconProviderArgs args)
        {
            return (IBitmap)IconHelper.GeticonFromXamlDef(IconKeyGroessenlegende, Resources.GroessenlegendeXaml, args.Size, args.BackColor);
        }

        public static IBitmap GetKombilegendeIcon(IconProviderArgs args)
        {
            return (IBitmap)IconHelper.GeticonFromXamlDef(IconKeyKombilegende, Resources.KombinierteLegendeXaml, args.Size, args.BackColor);
        }

        public static IBitmap GetDiagrammgroessenlegendeIcon(IconProviderArgs args)
        {
            // Weird but true: Same Icon is used for both options
            return GetGroessenlegendeIcon(args);
        }

        public static IBitmap GetFormlegendeIcon(IconProviderArgs args)
        {
            return (IBitmap)IconHelper.GeticonFromXamlDef(IconKeyFormlegende, Resources.SymbollegendeXaml, args.Size, args.BackColor);
        }

        public static IBitmap GetHistogrammIcon(IconProviderArgs args)
        {
            return (IBitmap)IconHelper.GeticonFromXamlDef("Histogramm", Resources.HistogrammXaml, args.Size, args.BackColor);
        }

        public static string GetLegendIconXaml(EditedFeature ef)
        {
            // Any EditedFeature other than Color, Size or Shape falls to the combined legend. This
            // arm list must match GetLegendIconXamlKey so that key and XAML stay paired.
            return ef switch
            {
                EditedFeature.Color => Resources.FarblegendeXaml,
                EditedFeature.Size => Resources.GroessenlegendeXaml,
                EditedFeature.Shape => Resources.SymbollegendeXaml,
                _ => Resources.KombinierteLegendeXaml
            };
        }

        public static string GetLegendIconXamlKey(EditedFeature ef)
        {
            // The arms are in the same order as GetLegendIconXaml, so Shape gives key Formlegende
            // alongside SymbollegendeXaml.
            return ef switch
            {
                EditedFeature.Color => IconKeyFarblegende,
                EditedFeature.Size => IconKeyGroessenlegende,
                EditedFeature.Shape => IconKeyFormlegende,
                _ => IconKeyKombilegende
            };
        }

        public static IBitmap GetLegendIcon(EditedFeature ef, IconProviderArgs args)
        {
            // Key and XAML come from separate lookups of the same feature, so Size yields
            // Groessenlegende with GroessenlegendeXaml, the same call that GetGroessenlegendeIcon
            // makes.
            var key = GetLegendIconXamlKey(ef);
            var xaml = GetLegendIconXaml(ef);

            return (IBitmap)IconHelper.GeticonFromXamlDef(key, xaml, args.Size, args.BackColor);
        }
    }
}
