/*
 * Forces a full garbage collection on demand while a PleaseWait indicator is shown over the parent
 * window; the using block disposes the indicator even if collection throws.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Common.Controls;

using BriveVik.Easymap.App.Doc;


using System;

using System.Windows.Forms;

namespace BriveVik.Easymap.App.Diagnostics.Commands {
	internal class CommandDoGarbageCollection : Command {
		#region Custom Code

		public CommandDoGarbageCollection() : base("Garbage Collection durchführen") {
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs) {
			using(new PleaseWait(executeArgs.GetParentWindow())) {
				GC.Collect();
			}
		}

		#endregion
	}
}
