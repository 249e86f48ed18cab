/*
 * Configures the base legend factory for Custom legends. A non-None feature stops the connector
 * from auto-choosing one, and the insert wizard only lists components whose connector is ready for
 * Custom.
 */
using BriveVik.Classify;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
    /// <summary>
    /// Factory for change custom legend.
    /// </summary>
    internal class CustomLegendFactory : LegendFactory
    {
        public CustomLegendFactory()
        {
        }

        protected override EditedFeature GetEditedFeature()
        {
            return EditedFeature.Custom;
        }
    }
}
