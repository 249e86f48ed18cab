/*
 * Fill-color legend factory that starts with a new HistogrammBuilder instead of the default
 * builder for the feature. The base Create uses this builder only when the wizard page supplied
 * none.
 */
using BriveVik.Classify;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
    /// <summary>
    /// Factory for change colors histograph legend.
    /// </summary>
    internal class FarbHistrogrammLegendFactory : LegendFactory
    {
        public FarbHistrogrammLegendFactory()
        {
        }

        protected override EditedFeature GetEditedFeature()
        {
            return EditedFeature.FillColor;
        }

        protected override ILegendBuilder CreateInitialBuilder()
        {
            // A fresh instance per call, so two legends never share a builder.
            return new HistogrammBuilder();
        }
    }
}
