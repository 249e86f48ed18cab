/*
 * Runs the normal file-open command with the static EMDocument.DefaultSortBindingsAfterRead forced
 * to true. The previous value is restored in a finally block only after the awaited open has
 * finished, whether it succeeds or throws.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;

using BriveVik.Data.Common;

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.MainFormCommands.File;
using System;

namespace BriveVik.Easymap.App.Diagnostics.Commands {
	internal class CommandOpenDocSortBindings : XamlCommand {
		#region Custom Code

		public CommandOpenDocSortBindings() : base("Öffnen (Bindungen sortieren)...") {
		}

		public EMDocument Document { get; set; }

		protected override string GetXamlImageContent() {
			return Resources.OpenFile;
		}

		protected override async System.Threading.Tasks.Task OnExecuteAsync(CommandExecuteArgs executeArgs) {
			if(Document == null) { throw new InvalidOperationException(); }
			MainForm form = Document.MainForm as MainForm;

			// Returns silently if the document's main form is not a MainForm.
			if(form == null) { return; }

			FileOpenCommand opencmd = new FileOpenCommand(null);
			opencmd.Form = form;
			// The previous value is saved so that finally restores it instead of resetting it to
			// false.
			bool bCurrent = EMDocument.DefaultSortBindingsAfterRead;
			EMDocument.DefaultSortBindingsAfterRead = true;
			try
			{
				await opencmd.ExecuteAsync();
			}
			finally {
				EMDocument.DefaultSortBindingsAfterRead = bCurrent;
			}
		}
		#endregion
	}
}
