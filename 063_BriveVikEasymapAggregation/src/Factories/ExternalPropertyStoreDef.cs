using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;

namespace BriveVik.Easymap.Aggregation.Factories
{
    /// <summary>
    /// Externe Herkunft der Distriktdaten: Tabelle mit Schlüsselspalte und optionalen Spalten für Namen,
    /// Füllung und Gewicht, der Geocoder für die Standortpositionen und die Art, wie die Tabelle verwendet
    /// wird. Eine null-Spalte bedeutet, dass die Angabe fehlt.
    /// </summary>
    public class ExternalPropertyStoreDef
    {
        public DataSource ExternalDataSource;
        public string ExternalKeyColumn;
        public string ExternalNameColumn;
        public string ExternalFillColumn;
        public string ExternalWeightColumn;
        public IGeocoderComponent LocationPositionGeocoder;
        public CreateSelectedPropertyStoreCopyOps ExternalPropertyStoreAccessMode = CreateSelectedPropertyStoreCopyOps.DirectUse;
    }
}
