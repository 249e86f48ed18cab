using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    /// Löscht die Standorte der Standortebene, denen nichts zugeordnet ist und die nicht gegen
    /// Löschen gesperrt sind (die leeren Distrikte einer Standortebene).
    /// </summary>
    [CommandOrdinal(61)]
    [Category(Command_Resources.Kat_Bearbeiten_Standorte)]
    internal class CommandNichtZugeordneteStandorteLoeschen : CommandLeereDistrikteLoeschen
    {
        public CommandNichtZugeordneteStandorteLoeschen(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandNichtZugeordneteStandorteLoeschenDesc)
        {
        }
    }
}
