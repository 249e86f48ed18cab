/*
 * Opens a two-page dialog that lists the current document's undo entries on the first page and its
 * redo entries on the second. Document must be assigned from outside. OnUpdate enables the command
 * only when Document is set and has at least one undo container, so OnExecute is not reached
 * through the normal command path with a null document.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Undo;
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using Point = System.Drawing.Point;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
	using Maps.Services;
	using Maps.Analysis;
	using Maps.Layout;
	using System.Linq;
	using Drawing;

	internal class CommandShowUndoTree : XamlCommand
	{
		#region construction
		public CommandShowUndoTree()
			: base("Undo-Einträge anzeigen")
		{
		}
		#endregion
		#region XamlCommand overrides
		protected override string GetXamlImageContent()
		{
			return Resources.Info;
		}
		#endregion
		#region public properties
		public EMDocument Document { get; set; }
		#endregion
		#region public methods
		#region XamlCommand overrides
		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			// Only undo containers are counted, so a document whose history holds only redo
			// entries leaves the command disabled.
			Enabled = (Document != null && Document.UndoManager.UndoContainers.Count() > 0);
		}
		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			WizardDialog w = new WizardDialog();

			// Both pages share the same document and differ only in Mode.
			var page = new PageShowUndoTree() { Mode = PageShowUndoTree.Modes.ShowUndo, Document = Document };
			w.Pages.Add(page);
			var page2 = new PageShowUndoTree() { Mode = PageShowUndoTree.Modes.ShowRedo, Document = Document };
			w.Pages.Add(page2);
			w.WizardMode = WizardModes.Wizard;
			w.SetShowCloseOnly();
			w.CaptionXamlImageDefinition = Resources.Undo;
			w.ApplyPageImage = false;
			// The page caption becomes the dialog title, so moving between the undo and redo pages
			// changes the title.
			w.UsePageCaptionAsTitle = true;

			w.Show(executeArgs.GetParentWindow());
		}
		#endregion
		#endregion
	}
}
