/*
 * Switches a structure's data source reference between allowing and forbidding multiple
 * assignments. The caller sets NewUseMehrfachzuordnung, may call AskExecute for confirmation, and
 * then executes. The command is hidden, and it is enabled only for structures without a
 * hierarchical key when the document-wide properties allow the change. Execution records undo
 * entries for the changed flags, adjusts the invariant data source, recreates affected base data
 * views and re-associates tables inside a ComplexActionWrapper bracket. On an exception it reports
 * the error when a window exists and rolls back by the last undo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.Data;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.Aggregation.Components;

namespace BriveVik.Easymap.Aggregation.Commands
{
	internal class CommandUseMehrfachzuordnungAendern : AggregationStructureCommand, IProgressReporter
	{
		/// <summary>
		/// Fired at most once per execution, after success, with Finished set; a failed run does
		/// not fire it.
		/// </summary>
		public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

		public static String DefaultName
		  => typeof(CommandUseMehrfachzuordnungAendern).FullName;

		public CommandUseMehrfachzuordnungAendern(EMAggregationStructureComponent astSrc, Easymap.App.Doc.EMDocument doc) : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Struktur, Command_Resources.cmdMehrfachzuordnungaendern))
		{
			ProgressChanged = new WeakEvent<ProgressEventHandler>();
		}

		protected override bool CalcEnabled
		{
			get
			{
				if (null == Struktur || Struktur.IsKeyHierarchisch)
					return false;
				AggregationDocWideProperties aggregationProps = Document.GetAggregationState().DocumentWideProperties;
				return aggregationProps.AllowChangeMehrfachzuordnungMode;
			}
		}

		protected override bool CalcVisible
		{
			get
			{
				return false;
			}
		}

		private bool m_newUseMehrfachzuordnung;
		public bool NewUseMehrfachzuordnung
		{
			get
			{
				return m_newUseMehrfachzuordnung;
			}
			set
			{
				m_newUseMehrfachzuordnung = value;
			}
		}

		public bool CheckExecutionAllowed(ref String reason)
		{
			// The reason is always reset to null, so a disabled command makes OnExecute return
			// quietly instead of throwing.
			reason = null;
			if (!Enabled)
				return false;

			return true;
		}

		private static bool MustDelete(ILTComponent c)
		{
			return c is Easymap.App.DataManager.EMView;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs))
				return;

			string reason = null;
			if (!CheckExecutionAllowed(ref reason))
			{
				if (reason != null)
					throw new ArgumentException(reason);
				return;
			}

			// Muss immer ein EMDataSourceReference sein. Nur diese werden in den GUI-Elementen angezeigt.
			var ds = Struktur.Reference as EMDataSourceReference;

			// Returns before BeginUndoAction, so an unchanged value leaves no undo entry.
			if (ds.UseMultiAssignment == NewUseMehrfachzuordnung)
				return;

			var undo = string.Format(Command_Resources.undoMehrfachzuordnung, Struktur.BaseLayer.GetDisplayCaption(), Struktur.GetDisplayCaption());
			var progress = new ProgressEventArgs(this, undo);
			BeginUndoAction(undo);
			ConnectProgess(this);

			try
			{
				var c = new ComplexActionWrapper(Document);
				c.RunIntegrityChecksAfterwards = true;
				c.BeforeMultiAssign();
				try
				{
					var views = new List<DynamicBasisdatenView>(); // DynamicBasisdatenView's must be recalculated before CommandTabelleHervorheben.AutoAssociateTables is called
					var unassociateDoomedViews = new List<ILTComponent>();
					// Views are selected before the flag changes. A view qualifies when the
					// structure it was created for matches the base layer per BaseLayerComparer,
					// or, with InsertZuordnungenRecursive set, when that structure is a base of
					// this structure.
					foreach (DynamicBasisdatenView view in Document.ViewManager.FindByType<DynamicBasisdatenView>(false))
					{
						var v = view.Properties == null ? null : view.Properties.GetCreatedForStructure(Document) as IGeographicStructure;
						if (null != v)
						{
							bool soll = BaseLayerComparer.Instance.Equals(v, Struktur.BaseLayer);
							soll |= view.Properties.InsertZuordnungenRecursive && StructuralTree.IsBaseOf(v, Struktur);
							if (soll)
							{
								views.Add(view);
							}
						}
					}

					AddPropertyChangeUndo(ds, "UseMultiAssignment", ds.UseMultiAssignment, NewUseMehrfachzuordnung);
					ds.UseMultiAssignment = NewUseMehrfachzuordnung;

					// only do this if it already is different and will be changed
					// because it will cause a change on the ZuordnungenProp in the RegXData if it changes
					bool oto = !ds.UseMultiAssignment && Struktur.StructureType == AggregationStructure.AggregationStructureTypes.YY;
					if (oto != ds.UseOneToOneAssignment)
					{
						AddPropertyChangeUndo(ds, "UseOneToOneAssignment", ds.UseOneToOneAssignment, oto);
						ds.UseOneToOneAssignment = oto;
					}

					var invariant = ds.InvariantDataSource as AggInvariantReferenceDataSource;
					if (null != invariant)
					{
						// Rows may be added to or removed from the invariant data source only
						// while multi-assignment is allowed.
						invariant.SetAllowNew(ds.UseMultiAssignment);
						invariant.SetAllowRemove(ds.UseMultiAssignment);
					}
					//   Below: Tables need to be Reassociated for self-assigned Basisdaten tables
					progress.Percent = 100;
					progress.Text = Command_Resources.HierSchluessellaengeAendern_Progress_TabellenAktualisieren; ;

					foreach (DynamicBasisdatenView view in views)
					{
						if (null != view)
							view.RecreateDelayed();
					}

					CommandTabelleHervorheben.AutoAssociateTables(Document, Struktur);
					CommandTabelleHervorheben.AutoAssociateTables(Document, Struktur.BaseLayer);
				}
				finally
				{
					// Runs even when an inner step throws, before the outer catch rolls back.
					c.AfterMultiAssign();
				}

				progress.Finished = true;
				ProgressChanged.Fire(this, progress);
			}
			catch (Exception ex)
			{
				// The exception is formatted into the message; the dialog needs a parent window,
				// but the rollback happens either way.
				var mAendernFailed = string.Format(Command_Resources.errPropMehrfachzuordnung, ex);
				if (commandExecuteArgs.GetParentWindow() != null)
					MessageBox.Show(commandExecuteArgs.GetParentWindow(), mAendernFailed, SolidCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				RollbackByLastUndo(); // Rolls back CommandUseMehrfachzuordnungAendern, Baselayer MM-Sperren etc.
			}
			finally
			{
				DisconnectProgess(this);
				// Runs after success or rollback alike, closing the undo action with false.
				EndUndoAction(false);
			}
		}

		public bool HatMehrfachzuordnung()
		{
			foreach (ILayerElement e in Struktur.BaseLayer.Elements)
				if (Struktur.Reference.BelongsTo(e.Key).Cast<object>().Count() > 1)
					return true;
			return false;
		}

		public bool AskExecute(IWin32Window owner)
		{
			// Allowing multi-assignment, or forbidding it when no element has several assignments,
			// needs no prompt; otherwise only a Yes answer returns true, with No as the default
			// button.
			if (NewUseMehrfachzuordnung)
				return true;

			if (!HatMehrfachzuordnung())
				return true;

			var text = string.Format(Command_Resources.MsgAskMehrfachzuordnungenVerbietenVorBefehlsausfuehrung, Struktur.BaseLayer.GetEntityName(EntityNameArgs.Zuordnungstabelle), Struktur.GetEntityName(EntityNameArgs.Zuordnungstabelle));
			return MessageBox.Show(owner, text, Command_Resources.MehrfachzuordnungVerbieten, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
		}
	}
}
