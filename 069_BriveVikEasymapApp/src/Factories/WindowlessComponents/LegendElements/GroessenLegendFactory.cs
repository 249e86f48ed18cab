/*
 * Size legend factory. The base factory passes Size to the connector, the wizard's availability
 * check, the default builder and the icon.
 */
using BriveVik.Classify;
using BriveVik.Maps.Analysis.LegendComponents;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
    /// <summary>
    /// Factory for change size send legend.
    /// </summary>
    internal class GroessenLegendFactory : LegendFactory
    {
        public GroessenLegendFactory()
        {
        }
        
        protected override EditedFeature GetEditedFeature()
        {
            return EditedFeature.Size;
        }
    }
}
