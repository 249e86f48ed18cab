/*
 * Combined size, color and custom legend factory.
 */
using BriveVik.Classify;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
    /// <summary>
    /// Factory for change size and color legend.
    /// </summary>
    internal class KombiLegendFactory : LegendFactory
    {
        public KombiLegendFactory()
        {
        }

        protected override EditedFeature GetEditedFeature()
        {
            // The three flags are ORed into one value. The connector, the wizard filter, the
            // default builder, the builder list and the icon all receive this combined value.
            return EditedFeature.Size | EditedFeature.FillColor | EditedFeature.Custom;
        }
    }
}
