/*
 * Switches every structure in the partial structure (Teilstruktur) of the command's structure over
 * to CommandInternalFuerFreieSchlusselLaden. GetInTeilstruktur gathers the base layers and
 * dependent layers, and AskShouldExecute lists them for the user to confirm. OnExecuteAsync first
 * suspends each structure's HierarchicalKeyBinding, recording a SuspendHKBUndo so that undo
 * resumes it, and then runs the internal command on each structure in dependency order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;

using BriveVik.Common.Logging;

using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Components;


using BriveVik.Easymap.App.Doc;

using BriveVik.Maps.Aggregation.Physical;

using BriveVik.Common.ComponentModel;

using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Undo;
using System.Threading.Tasks;

namespace BriveVik.Easymap.Aggregation.Commands
{
	internal class CommandSchluesseltypAendern : AggregationStructureCommand
	{
		private bool m_newIsHierarchisch;

		static public new string DefaultName
		{
			get
			{
				return typeof(CommandSchluesseltypAendern).FullName;
			}
		}

		public CommandSchluesseltypAendern(EMAggregationStructureComponent astSrc, EMDocument doc)
			: base(astSrc, doc, "Aufbau der Nummern ändern")
		{
		}

		protected override bool CalcEnabled
		{
			get
			{
				if (Struktur == null)
					return false;

				// Hierarchical mode is refused for a structure whose
				// InformationalHierarchicalKeyLen is negative.
				if (Struktur.InformationalHierarchicalKeyLen < 0 && NewIsHierarchisch)
					return false;

				return true;
			}
		}

		protected override bool CalcVisible
		{
			get
			{
				return false;
			}
		}

		public bool NewIsHierarchisch
		{
			get { return m_newIsHierarchisch; }
			set { m_newIsHierarchisch = value; }
		}

		internal bool AskShouldExecute(IWin32Window owner)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(Command_Resources.MsgWarnungNurKompletteTeilstrukturUmgestellt);
			sb.Append(":");

			foreach (EMAggregationStructureComponent ast in GetInTeilstruktur())
			{
				sb.Append("\n• ");
				sb.Append(ast.Caption);
			}

			sb.Append("\n");
			sb.Append(Command_Resources.MsgUmgestelltTeilstrukturNichtZurueckstellbar);

			// Returns true only when the user confirms the bullet list of captions with OK.
			return MessageBox.Show(owner, sb.ToString(), SolidCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
		}

		private IEnumerable<AggregationStructure> GetInTeilstruktur()
		{
			IEnumerable<AggregationStructure> upwardAggStructs = StructuralTree.GetBaseLayersRecursive(Struktur).Where(gs => gs is AggregationStructure).Cast<AggregationStructure>();
			IEnumerable<AggregationStructure> downwardStructOrderedUpward = StructuralTree.GetThisAndDependentLayersRecursive(Struktur, Document.AggregationStructureManager.Strukturen);
			// Base layers and dependent layers are merged, and deleted, read-only and Standorte
			// layers are removed; Distinct drops a structure reached from both sides.
			IEnumerable<AggregationStructure> entireStruct = StructuralTree.KeineStandorte(StructuralTree.KeineReadOnly(StructuralTree.KeineGeloeschten(upwardAggStructs.Union(downwardStructOrderedUpward)))).Distinct();
			IEnumerable<AggregationStructure> entireStructInDependencyOrder = StructuralTree.GetInDependencyOrder(entireStruct);

			// ToArray fixes the result, so callers enumerate one computed list; each call still
			// recomputes it from the current tree.
			return entireStructInDependencyOrder.ToArray();
		}


		private void SuspendHierarchicalKeyChecks()
		{
			foreach (EMAggregationStructureComponent ast in GetInTeilstruktur())
			{
				HierarchicalKeyBinding hkb = HierarchicalKeyBinding.Find(Document, ast);

				if (hkb != null)
				{
					hkb.Suspend();
					// The undo entry is added after Suspend, so undoing resumes exactly the
					// bindings that were suspended.
					Document.UndoManager.AddUndoDirect(new SuspendHKBUndo(hkb));
				}
			}
		}

		protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs))
				return;

			SuspendHierarchicalKeyChecks();

			foreach (AggregationStructure ast in GetInTeilstruktur())
			{
				EMAggregationStructureComponent asc = ast as EMAggregationStructureComponent;

				CommandInternalFuerFreieSchlusselLaden cmd = new CommandInternalFuerFreieSchlusselLaden(asc, Document);
				// Awaited one at a time, so each structure finishes before the next one in
				// dependency order starts.
				await cmd.ExecuteAsync(commandExecuteArgs.ExecutionContext);
			}
		}



		private class SuspendHKBUndo : IUndo, IDisposable
		{
			private HierarchicalKeyBinding m_hkb;

			public SuspendHKBUndo(HierarchicalKeyBinding hkb)
			{
				m_hkb = hkb;
			}

			public void DoUndo()
			{
				m_hkb.Resume();
			}

			public void DoRedo()
			{
				m_hkb.Suspend();
			}

			public void Dispose()
			{
				// After Dispose the binding reference is gone, so the entry must not be undone or
				// redone afterwards.
				m_hkb = null;
			}
		}
	}
}
