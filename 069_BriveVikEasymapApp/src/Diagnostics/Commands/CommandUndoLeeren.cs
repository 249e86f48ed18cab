/*
 * Empties the current document's undo history, then purges running objects marked as deleted, and
 * reports the memory freed and the counts. After an optional Yes/No confirmation, OnExecute runs
 * BeginRemove, ClearUndo, RemoveDeletedObjects and AfterRemove in that order. All four steps fill
 * one Statistik instance, which GetReport formats. The confirmation and the report appear only
 * when ShowMessages is true and a parent window exists; otherwise the command runs without asking.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Drawing;
using BriveVik.Undo;
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using Resources = BriveVik.Common.Resources;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
	internal class CommandUndoLeeren : XamlCommand
	{
		#region construction
		public CommandUndoLeeren()
			: base("Rückgängig-Liste leeren")
		{
			// Defaults to confirming and reporting; callers can set ShowMessages to false to run
			// without dialogs.
			ShowMessages = true;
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
		public bool ShowMessages { get; set; }
		#endregion
		#region private classes
		/// <summary>
		/// Collects counters and memory readings across the steps of one run; each execution
		/// creates a new instance.
		/// </summary>
		class Statistik
		{
			public int DeletedUndoItems;

			public int DeletedRunningObjectItems;
			public int RemovedItems;
			public int DisposedItems;

			public long MemoryBefore;
			public long MemoryAfter;
		}
		#endregion
		#region public methods
		#region XamlCommand overrides
		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			// Enabled only when the document has undo containers; a history holding only redo
			// entries keeps the command disabled.
			Enabled = (Document!=null &&  Document.UndoManager.UndoContainers.Count() > 0);
		}
		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			// With no parent window, or with ShowMessages off, clearing proceeds without
			// confirmation.
			if (executeArgs.GetParentWindow() != null && ShowMessages)
			{
				var dr = MessageBox.Show(executeArgs.GetParentWindow(), "Wollen Sie die Rückgängig-Liste leeren? Dadurch kann Speicherplatz freigegeben werden, aber die Option 'Rückgängig' steht nicht mehr zur Verfügung", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (dr != DialogResult.Yes)
				{
					return;
				}
			}

			var s = new Statistik();
			BeginRemove(s);
			ClearUndo(s);
			RemoveDeletedObjects(s);
			AfterRemove(s);
			if (executeArgs.GetParentWindow() != null && ShowMessages)
			{
				MessageBox.Show(executeArgs.GetParentWindow(), GetReport(s), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		#endregion
		#endregion
		#region private methods
		private void BeginRemove(Statistik s)
		{
			// GetTotalMemory(true) collects before measuring, so the baseline leaves out garbage
			// that is already unreachable.
			s.MemoryBefore = GC.GetTotalMemory(true);
		}
		private void AfterRemove(Statistik s)
		{
			// An extra full collection comes before the forced measurement, so objects released by
			// the purge show up as freed.
			GC.Collect();
			s.MemoryAfter = GC.GetTotalMemory(true);
		}
		private void ClearUndo(Statistik s)
		{
			// Counted before Clear, because the count afterwards would reflect the emptied list.
			s.DeletedUndoItems = Document.UndoManager.UndoContainers.Count;
			Document.UndoManager.Clear();
		}
		/// <summary>
		/// Lazy filter over the running table; callers must materialize it before removing entries.
		/// </summary>
		private System.Collections.Generic.IEnumerable<ILTComponent> GetObjectsForDelete()
		{
			foreach (var o in Document.RunningObjectTable)
			{
				if (o.Deleted)
				{
					yield return o;
				}
			}
		}

		/// <summary>
		/// Runs passes until one finds no deleted object, so entries still or newly marked Deleted
		/// after a pass are handled by the next. A pass that removed anything always triggers one
		/// more pass. If every deleted object is caught in the first pass, that makes two passes.
		/// </summary>
		private void RemoveDeletedObjects(Statistik s)
		{
			bool repeat;
			do
			{
				repeat = false;
				// ToArray snapshots the candidates, so removing from the running table does not
				// alter the sequence being walked.
				foreach (var o in GetObjectsForDelete().ToArray())
				{
					Document.RunningObjectTable.RemoveItem(o, EventArgs.Empty);
					s.DeletedRunningObjectItems++;
					repeat = true;
					// The object is also taken out of its root container's Items when found there.
					// A missing container or item is skipped and not counted.
					var view = Factories.Kopieren.CopyHelper.GetRootContainer(o, Document);
					if (view != null)
					{
						if (view.Items.Contains(o))
						{
							view.Items.Remove(o);
							s.RemovedItems++;
						}
					}
					if (o != null)
					{
						o.Dispose();
						s.DisposedItems++;
					}
				}
			} while (repeat);
		}
		private string GetReport(Statistik s)
		{
			string text = "Rückgängig-Liste wurde geleert.\nSpeicher:\nVorher: {0}\nNachher: {1},\nFreigegeben:{2}\nObjekte:\nGelöschte Undo-Einträge:{3}\nGelöschte Objekte:{4}\n  davon aus Listen entfernt:{5}\n   davon disposed:{6}";
			// Freed memory is Before minus After and is negative if the heap grew; for example,
			// 50,000,000 before and 42,000,000 after reports 8,000,000 freed.
			string ausgabe = string.Format(text, s.MemoryBefore, s.MemoryAfter, s.MemoryBefore - s.MemoryAfter, s.DeletedUndoItems, s.DeletedRunningObjectItems, s.RemovedItems, s.DisposedItems);
			return ausgabe;
		}
		#endregion
	}
}
