/*
 * Opens the edit dialog of a tour or visit data source and stores its outcome as the command
 * result. The source is given at construction; other kinds of data source leave the command doing
 * nothing.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager;
using CYRINO.Easymap.Tours.Data;
using CYRINO.Easymap.Tours.UI;
using BriveVik.Common.CommandSupport;
using BriveVik.Data.Common;
using CYRINO.XServer.Client;

namespace CYRINO.Easymap.Tours.Commands
{
    internal class EditTourBaseCommand : XamlCommand
    {
        public EditTourBaseCommand(EMDocument doc, EMDataSource view) :
            base(Properties.Resources.cmdEditTour)
        {
            this.Document = doc;
            this.DataSource = view;
        }

        public EMDocument Document { get; private set; }

        public EMDataSource DataSource { get; private set; }

        protected override string GetXamlImageContent()
        {
            return Properties.Resources.Tours;
        }

        /// <summary>
        /// Only the document reference is cleared; DataSource keeps its value after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this.Document = null;
        }

        /// <summary>
        /// Each check is a type test; the edit's result is cast to CommandResult and stored as the
        /// command's result.
        /// </summary>
        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            if (this.DataSource is TourDataSource tableTS)
            {
                // The edit runs modally against the calling window, converted to a Win32 handle.
                this.CommandResult = (CommandResult)await tableTS.EditAsync(this.Document, executeArgs.ExecutionContext.GetCallingWindow().ToWin32());
            }
            if (this.DataSource is VisitDataSource tableV)
            {
                this.CommandResult = (CommandResult)await tableV.EditAsync(this.Document, executeArgs.ExecutionContext.GetCallingWindow().ToWin32());
            }
        }

    }

}
