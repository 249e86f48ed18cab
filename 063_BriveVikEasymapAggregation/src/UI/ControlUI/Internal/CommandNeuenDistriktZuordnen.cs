/*
 * Commands that, for a newly added district key, let the user pick or create the key it belongs to
 * in the layers that depend on a structure. CommandNeuenDistriktZuordnenFrei walks each directly
 * dependent layer (filtered by KeineStandorte). For every layer whose reference is ready, writable
 * and has no non-DBNull key yet for Key, it picks a target key and writes it through
 * AssignmentHelper.AssignByFunction. Ctrl takes the layer's NextFreeKey, Shift reuses the
 * remembered LastZuordnungKey, and otherwise a DlgAskZuordnung dialog asks.
 * CommandNeuenDistriktZuordnenHierarch assigns nothing and only computes NextFreeKey for a
 * hierarchical structure from a key of its first dependent layer. A static counter shared by all
 * these commands tracks how deep dialogs are nested so that each level is offset on screen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.UI.Dialogs;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.UI.ControlUI.Internal
{
	/// <summary>
	/// The base constructor gets empty strings, so the command text is set to the concrete type's
	/// full name instead.
	/// </summary>
	abstract class CommandNeuenDistriktZuordnen : Command
	{
		string GetDummyName()
		{
			return this.GetType().FullName.ToString();
		}

		public CommandNeuenDistriktZuordnen(EMDocument doc)
			: base("", "")
		{
			Document = doc;
			Text = GetDummyName();
		}

		public EMDocument Document { get; set; }

		public IGeographicStructure Struktur { get; set; }

		/// <summary>
		/// Subclasses call this first and only add further conditions, so a missing document or
		/// structure, or a postcode structure, disables every variant.
		/// </summary>
		protected virtual bool CalcEnabled()
		{
			if (Document == null || Struktur == null)
				return false;

			EMAggregationStructureComponent emAst = Struktur as EMAggregationStructureComponent;
			if (emAst != null)
			{
				if (emAst.StructureType == AggregationStructure.AggregationStructureTypes.Postleitzahlenstruktur)
					// Postleitzahlenstrukturen können niemals Teil von ursprünglichen Strukturen sein
					return false;

			}

			return true;
		}

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			// Enabled is recomputed on every update; callers such as PointStructureControlUI call
			// Update and then read Enabled before executing.
			Enabled = CalcEnabled();
		}

		/// <summary>
		/// Static, so it is shared by all instances of every subclass and counts the cascading
		/// dialogs currently open. Each StartShowCascadingDialog must be paired with
		/// EndShowCascadingDialog in a finally block, otherwise later dialogs keep a wrong offset.
		/// </summary>
		static int s_nRecursionDepthNextFreeKeyRequested = 0;

		


		/// <summary>
		/// CalcEnabled is checked again at execution time because state can change between the last
		/// update and the execution; executeArgs is not read.
		/// </summary>
		protected bool CancelExecution(CommandExecuteArgs executeArgs)
		{
			if (!CalcEnabled())
			{
				return true;
			}
			return false;
		}

		protected void StartShowCascadingDialog()
        {
			++s_nRecursionDepthNextFreeKeyRequested;
		}

		protected void EndShowCascadingDialog()
        {
			--s_nRecursionDepthNextFreeKeyRequested;
		}

		/// <summary>
		/// If MainForm is not a Form, the dialog keeps its own start position.
		/// </summary>
		protected void SetCascadingDlgLocation(Form fDlg)
        {
			Form dlgParent = Document.MainForm as Form;
			if (dlgParent == null)
				return;

			fDlg.StartPosition = FormStartPosition.Manual;
			Point location = dlgParent.Location;
			location.Offset((dlgParent.Width - fDlg.Width) / 2, (dlgParent.Height - fDlg.Height) / 2);
			// The dialog is centred over the main form, then moved 20 pixels right and down for
			// each nesting level past the first: depth 1 gives no shift, depth 3 gives (40, 40).
			location.Offset(20 * (s_nRecursionDepthNextFreeKeyRequested - 1), 20 * (s_nRecursionDepthNextFreeKeyRequested - 1));
			fDlg.Location = location;
		}
	}

	class CommandNeuenDistriktZuordnenFrei : CommandNeuenDistriktZuordnen
	{
		public CommandNeuenDistriktZuordnenFrei(EMDocument doc)
			: base (doc)
        {}

		public object Key { get; set; }

		/// <summary>
		/// A free assignment needs a real key, and it is refused for structures with hierarchical
		/// keys, which the Hierarch variant handles.
		/// </summary>
		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled())
				return false;

			if (Key == null || Key is System.DBNull)
				return false;

			EMAggregationStructureComponent emAst = Struktur as EMAggregationStructureComponent;
			if (emAst != null)
			{
				if (emAst.IsKeyHierarchisch)
					return false;
			}

			return true;
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			if (CancelExecution(executeArgs))
				return;

			// Without a parent window no dialog can be shown, so nothing is assigned.
			IWin32Window iw32 = executeArgs.GetParentWindow();
			if (iw32 == null)
				return;

			var childs = Struktur.GetDirectDependentLayers(Document.GetAggregationStructureManager().Strukturen).KeineStandorte();

			foreach (var child in childs)
			{
				// Ist ein Layer vorhanden, für den die ID noch nicht zugeordnet ist?
				if (child.Reference != null && child.Reference.Ready)
				{
					IWritableReference wr = child.Reference as IWritableReference;
					// A layer whose reference cannot be written is skipped; later layers are still
					// assigned.
					if (wr == null || !wr.CanModifyReference)
						continue;

					// BelongsTo may return null; if it yields any key other than DBNull, this
					// layer already has an assignment for Key and is skipped.
					IEnumerable<object> enumBelongsToKeys = child.Reference.BelongsTo(Key)?.Cast<object>();
					if (enumBelongsToKeys != null)
					{
						object firstNonDBNullKey = enumBelongsToKeys.FirstOrDefault(obj => !(obj is System.DBNull));
						if (firstNonDBNullKey != null)
							continue;
					}

					// The depth is raised before any dialog and lowered in the finally block, so
					// it stays balanced even when a layer is skipped with continue.
					StartShowCascadingDialog();
					try
					{
						object assignTo = System.DBNull.Value;
						EMAggregationStructureComponent emChild = child as EMAggregationStructureComponent;
						// The last key chosen for this layer is the default target; layers that
						// are not EMAggregationStructureComponent start from DBNull.
						assignTo = emChild != null ? emChild.LastZuordnungKey : DBNull.Value;

						if ((Control.ModifierKeys & Keys.Control) != 0)
						{
							assignTo = child.NextFreeKey;
						}
                        else
                        {
							// With Shift held, the remembered key is used without a dialog, but
							// only while it still exists among the layer's current district keys.
							if ((Control.ModifierKeys & Keys.Shift) != 0 
								&& child.CurrentDistrictKeys.Cast<object>().Contains(assignTo))
							{
								// Shift gedrückt und der letzte Zuordnungsschlüssel ist noch in der Struktur vorhanden:
								// die Zuordnung wird ohne Rückfrage mit diesem Schlüssel vorgenommen.
							}
                            else
                            {
								// Deferred actions stay suspended while the modal dialog is open
								// and are resumed in finally, also when the loop continues on a
								// non-OK result.
								Deferrer.BeginSuspendActions();
								try
								{
									DlgAskZuordnung dlg = new DlgAskZuordnung();
									dlg.PageAskZuordnung.Aggregat = child;
									dlg.PageAskZuordnung.BaseKey = Key;
									dlg.ShowCancelButton = false;
									dlg.PageAskZuordnung.ShowNewDistrictButton = true;
									dlg.ApplyPageDescription = false;
									dlg.Description = dlg.PageAskZuordnung.BasisSindPunkte ? ControlUI_Resources.ZuordnungNachObenFestlegenFuerPunkte : ControlUI_Resources.ZuordnungNachObenFestlegen;
									dlg.PageAskZuordnung.Document = Document;
									SetCascadingDlgLocation(dlg);
									// Any result other than OK leaves this layer unassigned and
									// moves on to the next layer.
									if (dlg.ShowDialog(iw32) != DialogResult.OK)
									{
										continue;
									}
									assignTo = dlg.PageAskZuordnung.GetAggregateKey();
									if (emChild != null)
									{
										// The chosen key is remembered so a later Shift-assignment
										// on this layer can reuse it.
										emChild.LastZuordnungKey = assignTo;
									}
								}
								finally
								{
									Deferrer.EndSuspendActions();
								}
							}
						}

						SetReference(child, assignTo);
					}
					finally
					{
						EndShowCascadingDialog();
					}

				}

			}
		}

		/// <summary>
		/// Selects only base entities whose key equals Key; object.Equals also compares boxed
		/// values and tolerates null.
		/// </summary>
		private bool AssignFilter(object baseKey)
        {
			return object.Equals(baseKey, Key);
		}

		void SetReference(AggregationStructure ast, object assignToKey)
		{
			// One array is built per call and the same instance is returned for every matching
			// base entity, each of which is assigned to assignToKey alone; no progress dialog is
			// used and the work does not run on a background thread.
			object[] assignTo = new object[] { assignToKey };
			AssignmentHelper.AssignByFunction(ast
												, AssignFilter	// baseKey
												, (object baseEntity) => assignTo
												, null	//progressDlg
												, false // backgroundThread
												, Document
				);
		}

	}

	/// <summary>
	/// Hierarchical variant: the caller reads NextFreeKey after execution; it stays unchanged if
	/// the first dependent layer is not an EMAggregationStructureComponent.
	/// </summary>
	class CommandNeuenDistriktZuordnenHierarch : CommandNeuenDistriktZuordnen
	{
		public CommandNeuenDistriktZuordnenHierarch(EMDocument doc)
			: base(doc)
		{ }

		/// <summary>
		/// The cast to EMAggregationStructureComponent in OnExecute depends on this check.
		/// </summary>
		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled())
				return false;

			EMAggregationStructureComponent emAst = Struktur as EMAggregationStructureComponent;
			if (emAst == null)
				return false;

			return true;
		}

		public object NextFreeKey { get; internal set; }

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			if (CancelExecution(executeArgs))
				return;

			// Angezeigt werden jeweils die Schlüssel des ersten untergeordneten Layers! 
			// Denn nur die sind geeignet zum selbsttätigen Zuordnen. Aus diesem Schlüssel wird dann der eigene Schlüssel erzeugt.
			var childs = Struktur.GetDirectDependentLayers(Document.AggregationStructureManager.Strukturen).KeineStandorte();
			EMAggregationStructureComponent emAst = (EMAggregationStructureComponent)Struktur;

			if (childs.Count() == 0)
			{
				// Es gibt kein untergeordnetes Layer mehr, das heißt die nächste ID wird einfach erstmal die kleinste freie.
				NextFreeKey = emAst.GetNextFreeHierarchicalKey(string.Empty, emAst.InformationalHierarchicalKeyLen);
				return;
			}

			// Immer das erste untergeordnete Layer verwenden.
			EMAggregationStructureComponent emAstChild = childs.First() as EMAggregationStructureComponent;
			if (emAstChild == null)
				return;

			if (executeArgs.GetParentWindow() == null)
			{
				// Without a parent window the key is proposed without asking the user.
				NextFreeKey = GetNextKeyProposal(emAst);
				return;
			}

			StartShowCascadingDialog();
			Deferrer.BeginSuspendActions();
			try
			{
				object assignTo = emAst.LastZuordnungKey;

				bool firstAssignment = false;
				do
				{
					if ((Control.ModifierKeys & Keys.Control) != 0 && !firstAssignment)
					{
						// With Ctrl held, the proposal comes from the dependent layer's own stored
						// keys instead of a dialog.
						assignTo = GetNextKeyProposal(emAstChild);
					}
					else
					{
						if ((Control.ModifierKeys & Keys.Shift) == 0                                               // Kein Shift-Drücken 
							|| !emAstChild.CurrentDistrictKeys.Cast<object>().Contains(assignTo)    // Oder der Schlüssel ist nicht mehr vorhanden
							|| firstAssignment)														// Oder es ist die erste Zuordnung
						{
							DlgAskZuordnung dlg = new DlgAskZuordnung();
							dlg.PageAskZuordnung.Aggregat = emAstChild;
							dlg.PageAskZuordnung.BaseKey = null;
							dlg.ShowCancelButton = false;
							dlg.ApplyPageDescription = false;
							dlg.Description = dlg.PageAskZuordnung.BasisSindPunkte ? ControlUI_Resources.ZuordnungNachObenFestlegenFuerPunkte : ControlUI_Resources.ZuordnungNachObenFestlegen;
							dlg.PageAskZuordnung.ShowNewDistrictButton = true;
							dlg.PageAskZuordnung.Document = Document;
							SetCascadingDlgLocation(dlg);

							// The dialog result is not checked; the key on the page is read in any
							// case.
							dlg.ShowDialog(Document.Form);
							assignTo = dlg.PageAskZuordnung.GetAggregateKey();

							emAst.LastZuordnungKey = assignTo;
						}
					}

					int myLen = emAst.InformationalHierarchicalKeyLen;
					int parentLen = emAstChild.InformationalHierarchicalKeyLen;
					// Example: a structure key length of 5 and a dependent-layer length of 2 give
					// diff 3, which is passed with assignTo to GetNextFreeHierarchicalKey.
					int diff = myLen - parentLen; // Um wieviel Stellen soll das neue Layer länger sein als das Layer, dem es gehören soll
					NextFreeKey = emAst.GetNextFreeHierarchicalKey(assignTo, diff);

					// A null result means no free number is left under assignTo; after the warning
					// the loop repeats so another key can be chosen.
					if (NextFreeKey == null)
					{
						string meldung = string.Format(ControlUI_Resources.HinzufuegenNichtMoeglichKeineFreienNummern, emAstChild.GetEntityName(EntityNameArgs.Singular), assignTo, emAst.GetEntityName(EntityNameArgs.Singular));
						MessageBox.Show(Document.Form, meldung, ControlUI_Resources.Zuordnung, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				} while (NextFreeKey == null);
			}
			finally
			{
				Deferrer.EndSuspendActions();
				EndShowCascadingDialog();
			}
		}

		IEnumerable<object> GetUpperKeys(EMAggregationStructureComponent dep)
		{
			// A missing layer yields a single DBNull, so the loop in GetNextKeyProposal still
			// tries once with DBNull as the upper key.
			if (dep == null)
			{
				yield return DBNull.Value;
			}
			else
			{
				foreach (var obj in dep.DistrictPropertyStore.StoredKeys.Cast<object>().Where(c => !(c is System.DBNull)))
					yield return obj;
			}
		}

		

		/// <summary>
		/// Uses the first dependent layer of the given structure without the KeineStandorte filter,
		/// tries its stored keys in order and returns the first free key found. Only if none works
		/// does it fall back to the lowest key of that layer's length, and without a dependent
		/// layer it returns null.
		/// </summary>
		object GetNextKeyProposal(EMAggregationStructureComponent emAst)
		{

			// Wir könnten ja auch ein neues hierarchisch darunterliegendes Layer erstellen (Ich gehe jetzt davon aus, dass auf darüberliegenden Ebenen bisher nur Standorte hängen):
			var child = emAst.GetDirectDependentLayers(Document.AggregationStructureManager.Strukturen).FirstOrDefault() as EMAggregationStructureComponent;
			// With no dependent layer the length counts as 0, so diff becomes the whole key length
			// of emAst.
			int myLen = child == null ? 0 : child.InformationalHierarchicalKeyLen; 
			int parentLen = emAst.InformationalHierarchicalKeyLen;
			int diff = parentLen - myLen; // Um wieviel Stellen soll der neue Schlüssel länger sein als der des untergeordneten Layers

			foreach (var upperKey in GetUpperKeys(child))
			{
				// Suche den kleinsten freien Schlüssel der diesem übergeordneten Layer zuzuordnen ist.
				object suggKey = emAst.GetNextFreeHierarchicalKey(upperKey, diff);
				if (suggKey != null)
				{
					return suggKey;
				}
			}
			if (child == null)
				return null;
			EMAggregationStructureComponent ast = child;
			// Builds the lowest number of the layer's key length: length 3 gives "001", length 1
			// gives "1".
			string snumber = String.Format("{0}1", new String('0', ast.InformationalHierarchicalKeyLen - 1));

			return emAst.GetNextFreeHierarchicalKey(snumber, diff);
		}

	}

}
