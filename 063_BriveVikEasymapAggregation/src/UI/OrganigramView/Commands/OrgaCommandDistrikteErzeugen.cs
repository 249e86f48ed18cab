/*
 * Organigram-menu wrapper around CommandDistrikteErzeugen. On every update and every execute it
 * builds a fresh inner command from the tree view's current structure and the document. It lets
 * that command update itself, then mirrors the command's state or forwards execution to it. When
 * the view's structure is not an EMAggregationStructureComponent, the wrapper stays disabled and
 * does nothing.
 */
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using System.Threading.Tasks;
namespace BriveVik.Easymap.Aggregation.UI.OrganigramView.Commands
{
    internal class OrgaCommandDistrikteErzeugen : XamlCommand
    {
        public OrgaCommandDistrikteErzeugen(OrganigrammTreeView tv, EMDocument doc) : base(OrganigramCommands_Resources.GrundbausteineAnzeigen)
        {
            this.m_tv = tv;
            this.Document = doc;
        }

        public EMDocument Document { get; set; }

        /// <summary>
        /// Re-read on each access, so the wrapper follows structure changes in the view. Null when
        /// the structure is absent or of another type.
        /// </summary>
        private EMAggregationStructureComponent Struktur
        {
            get
            {
                var component = this.m_tv.Struktur as EMAggregationStructureComponent;
                return component;
            }
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            // Disabled by default, so a missing structure leaves the item greyed out. In that case
            // Visible, Text and the icon keep their previous values.
            this.Enabled = false;
            if (this.Struktur != null)
            {
                CommandDistrikteErzeugen commandDistrikteErzeugen = new CommandDistrikteErzeugen(this.Struktur, this.Document);
                ((Command)commandDistrikteErzeugen).Update(updateArgs.ExecutionContext);
                this.Enabled = ((Command)commandDistrikteErzeugen).Enabled;
                this.Visible = ((Command)commandDistrikteErzeugen).Visible;
                base.Text = ((Command)commandDistrikteErzeugen).Text;
                base.IconProvider = commandDistrikteErzeugen.IconProvider;
            }
        }

        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            await base.OnExecuteAsync(executeArgs);
            if (Struktur == null)
            {
                return;
            }
            CommandDistrikteErzeugen commandDistrikteErzeugen = new CommandDistrikteErzeugen(Struktur, Document);
            ((Command)commandDistrikteErzeugen).Update(executeArgs.ExecutionContext);
            if (!((Command)commandDistrikteErzeugen).Enabled)
            {
                return;
            }
            await ((Command)commandDistrikteErzeugen).ExecuteAsync(executeArgs.ExecutionContext);
        }

        private OrganigrammTreeView m_tv;
    }
}
