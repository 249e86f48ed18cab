/*
 * Changes the number of digits in the hierarchical keys of the command's structure, and of every
 * aggregation structure beneath it, by one shared difference. CheckExecutionAllowed checks
 * NewKeyLen, which must be set first, against the current length and against the first direct
 * dependent layer. OnExecute repeats that check, snapshots every non-deleted structure's old
 * length, raises the lengths with undo entries, then walks the layers resizing keys through their
 * HierarchicalKeyBindings. All of this runs in one undo action with key synchronization disabled,
 * and progress goes out through ProgressChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;

using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;

using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Common.ComponentModel;

using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Common;
using BriveVik.Maps.Providers;
using ProgressHelper = BriveVik.Common.Interfaces.ProgressHelper;

namespace BriveVik.Easymap.Aggregation.Commands
{
	/// <summary>
	/// Portioniert Hierarchiestrukturen um.
	/// Ändert die Anzahl der Stellen in allen hierarchischen Schlüsseln, wenn die Schlüssel geeignet sind.
	/// </summary>
	internal class CommandHierarchischeSchluessellaengeAendern : AggregationStructureCommand, IProgressReporter
	{
		/// <summary>
		/// Target key length. It stays 0 until set, and 0 is refused by CheckExecutionAllowed
		/// through the NewKeyLen &lt;= 1 rule.
		/// </summary>
		private int m_newKeyLen;

		static public new string DefaultName
		{
			get
			{
				return typeof(CommandHierarchischeSchluessellaengeAendern).FullName;
			}
		}

		public CommandHierarchischeSchluessellaengeAendern(EMAggregationStructureComponent astSrc, EMDocument doc)
			: base(astSrc, doc, ToCmdName(Command_Resources.Kat_Struktur, Command_Resources.CommandHierarchischeSchluessellaengeAendernDesc))
		{
			// Created here so that the Fire calls in OnExecute always have an event object to
			// call.
			ProgressChanged = new WeakEvent<ProgressEventHandler>();
		}

		protected override bool CalcEnabled
		{
			get
			{
				if (Struktur == null || Struktur.IsKeyHierarchisch == false)
					return false;

				return base.CalcEnabled;
			}
		}

		protected override bool CalcVisible
		{
			get
			{
				return false;
			}
		}

		public int NewKeyLen
		{
			get { return m_newKeyLen; }
			set { m_newKeyLen = value; }
		}

		/// <summary>
		/// True when no direct dependent layer is left after filtering with KeineStandorte.
		/// </summary>
		private bool IsGroebsteEbene(AggregationStructure ast)
		{
			AggregationStructure groebste = StructuralTree.KeineStandorte(StructuralTree.GetDirectDependentLayers(ast, Document.AggregationStructureManager.Strukturen)).FirstOrDefault();

			return groebste == null;
		}

		private HierarchicalKeyBinding GetUpwardHierarchicalKeyBinding(AggregationStructure ast)
		{
			// Takes the first binding found by FindTo for this structure's name, or null when
			// there is none or it is not a HierarchicalKeyBinding; the downward variant does the
			// same with FindFrom.
			HierarchicalKeyBinding hkb = Document.DataBindingManager.FindTo(ast.Name, typeof(HierarchicalKeyBinding)).FirstOrDefault() as HierarchicalKeyBinding;

			return hkb;
		}

		private HierarchicalKeyBinding GetDownwardHierarchicalKeyBinding(AggregationStructure ast)
		{
			HierarchicalKeyBinding hkb = Document.DataBindingManager.FindFrom(ast.Name, typeof(HierarchicalKeyBinding)).FirstOrDefault() as HierarchicalKeyBinding;

			return hkb;
		}

		/// <summary>
		/// Checks whether the command may be executed
		/// </summary>
		/// <param name="reason">The reason if the execution will not be allowed</param>
		/// <returns>True if execution is allowed otherwise false</returns>
		public bool CheckExecutionAllowed(ref string reason)
		{
			// Reset first, so every refusal without a message leaves reason null, which OnExecute
			// treats as a silent abort.
			reason = null;

			if (Enabled == false)
				return false;

			EMAggregationStructureComponent ast = Struktur;

			if (ast == null)
				return false;

			int informationalLenChangeLen = NewKeyLen - ast.InformationalHierarchicalKeyLen;
			if (informationalLenChangeLen == 0)
				return false;

			if (NewKeyLen <= 1)
			{
				reason = Command_Resources.HierSchluessellaengeAendern_Err1;
				return false;
			}

			EMAggregationStructureComponent groebste = StructuralTree.KeineStandorte(StructuralTree.GetDirectDependentLayers(ast, Document.AggregationStructureManager.Strukturen)).FirstOrDefault() as EMAggregationStructureComponent;

			// The new length must exceed the first dependent layer's length. Example: that layer
			// has length 4, so NewKeyLen 4 is refused and the message offers 5 as the minimum,
			// while NewKeyLen 5 passes.
			if (groebste != null && groebste.InformationalHierarchicalKeyLen >= NewKeyLen)
			{
				reason = String.Format(Command_Resources.HierSchluessellaengeAendern_Err2, groebste.InformationalHierarchicalKeyLen + 1, groebste.GetEntityName(EntityNameArgs.Shortest), ast.GetEntityName(EntityNameArgs.Shortest));
				return false;
			}

			return true;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs))
				return;

			string reason = null;

			// A refusal with a reason becomes an ArgumentException before any undo action or
			// progress hookup exists.
			if (CheckExecutionAllowed(ref reason) == false)
			{
				if (reason != null)
					throw new ArgumentException(reason);
				else
					return;
			}

			EMAggregationStructureComponent ast = Struktur;
			int informationalLenDiff = NewKeyLen - ast.InformationalHierarchicalKeyLen;

			string actionCaption = string.Format(Command_Resources.HierSchluessellaengeAendern_Msg1, ast.Caption, ast.InformationalHierarchicalKeyLen, NewKeyLen);
			ProgressEventArgs pea = new ProgressEventArgs(this, actionCaption);
			this.BeginUndoAction(actionCaption);

			this.ConnectProgess(this);
			try
			{
				ComplexActionWrapper caw = new ComplexActionWrapper(Document);
				caw.DisableHierarchicalKeySynchronization = true;
				caw.BeforeMultiAssign();

				try
				{
					// Snapshot taken before anything changes, because the ResizeKeys calls below
					// need each structure's old length and the next loop overwrites the lengths.
					Dictionary<AggregationStructure, int> oldLens = new Dictionary<AggregationStructure, int>();

					foreach (EMAggregationStructureComponent item in StructuralTree.KeineGeloeschten(Document.AggregationStructureManager.Strukturen).Cast<EMAggregationStructureComponent>())
						oldLens[item] = item.InformationalHierarchicalKeyLen;

					foreach (EMAggregationStructureComponent item in StructuralTree.NurAggregatstrukturen(StructuralTree.GetThisAndBaseLayersRecursive(Struktur)).Cast<EMAggregationStructureComponent>())
					{
						// Every structure gets the same difference. Example: lengths 6 and 4, with
						// a change from 6 to 8, become 8 and 6.
						AddPropertyChangeUndo(item, "InformationalHierarchicalKeyLen", item.InformationalHierarchicalKeyLen, item.InformationalHierarchicalKeyLen + informationalLenDiff);
						item.InformationalHierarchicalKeyLen += informationalLenDiff;
					}

					IEnumerable<AggregationStructure> structuralTreeLayers = StructuralTree.NurAggregatstrukturen(StructuralTree.GetThisAndBaseLayersRecursive(Struktur)).Reverse();
					IEnumerable<EMAggregationStructureComponent> layers = StructuralTree.KeineStandorte(structuralTreeLayers).Cast<EMAggregationStructureComponent>();

					// One progress slot per layer, plus one for the second interval that the
					// Struktur branch uses. Example: 3 layers give 25 percent per slot.
					float prozPerAst = 100f / (layers.Count() + 1);
					int astNr = 0;

					foreach (EMAggregationStructureComponent ast2 in layers)
					{
						pea.Percent = astNr * prozPerAst;
						pea.Text = string.Format(Command_Resources.HierSchluessellaengeAendern_Progress_LaengenAnpassen, ast2.Caption);
						ProgressChanged.Fire(this, pea);

						ProgressHelper.ProgressDelegator ph = new ProgressHelper.ProgressDelegator(this, pea);
						ph.ProzentIntervall = new ProgressHelper.ProzentIntervall(astNr * prozPerAst, ++astNr * prozPerAst);
						if (ast2 == Struktur)
						{
							EMAggregationStructureComponent groebste = StructuralTree.KeineStandorte(StructuralTree.GetDirectDependentLayers(ast2, Document.AggregationStructureManager.Strukturen)).FirstOrDefault() as EMAggregationStructureComponent;

							if (groebste == null)
							{
								// With no dependent layer to align with, the static overload
								// resizes the keys without a second structure.
								HierarchicalKeyBinding.ResizeKeys(ast2, groebste, HierarchicalKeyBinding.CutSides.CutRight, '0');
							}
							else
							{
								HierarchicalKeyBinding hkb = GetUpwardHierarchicalKeyBinding(ast2);
								TraceHelper.Assert(hkb != null);
								if (hkb != null)
								{
									hkb.ResizeKeys(oldLens[ast2], oldLens[groebste]);
									// ThrowException mode lets a failed check escape; a
									// HierarchicalKeyException is caught below and ends in a
									// rollback.
									hkb.RunIntegrityCheck(HierarchicalKeyBinding.IntegrityOptions.SyncReferenceToKey, HierarchicalKeyBinding.ErrorResolutionModes.ThrowException, ph);
								}
							}

							ph.ProzentIntervall = new ProgressHelper.ProzentIntervall(astNr * prozPerAst, ++astNr * prozPerAst);
						}

						// Every layer, Struktur included, also resizes its downward binding,
						// taking both old lengths from the snapshot.
						HierarchicalKeyBinding hkb2 = GetDownwardHierarchicalKeyBinding(ast2);
						if (hkb2 != null)
						{
							hkb2.ResizeKeys(oldLens[hkb2.BaseStructure], oldLens[ast2]);
							hkb2.RunIntegrityCheck(HierarchicalKeyBinding.IntegrityOptions.SyncReferenceToKey, HierarchicalKeyBinding.ErrorResolutionModes.ThrowException, ph);
						}
					}

					pea.Percent = 100;
					pea.Text = Command_Resources.HierSchluessellaengeAendern_Progress_TabellenAktualisieren;
				}
				finally
				{
					// In finally, so BeforeMultiAssign is paired with AfterMultiAssign even when a
					// resize throws.
					caw.AfterMultiAssign();
				}

				// The finished notification is fired only on the success path.
				pea.Finished = true;
				ProgressChanged.Fire(this, pea);
			}
			catch (HierarchicalKeyException hkex)
			{
				string msg = String.Format(Command_Resources.HierSchluessellaengeAendern_Err3, hkex.Message); ;

				if (commandExecuteArgs.GetParentWindow() != null)
				{
					MessageBox.Show(commandExecuteArgs.GetParentWindow(), msg, SolidCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				// The warning needs a parent window, but the rollback happens either way.
				RollbackByLastUndo();
			}
			finally
			{
				// Runs on every path; exceptions other than HierarchicalKeyException still
				// propagate once the undo action is closed.
				this.DisconnectProgess(this);
				EndUndoAction(false);
			}
		}

		#region IProgressReporter Members

		public WeakEvent<ProgressEventHandler> ProgressChanged
		{
			get;
			set;
		}

		#endregion
	}
}
