/*
 * Fill-color legend factory. Unlike the base factory's FillColor fallback, the connector keeps
 * FillColor fixed instead of auto-choosing a feature.
 */
using BriveVik.Classify;
using BriveVik.Maps.Analysis.LegendComponents;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
    /// <summary>
    /// Factory for change colors legend.
    /// </summary>
    internal class FarbLegendFactory : LegendFactory
    {
        public FarbLegendFactory()
        {
        }

        protected override EditedFeature GetEditedFeature()
        {
            return EditedFeature.FillColor;
        }

    }
}
