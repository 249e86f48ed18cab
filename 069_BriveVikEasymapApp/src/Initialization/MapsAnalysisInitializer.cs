/*
 * Sets up the analysis library at construction: threaded calculation follows the parallelism
 * setting, an optional legend brush comes from the registry, and legend and Erreichbarkeit
 * defaults are then initialized.
 */
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Common.Registry;
using BriveVik.Common.Xml.Special;
using BriveVik.Drawing;

namespace BriveVik.Easymap.App.Initialization
{
    class MapsAnalysisInitializer
    {
        public MapsAnalysisInitializer()
        {
            AssemblyGlobalProperties.AllowThreadedCalculations = GlobalSettings.Current.UseElleMexParallelism;

            var s = Registry.Default.ReadValue("Settings", "DefaultLegendBrush", string.Empty);
            var b = s.StringRepresentationToBrush();
            // The string is converted even when empty, but the brush is assigned only when a value
            // was stored; otherwise the existing default brush stays.
            if (!string.IsNullOrEmpty(s))
                DiagramLegendDefaults.DefaultNeutralBrush = b;

            GlobalSettings.Current.InitLegendDefaults();
            GlobalSettings.Current.InitErreichbarkeitDefaults();
        }
    }
}
