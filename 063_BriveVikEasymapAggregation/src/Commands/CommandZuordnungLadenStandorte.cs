/*
 * Loads location assignments with the behaviour of the base assignment-loading command. It differs
 * only in the toolbar image it supplies and in being ordered first in its edit category.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using System.ComponentModel;

namespace BriveVik.Easymap.Aggregation.Commands
{
    [Category("04n_Bearbeiten_StandorteZuordnungen")]
    [CommandOrdinal(1)]
    public class CommandZuordnungLadenStandorte : CommandZuordnungLaden
    {
        public CommandZuordnungLadenStandorte(EMAggregationStructureComponent astSrc, EMDocument doc) : base(astSrc, doc)
        {
        }


        protected override string GetXamlImageContent()
        {
            return Command_Resources.StandorteZuordnungLaden;
        }
    }


   
}
