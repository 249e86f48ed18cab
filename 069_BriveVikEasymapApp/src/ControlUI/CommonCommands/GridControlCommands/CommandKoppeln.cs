/*
 * A grid command that opens the coupling dialog for the document and the grid through
 * KopplungHelper. It is enabled only when the base conditions hold and a document has been set
 * through IEMDocumentProperty.
 */
#region Using

using BriveVik.Common;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Easymap.Controls.GridControl.Commands;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls.GridControl;

#endregion

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.GridControlCommands
{
    public class CommandKoppeln : GridControlCommand, IEMDocumentProperty
    {

        public CommandKoppeln(IContainer? c) : base(c, ControlUI_GridControlUI_Resources.TabelleUndKarteKoppeln)
        {
        }

        public EMDocument Document { get; set; }

        protected override string GetXamlImageContent()
        {
            return global::BriveVik.Common.Resources.TabelleKarteKoppeln;
        }

        protected override bool CalcEnabled()
        {
            return base.CalcEnabled() && Document != null!;
        }

        /// <summary>
        /// Visibility is not recalculated; the command keeps whatever Visible value was last set.
        /// </summary>
        protected override bool CalcVisible()
        {
            return Visible;
        }

        protected override void OnExecute(GridControl gridControl)
        {
            // With no document or grid, execution returns silently, which covers the case where
            // the command is run while disabled.
            if (Document == null || gridControl == null!) return;
            KopplungHelper.ShowKopplungsDialog(Document, gridControl);
        }

    }

}
