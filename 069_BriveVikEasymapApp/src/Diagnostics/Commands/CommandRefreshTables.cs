/*
 * Calls Reset on every data source of the document's data manager and then on every one in its
 * view manager, while a PleaseWait indicator is shown.
 */
using System;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Common.Controls;

using BriveVik.Data.Common;

using BriveVik.Easymap.App.Doc;


using System.Windows.Forms;

namespace BriveVik.Easymap.App.Diagnostics.Commands {
	internal class CommandRefreshTables : Command {
		#region Properties

		public CommandRefreshTables() : base("Tabellen aktualisieren Ctrl+Shift+F5") { }

		public EMDocument Document { get; set; }

		#endregion
		#region Custom Code
		/// <summary>
		/// Always enabled and visible; the base update is not called.
		/// </summary>
		protected override void OnUpdate(CommandUpdateArgs updateArgs) {
			Enabled = true;
			Visible = true;
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs) {
			using(new PleaseWait(executeArgs.GetParentWindow())) {
				foreach(var ds in this.Document.DataManager.Items.AsIDataSource()) {
					ds.Reset();
				}
				foreach(var vs in this.Document.ViewManager.Items.AsIDataSource()) {
					vs.Reset();
				}
			}
		}
		#endregion
	}
}
