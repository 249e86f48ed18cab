/*
 * Insert-menu command (ordinal 501) that shows the new-map dialog for the current document and, on
 * OK, inserts the map built by the dialog's factory into the drawing surface of the active page's
 * map container. A cancelled dialog, a missing factory or a surface the factory refuses each end
 * the command without changes.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Services;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.MainFormCommands.Insert
{
    [CommandOrdinal(501), Category("Insert\\First")]
    class InsertMapCommand : MainFormCommand
    {
        public InsertMapCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.InsertMapCommand)
        {
        }

        protected override string GetXamlImageContent()
        {
            return Resources.NeueKarte;
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            var newMap = new Dialogs.NeueKarteDlg() { Document = this.Document };

            try
            {
                if (newMap.ShowDialog(commandExecuteArgs.GetParentWindow()) != DialogResult.OK)
                    return;

                var factory = newMap.GetFactory();

                if (factory == null)
                    return;

                if (factory.CanInsertInto(this.Document.ActivePage.MapContainer.Zeichenflaeche))
                {
                    // PleaseWait wraps only the creation step, so the wait indicator on the
                    // document form ends before the telemetry entry is written.
                    using (new System.Windows.Forms.PleaseWait(this.Document.Form))
                    {
                        factory.CreateAndInsert(this.Document.ActivePage.MapContainer.Zeichenflaeche);
                    }
                    Telemetry.LogAction("KarteEinfügen:Menü_NeueKarte");
                }
            }
            finally
            {
                // The finally block runs on every exit, including the early returns, and clears
                // the dialog's Document link before disposing the dialog.
                newMap.Document = null;
                newMap.Dispose();
            }
        }
    }
}
