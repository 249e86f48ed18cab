using BriveVik.Data.Common;

namespace BriveVik.Easymap.Aggregation.Factories
{
    /// <summary>
    /// Externe Herkunft einer Zuordnung: Tabelle mit Von- (Baustein) und Nach-Spalte (Distrikt) und die Art,
    /// wie die Tabelle verwendet wird.
    /// </summary>
    public class ExternalReferenceDef
    {
        public DataSource ExternalDataSource;
        public string ExternalRefFromColumn;
        public string ExternalRefToColumn;
        public CreateSelectedRefTableCopyOps ExternalReferenceAccessMode;
    }
}
