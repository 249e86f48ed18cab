/*
 * Supplies fixed German display texts for the data mountain settings: two for the unit of the
 * classification size and three for the weighting modes. Each read-only property returns the same
 * literal on every read.
 */
namespace BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl
{
    /// <summary>Texts of the data mountain (Datengebirge) implementation.</summary>
    internal static class DatengebirgeImpl_Resources
    {
        public static string KlassifizierungMeasuremtUnits_LayerMetric { get { return "Kartenmaßeinheit"; } }
        public static string KlassifizierungMeasuremtUnits_MeasurementTarget { get { return "Ausgabemaßeinheit"; } }
        public static string WeightingMode_WeightConstant { get { return "Konstant"; } }
        public static string WeightingMode_WeightLinearDegressive { get { return "Linear abnehmend"; } }
        public static string WeightingMode_WeightQuadraticDegressive { get { return "Quadratisch abnehmend"; } }
    }
}
