/*
 * Starts in-place renaming of a geographic structure's node in the aggregation tree view. The
 * command is shown only when the document has aggregation plugin state with planning mode switched
 * on. On execution it finds the first aggregation view in the document's node manager and asks
 * that view's explorer to begin label editing for the structure passed to the constructor.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Aggregation.UI;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.UI;
using BriveVik.Maps.Providers;
using System.ComponentModel;

namespace BriveVik.Easymap.Aggregation.Commands
{
    [Category("CopyPasteDelete")]
    [CommandOrdinal(20)]
    [HideInMainMenu]
    class CommandEbeneUmbenennenInTreeview : Command
    {
        private EMDocument m_doc;
        private IGeographicStructure m_cmp;
        public CommandEbeneUmbenennenInTreeview(IGeographicStructure cmp, EMDocument doc)
            : base(Command_Resources.CommandEbeneUmbenennenInTreeviewDesc)
        {
            m_doc = doc;
            m_cmp = cmp;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);

            AggregationPluginState aggregationPluginState = AggregationPluginState.GetAggregationPluginState(m_doc);
			
            // A missing plugin state is treated like planning mode being off, so the command is
            // hidden rather than failing.
            if (aggregationPluginState == null || !aggregationPluginState.DocumentWideProperties.UsePlanungsmodus)
            {
                this.Visible = false;
                return;
            }
         
            this.Visible = true;
        }


        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            // Darstellung holen
            Aggregationsansicht v = m_doc.NodeManager.FindFirstByType<Aggregationsansicht>(false);
            // With no aggregation view, or a view without an explorer, execution does nothing.
            if (v == null)
                return;

            AggregationStructuresExplorer exp = v.Explorer;
            if (exp != null)
                exp.StartLabelEdit(m_cmp);
        }
    }
}
