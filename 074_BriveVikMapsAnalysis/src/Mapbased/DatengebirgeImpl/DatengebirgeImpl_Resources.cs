namespace BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl
{
    /// <summary>Texts of the data mountain (Datengebirge) implementation.</summary>
    internal static class DatengebirgeImpl_Resources
    {
        public static string KlassifizierungMeasuremtUnits_LayerMetric { get { return "Kartenmaßeinheit"; } }
        public static string KlassifizierungMeasuremtUnits_MeasurementTarget { get { return "Ausgabemaßeinheit"; } }
    }
}
