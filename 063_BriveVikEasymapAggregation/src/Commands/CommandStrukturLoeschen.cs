/*
 * Deletes the current aggregation sub-structure as a single undo action. With a parent window, it
 * first checks that deletion is permitted and lets DocumentHelper confirm it, then shows a wait
 * indicator; without a window, both checks are skipped. Locks on the structure and all its
 * dependent layers are released before the structure itself is deleted. Base layer holders that no
 * remaining structure refers to are then removed.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.Commands {
	[Category("CopyPasteDelete")]
	[CommandOrdinal(10)]
	[HideInMainMenu]
	public class CommandStrukturLoeschen : AggregationStructureCommand {

		public CommandStrukturLoeschen(EMAggregationStructureComponent astSrc, EMDocument doc) : base(astSrc, doc, Command_Resources.CommandStrukturLoeschenDesc) {
		}

		protected override string GetXamlImageContent() {
			return Resources.Delete;
		}

		private bool PretestCanDelete(IWin32Window parentWindow) {
			if (Struktur.CanDelete)
				return true;
			// A null window means nobody can be told, so a forbidden deletion is refused silently.
			if (parentWindow == null)
				return false;
			MessageBox.Show(parentWindow, Command_Resources.LoeschenInStdEditionNichtMoeglich, SolidCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return false;
		}

		/// <summary>
		/// Löscht die Teilstruktur samt nicht mehr verwendeter Basislayer-Halter
		/// </summary>
		protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs) {
			if (CancelExecution(commandExecuteArgs))
				return;

			var parent = commandExecuteArgs.GetParentWindow();
			if (parent != null) {
				if (!PretestCanDelete(parent))
					return;
				if (!DocumentHelper.CanDeleteComponent(Document, Struktur, Command_Resources.DieTeilstruktur))
					return;
			}

			// A null resource in a using statement is allowed, and in that case nothing is
			// disposed.
			using (parent != null ? new PleaseWait(parent) : null) {
			BeginUndoAction(SolidCaption);
			// Stays true unless every step completes, so EndUndoAction receives true whenever a
			// step throws.
			bool cancelUndo = true;
			try {
				foreach (AggregationStructure varAst in StructuralTree.GetThisAndDependentLayersRecursive(Struktur, AlleStrukturen))
					await varAst.AlleSperrungenAufhebenAsync(Document);
			
				BriveVik.Easymap.App.Doc.DocumentHelper.DeleteComponent(Document, Struktur);
				DeleteUnusedBaseLayerHolders();
				cancelUndo = false;
				return;
			} finally {
				EndUndoAction(cancelUndo);
				}
			}
		}

		private void DeleteUnusedBaseLayerHolders() {
			foreach (ILTComponent item in Document.AggregationStructureManager.Items) {
				BaseLayerHolderComponent baseHolder = item as BaseLayerHolderComponent;
				// The as-cast yields null for items that are not holders, and this check skips
				// them along with deleted holders; a holder is deleted only when no structure's
				// BaseLayer equals its LogicalLayer.
				if (!baseHolder.IsNullOrDeleted()) {
					var used = false;
					foreach (EMAggregationStructureComponent ast in Document.AggregationStructureManager.FindByType<EMAggregationStructureComponent>(false)) {
						if (ast.BaseLayer == baseHolder.LogicalLayer)
							used = true;
					} //next
					if (!used)
						BriveVik.Easymap.App.Doc.DocumentHelper.DeleteComponent(Document, baseHolder);
				}
			} //next
		}
	}
}
