/*
 * Command that opens the editor of a view in a document. It awaits View.EditAsync with the calling
 * window as the Win32 owner and stores the returned value, cast to CommandResult, as the command's
 * result.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Properties;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.DataManager.Commands
{
    internal class EMViewEditCommand : XamlCommand
    {
        public EMViewEditCommand(EMDocument doc, EMView view) : base(Properties.Resources.CmdEditQuery)
        {
            Document = doc;
            View = view;
        }

        public EMDocument Document { get; private set; }

        public EMView View { get; private set; }

        protected override String GetXamlImageContent()
        {
            return BriveVik.Common.Resources.AbfrageBearbeiten;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Only Document is released after base disposal; View keeps its reference.
            Document = null;
        }

        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            CommandResult = (CommandResult)await View.EditAsync(Document, executeArgs.ExecutionContext.GetCallingWindow().ToWin32());
        }
    }
}
