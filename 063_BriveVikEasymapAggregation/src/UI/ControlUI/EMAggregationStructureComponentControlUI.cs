/*
 * Connects one aggregation structure component to the document's UI layer. Bind registers a
 * command set that depends on the structure type and subscribes to the component's events and to
 * its property store, reference and integrity logs. It also keeps a stack of ComplexActionWrapper
 * objects that pairs the Before and After events of automatic reference updates and district
 * deletions. The AllowChanges rules decide whether edits to districts, keys and references go
 * ahead or are cancelled with a reason. Caption and entity-name changes are carried over to the
 * invariant data source tables, the layers and the grid captions, and other property changes are
 * recorded as undo steps. When the document's async data bind finishes, the bind is marked
 * complete, tables are associated with the structure and a consistency correction runs, which may
 * delete the structure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.Commands.Tabellen;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Components.HierarchieSupport;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Factories.Internal;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.Aggregation.UI.ControlUI.Internal;
using BriveVik.Easymap.Aggregation.UI.Logging;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;
using BriveVik.Easymap.Aggregation.UI.TypeEditors;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Factories;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.AggregateData.Integrity;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.UI.TypeConverters;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Undo;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using JetBrains.Annotations;
using Guid = System.Guid;
using AggregationStructureEvents = BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;
using static BriveVik.Easymap.Aggregation.UI.ControlUI.ControlUI_Resources;

namespace BriveVik.Easymap.Aggregation.UI.ControlUI
{
	[BoundProperty("ControlName", BindingType.OneWay)]
	internal class EMAggregationStructureComponentControlUI : BaseControlUI
	{
		/// <summary>
		/// Returns the component from the latest Bind, or null before any Bind or when the bound
		/// object was not an EMAggregationStructureComponent.
		/// </summary>
		public EMAggregationStructureComponent Struktur
		{
			get { return m_ast; }

		}

		/// <summary>
		/// Rebinding first removes every handler from the previously bound component, so the old
		/// component stops calling into this instance and handlers are never attached twice. It
		/// then calls base.Bind, casts, registers commands and subscribes. If o is not an
		/// EMAggregationStructureComponent, m_ast becomes null and nothing is attached.
		/// </summary>
		public override void Bind(ILTComponent o)
		{
			if (m_ast != null)
			{
				m_ast.Commands.UpdateCommands -= Commands_UpdateCommands;
				m_ast.AfterAggregateCreated -= m_ast_AfterAggregateCreated;
				m_ast.NextFreeKeyRequested -= m_ast_NextFreeKeyRequested;
				m_ast.PropertyChanged -= m_ast_PropertyChanged;
				m_ast.BeforeAutoUpdateData -= m_ast_BeforeAutoUpdateReference;
				m_ast.AfterAutoUpdateData -= m_ast_AfterAutoUpdateReference;
				m_ast.ShouldInitializeNewDistrict -= m_ast_ShouldInitializeNewDistrict;
				m_ast.DependentStructuresRequested -= m_ast_DependentStructuresRequested;
				m_ast.KeyChanging -= m_ast_BeforeKeyChange;
				m_ast.KeyChanged -= m_ast_AfterKeyChange;
				m_ast.BeforeDeleteDistrict -= m_ast_BeforeDeleteDistrict;
				m_ast.AfterDeleteDistrict -= m_ast_AfterDeleteDistrict;
				m_ast.BeforeAggregateCreated -= m_ast_BeforeAggregateCreated;
				// Drops the HierarchieSupportWrapper that Bind created, which holds references to
				// this document and to the old component.
				m_ast.HierarchieSupport = null;
				// Both detach helpers return early on null, so a store or reference of a different
				// type (the "as" cast gives null) is skipped.
				DetachAstPropertyStore(m_ast.DistrictPropertyStore as DataSourceBasedDistrictDataProvider);
				DetachAstReference(m_ast.Reference as DataSourceReference);
				if (m_ast.ReferenceIntegrity != null)
				{
					m_ast.ReferenceIntegrity.LogMessage -= ReferenceIntegrity_LogMessage;
				}
				if (m_ast.PropertyStoreIntegrity != null)
				{
					m_ast.PropertyStoreIntegrity.LogMessage -= PropertyStoreIntegrity_LogMessage;
				}
			}
			base.Bind(o);
			m_ast = o as EMAggregationStructureComponent;
			if (m_ast != null)
			{
				// Basis structures get the district-oriented command set and every other structure
				// type gets the location-oriented set. Several commands, such as
				// CommandEinzelneStrukturEntfernen, appear in both lists.
				if (m_ast.StructureType == AggregationStructure.AggregationStructureTypes.Basis)
				{
					m_ast.Commands.Add(new CommandFarboptimierung(m_ast, Document));
					m_ast.Commands.Add(new CommandGebietsoptimierung(m_ast, Document));
					m_ast.Commands.Add(new CommandNeuenDistriktAnlegen(m_ast, Document));
					m_ast.Commands.Add(new CommandLeereDistrikteLoeschen(m_ast, Document));
					m_ast.Commands.Add(new CommandDistrikteFreigeben(m_ast, Document));
					m_ast.Commands.Add(new CommandDistrikteSperren(m_ast, Document));
					m_ast.Commands.Add(new CommandZuordnungenVonUntenFreigeben(m_ast, Document));
					m_ast.Commands.Add(new CommandZuordnungenVonUntenSperren(m_ast, Document));
					m_ast.Commands.Add(new CommandZuordnungenNachObenFreigeben(m_ast, Document));
					m_ast.Commands.Add(new CommandZuordnungenNachObenSperren(m_ast, Document));
					m_ast.Commands.Add(new CommandDistrikteFlaechensperrungAufheben(m_ast, Document));
					m_ast.Commands.Add(new CommandDistrikteFlaechensperrungSetzen(m_ast, Document));
					m_ast.Commands.Add(new CommandZuordnungLaden(m_ast, Document));
					m_ast.Commands.Add(new CommandBasisdatenLaden(m_ast, Document));
					m_ast.Commands.Add(new CommandDistrikteUmschluesseln(m_ast, Document));
					m_ast.Commands.Add(new CommandBausteinebeneWechseln(m_ast, Document));
					m_ast.Commands.Add(new CommandStrukturEinschieben(m_ast, Document));
					m_ast.Commands.Add(new CommandEbeneOberhalbEinfuegen(m_ast, Document));
					m_ast.Commands.Add(new CommandEinzelneStrukturEntfernen(m_ast, Document));
					m_ast.Commands.Add(new CommandHierarchischeSchluessellaengeAendern(m_ast, Document));
					m_ast.Commands.Add(new CommandUseMehrfachzuordnungAendern(m_ast, Document));
					m_ast.Commands.Add(new CommandIntegritaetschecksAusfuehren(m_ast, Document));
					m_ast.Commands.Add(new CommandAlleZuordnungenLoeschen(m_ast, Document));
					m_ast.Commands.Add(new CommandNichtZugeordneteZuordnen(m_ast, Document));
					m_ast.Commands.Add(new CommandDistrikteWieAndereStrukturErstellen(m_ast, Document));
					m_ast.Commands.Add(new CommandCreateAggregatedTable(m_ast, Document));
					m_ast.Commands.Add(new CommandTabelleMehrfachzuordnungErzeugen(m_ast, Document));
					m_ast.Commands.Add(new CommandVollstaendigeZuordnungErzeugen(m_ast, Document));
					m_ast.Commands.Add(new CommandShowAllTables(m_ast, Document));
					m_ast.Commands.Add(new CommandCloseAllTables(m_ast, Document));
					m_ast.Commands.Add(new CommandDistriktstandorteHinzufuegen(m_ast, Document));
					m_ast.Commands.Add(new CommandDistriktstandorteHinzufuegenUndGenerieren(m_ast, Document));
					m_ast.Commands.Add(new CommandDistrikteBenennen(m_ast, Document));
					m_ast.Commands.Add(new CommandZuordnungsintervalleKopieren(m_ast, Document));
					m_ast.Commands.Add(new CommandHierarchsicheBasiszuordnungWiederherstellen(m_ast, Document));
					m_ast.Commands.Add(new CommandAlsHierarchsicheBasiszuordnungKennzeichnen(m_ast, Document));
				}
				else
				{
					m_ast.Commands.Add(new CommandEinzelneStrukturEntfernen(m_ast, Document));
					m_ast.Commands.Add(new CommandNeuenDistriktstandortAnlegen(m_ast, Document));
					m_ast.Commands.Add(new CommandZuordnungenVonUntenFreigeben(m_ast, Document));
					m_ast.Commands.Add(new CommandZuordnungenVonUntenSperren(m_ast, Document));
					m_ast.Commands.Add(new CommandZuordnungenNachObenFreigeben(m_ast, Document));
					m_ast.Commands.Add(new CommandZuordnungenNachObenSperren(m_ast, Document));
					m_ast.Commands.Add(new CommandZuordnungLadenStandorte(m_ast, Document));
					m_ast.Commands.Add(new CommandBasisdatenLadenStandorte(m_ast, Document));
					m_ast.Commands.Add(new CommandDistrikteUmschluesselnLoc(m_ast, Document));
					m_ast.Commands.Add(new CommandDistrikteZuStandortenErzeugen(m_ast, Document));
					m_ast.Commands.Add(new CommandIntegritaetschecksAusfuehren(m_ast, Document));
					m_ast.Commands.Add(new CommandCreateAggregatedTable(m_ast, Document));
					m_ast.Commands.Add(new CommandShowAllTables(m_ast, Document));
					m_ast.Commands.Add(new CommandCloseAllTables(m_ast, Document));
					m_ast.Commands.Add(new CommandStandortoptimierung(m_ast, Document));
					m_ast.Commands.Add(new CommandStandorteDurchKlickHinzufuegen(m_ast, Document));
					m_ast.Commands.Add(new CommandNeueGraphanalyseStandortZuDistriktBeziehungen(m_ast, Document));
					m_ast.Commands.Add(new CommandNeueGraphanalyseStandortZuBausteinen(m_ast, Document));
					m_ast.Commands.Add(new CommandDistriktstandorteBenennen(m_ast, Document));
					m_ast.Commands.Add(new CommandAlleZuordnungenLoeschenStandorte(m_ast, Document));
					m_ast.Commands.Add(new CommandNichtZugeordneteStandorteLoeschen(m_ast, Document));
					m_ast.Commands.Add(new CommandUseMehrfachzuordnungAendern(m_ast, Document));
					m_ast.Commands.Add(new CommandTabelleMehrfachzuordnungErzeugenStandorte1(m_ast, Document));
					m_ast.Commands.Add(new CommandTabelleMehrfachzuordnungErzeugenStandorte2(m_ast, Document));
				}
				// These commands are added for every structure type, after the type-specific ones.
				m_ast.Commands.Add(new CommandCopyStructures(m_ast, Document));
				m_ast.Commands.Add(new CommandPasteStructures(Document));
				m_ast.Commands.Add(new CommandStrukturLoeschen(m_ast, Document));
				m_ast.Commands.Add(new CommandEbeneUmbenennenInTreeview(m_ast, Document));
				m_ast.Commands.Add(new CommandEditStructure(m_ast, Document));
				m_ast.Commands.Add(new CommandImportierenStukturContext(Document));
				m_ast.Commands.Add(new CommandExportieren(m_ast, Document));
				m_ast.Commands.Add(new CommandZuordnungVergleichen(m_ast, Document));

				// The lookup is by DefaultName and can return null. For example, a Standort
				// structure never receives CommandHierarchischeSchluessellaengeAendern, so nothing
				// is hidden there.
				var cmdHierarchischeSchluessellaengeAendern = m_ast.Commands[CommandHierarchischeSchluessellaengeAendern.DefaultName];
				if (cmdHierarchischeSchluessellaengeAendern != null)
				{
					cmdHierarchischeSchluessellaengeAendern.Visible = false;
				}

				// This command is added in both branches and is hidden whatever the structure
				// type, so it stays registered but does not show in menus.
				var cmdUseMehrfachzuordnungAendern = m_ast.Commands[CommandUseMehrfachzuordnungAendern.DefaultName];
				if (cmdUseMehrfachzuordnungAendern != null)
				{
					cmdUseMehrfachzuordnungAendern.Visible = false;
				}

				// These subscriptions mirror the detach list at the top of Bind; any event added
				// here must also be removed there.
				m_ast.Commands.UpdateCommands += Commands_UpdateCommands;
				m_ast.AfterAggregateCreated += m_ast_AfterAggregateCreated;
				m_ast.NextFreeKeyRequested += m_ast_NextFreeKeyRequested;
				m_ast.PropertyChanged += m_ast_PropertyChanged;
				m_ast.BeforeAutoUpdateData += m_ast_BeforeAutoUpdateReference;
				m_ast.AfterAutoUpdateData += m_ast_AfterAutoUpdateReference;
				m_ast.ShouldInitializeNewDistrict += m_ast_ShouldInitializeNewDistrict;
				m_ast.DependentStructuresRequested += m_ast_DependentStructuresRequested;
				m_ast.KeyChanging += m_ast_BeforeKeyChange;
				m_ast.KeyChanged += m_ast_AfterKeyChange;
				m_ast.BeforeDeleteDistrict += m_ast_BeforeDeleteDistrict;
				m_ast.AfterDeleteDistrict += m_ast_AfterDeleteDistrict;
				m_ast.BeforeAggregateCreated += m_ast_BeforeAggregateCreated;

				m_ast.HierarchieSupport = new HierarchieSupportWrapper(Document, m_ast);

				// The lock manager needs the document and the structure before any lock command or
				// integrity check uses it.
				if (m_ast.SperrungManager != null)
				{
					m_ast.SperrungManager.Document = Document;
					m_ast.SperrungManager.Struktur = m_ast;
				}

				// The property-store and reference attach steps call InsertOpenTableCommands,
				// which does nothing until m_bBindCompleted is set by the async bind-finished
				// event.
				AttachAstPropertyStore();
				AttachAstReference();
				AttachLogging();
				AttachDocWideProperties();
				InitInformationalData();

				if (Document != null && Document.DataBindingManager != null)
				{
					// Removing before adding keeps a single subscription when Bind is called
					// several times on the same document, so OnAfterCompleteBind runs once per
					// finished bind.
					Document.DataBindingManager.AsyncDataBindFinished -= Document_DataBindingManager_AsyncDataBindFinished;
					Document.DataBindingManager.AsyncDataBindFinished += Document_DataBindingManager_AsyncDataBindFinished;
				}
			}
		}

		/// <summary>
		/// Only the document-wide bind-finished subscription is released here; the component
		/// handlers are removed only when Bind is called again.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if ((disposing) && (Document != null) && (Document.DataBindingManager != null))
			{
				Document.DataBindingManager.AsyncDataBindFinished -= Document_DataBindingManager_AsyncDataBindFinished;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Looked up from the document's plugin state on each access; it is null when no plugin
		/// state exists, and the log handlers then drop the message.
		/// </summary>
		public AggregationLog AggregationLog
		{
			get
			{
				var aggregationState = AggregationPluginState.GetAggregationPluginState(Document);
				return aggregationState?.AggregationLog;
			}
		}
		private void Document_DataBindingManager_AsyncDataBindFinished(object sender, EventArgs e)
		{
			OnAfterCompleteBind();
		}

		/// <summary>
		/// The flag must be set before InsertOpenTableCommands, which otherwise returns at once.
		/// Korrektur runs last because it may delete the structure.
		/// </summary>
		private void OnAfterCompleteBind()
		{
			m_bBindCompleted = true;
			InsertOpenTableCommands();
			Korrektur();
		}

		/// <summary>
		/// Command.Update can raise UpdateCommands again. The flag stops that recursion, and the
		/// finally block clears it even when an Update throws.
		/// </summary>
		private void Commands_UpdateCommands(object sender, EventArgs e)
		{
			if (m_bInUpdateCommands)
			{
				return;
			}
			m_bInUpdateCommands = true;
			try
			{
				foreach (Command cmd in m_ast.Commands)
				{
					cmd.Update(Document?.Form);
				}
			}
			finally
			{
				m_bInUpdateCommands = false;
			}
		}

		private void m_ast_DependentStructuresRequested(object sender, EMAggregationStructureComponent.DependentStructuresRequestedEventArgs e)
		{
			// Answers only for its own structure. This keeps the event from being served by an
			// instance bound to a different component.
			if (sender != m_ast)
			{
				return;
			}

			e.DependentStructures = StructuralTree.GetDirectDependentLayers(m_ast, Document.AggregationStructureManager.Strukturen).Cast<EMAggregationStructureComponent>();
		}

		/// <summary>
		/// Closes the wrapper opened by the matching Before event. Pop takes the newest wrapper, so
		/// nested updates close in reverse order. An After without a prior Before finds an empty
		/// stack, and Pop throws InvalidOperationException.
		/// </summary>
		private void m_ast_AfterAutoUpdateReference(object sender, AggregationStructureEvents.AutoUpdateEventArgs e)
		{
			var wrapper = m_currentAutoReferenceUpdates.Pop();
			wrapper.AfterMultiAssign();
		}

		/// <summary>
		/// Opens an undo/complex-action wrapper for the automatic sync. Integrity checks are not
		/// rerun when it closes.
		/// </summary>
		private void m_ast_BeforeAutoUpdateReference(object sender, AggregationStructureEvents.AutoUpdateEventArgs e)
		{
			var wrapper = new ComplexActionWrapper(Document, "(Automatische Synchronisation der Distrikttabellen)");
			m_currentAutoReferenceUpdates.Push(wrapper);
			wrapper.RunIntegrityChecksAfterwards = false;
			wrapper.BeforeMultiAssign();
		}

		/// <summary>
		/// Reference changes made as a result of a key change always pass. Any other change is
		/// cancelled with a reason message while AllowChanges is false.
		/// </summary>
		private void dsr_BeforeSetReference(object sender, ChangeReferenceEventArgs e)
		{
			if (e.InvokedByKeyChange)
			{
				return;
			}

			if (AllowChanges == false)
			{
				e.Cancel = true;
				e.ReasonForCancellation = MsgAendernVonZuordnungenNurImPlanungsmodus;
			}
		}

		/// <summary>
		/// Returns without popping when changes are not allowed, because the matching Before
		/// handler cancelled the deletion and pushed nothing. The extended-property marker, keyed
		/// by this instance's Guid, confirms that this instance's Before handler pushed a wrapper.
		/// Without the marker it asserts and returns, so the stack stays balanced. When
		/// ExtendedProperties is null, the wrapper is popped without that check.
		/// </summary>
		private void m_ast_AfterDeleteDistrict(object sender, AggregationStructureEvents.AfterDeleteDistrictEventArgs e)
		{
			if (!AllowChanges)
			{
				return;
			}
			TraceHelper.Assert(e.ExtendedProperties != null, false);
			if (e.ExtendedProperties != null)
			{
				if (e.ExtendedProperties[_guidTrackRefUpdates.ToString(), 0] != 1)
				{
					TraceHelper.Assert(false, "AfterDeleteDistrict aufgerufen ohne vorherigen Aufruf von BeforeDeleteDistrict", false);
					return;
				}
			}
			var wrapper = m_currentAutoReferenceUpdates.Pop();
			wrapper.AfterMultiAssign();
		}

		/// <summary>
		/// Cancels deletion outside AllowChanges. Otherwise it opens a wrapper named after the
		/// deleted element and sets a marker that AfterDeleteDistrict checks before it pops.
		/// </summary>
		private void m_ast_BeforeDeleteDistrict(object sender, AggregationStructureEvents.BeforeDeleteDistrictEventArgs e)
		{
			if (AllowChanges == false)
			{
				e.Cancel = true;
				e.ReasonForCancellation = MsgAendernVonDistriktenNurImPlanungsmodus;
				return;
			}

			// The wrapper is pushed only when the deletion is allowed, so AfterDeleteDistrict
			// pops exactly the wrapper pushed here.
			var element = (Struktur as AggregationStructure).Elements[e.Key];
			// When the key has no element, an empty text goes into the undo caption format.
			var wrapper = new ComplexActionWrapper(Document, string.Format(Fmt_0Geloescht, element?.ToString() ?? string.Empty));
			m_currentAutoReferenceUpdates.Push(wrapper);
			// Unlike the auto-update wrapper, this one also turns off UseBeginEndInit and
			// SuspendIntegrityChecks.
			wrapper.RunIntegrityChecksAfterwards = false;
			wrapper.UseBeginEndInit = false;
			wrapper.SuspendIntegrityChecks = false;
			wrapper.BeforeMultiAssign();
			TraceHelper.Assert(e.ExtendedProperties != null, false);
			if (e.ExtendedProperties != null)
			{
				// The marker is set only after the push, so a present marker always means a
				// wrapper is waiting on the stack.
				e.ExtendedProperties[_guidTrackRefUpdates.ToString(), 0] = 1;
			}
		}

		/// <summary>
		/// Creating new aggregates is cancelled with a reason whenever AllowChanges is false.
		/// </summary>
		private void m_ast_BeforeAggregateCreated(object sender, AggregationStructureEvents.AggregateCreatedEventArgs e)
		{
			if (!AllowChanges)
			{
				e.Cancel = true;
				e.ReasonForCancellation = MsgAendernVonDistriktenNurImPlanungsmodus;
			}
		}

		/// <summary>
		/// Suppresses the initialization of new districts while the undo manager is replaying an
		/// undo.
		/// </summary>
		private void m_ast_ShouldInitializeNewDistrict(object sender, CancelEventArgs e)
		{
			if (Document.UndoManager.UndoInProgress)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Handles only hierarchical key requests. A disabled CommandNeuenDistriktZuordnenHierarch
		/// leaves e.NextFreeKey unchanged.
		/// </summary>
		private void m_ast_NextFreeKeyRequested(object sender, EMAggregationStructureComponent.NextFreeKeyRequestedEventArgs e)
		{
			if (!e.IsHierarchical)
			{
				return;
			}

			TraceHelper.Assert(sender == m_ast, false);
			var cmd = new CommandNeuenDistriktZuordnenHierarch(Document);
			cmd.Struktur = m_ast;

			// A null owner window is passed when the request asks for no UI or was not triggered
			// from the UI.
			IWin32Window form = (e.NoUI || !AllowUiForNewKey) ? null : Document.Form;
			cmd.Update(form);
			if (!cmd.Enabled)
			{
				return;
			}

			// NextFreeKey is read straight after execution, which relies on the returned task
			// having already completed.
			cmd.ExecuteAsync(form).AssertCompleted();
			e.NextFreeKey = cmd.NextFreeKey;
		}

		/// <summary>
		/// Runs only for UI-triggered creation and skips DBNull keys. A new Standort district with
		/// no location gets the structure's default location before it is assigned through
		/// CommandNeuenDistriktZuordnenFrei.
		/// </summary>
		private void m_ast_AfterAggregateCreated(object sender, AggregationStructureEvents.AggregateCreatedEventArgs e)
		{
			if (!AllowUiForNewKey)
			{
				return;
			}
			if (e.Key is DBNull)
			{
				return;
			}
			if ((m_ast.StructureType == AggregationStructure.AggregationStructureTypes.Standort)
				&& (m_ast.Loc_GetLocation(e.Key) == null))
			{
				if (Struktur != null)
				{
					m_ast.Loc_SetLocation(e.Key, Struktur.GetDefaultLocationPosition());
				}
			}
			var cmd = new CommandNeuenDistriktZuordnenFrei(Document);
			cmd.Struktur = m_ast;
			cmd.Key = e.Key;
			cmd.Update(Document.Form);
			if (cmd.Enabled)
			{
				cmd.ExecuteAsync(Document.Form).AssertCompleted();
			}
		}

		/// <summary>
		/// Key changes made while reference infos are being updated are let through. Any other key
		/// change is cancelled with a reason while AllowChanges is false.
		/// </summary>
		private void m_ast_BeforeKeyChange(object sender, KeyChangingEventArgs e)
		{
			if (Struktur.UpdatingReferenceInfos)
			{
				return;
			}
			if (AllowChanges == false)
			{
				e.Cancel = true;
				e.ReasonForCancellation = MsgAendernVonDistriktendatenNurImPlanungsmodus;
			}
		}

		/// <summary>
		/// Renames a district only if its name still equals the default name derived from the old
		/// key, so user-chosen names are kept. For example, a district keyed 12 that still has the
		/// default name for 12 gets the default name for 15 after its key becomes 15. The rename is
		/// grouped in its own undo container.
		/// </summary>
		private void m_ast_AfterKeyChange(object sender, KeyChangedEventArgs e)
		{
			if (Struktur.UpdatingReferenceInfos)
			{
				return;
			}
			var districtData = Struktur.DistrictPropertyStore.GetDistrictData(e.NewKey);
			if (districtData == null)
			{
				return;
			}
			if (districtData.Name == AggregationStructure.GetDefaultAggregateName(Struktur, e.OldKey))
			{
				var oldName = districtData.Name;

				Document.UndoManager.BeginContainer(UmbennungNachAenderungDerGebietsnummer);
				districtData.Name = AggregationStructure.GetDefaultAggregateName(Struktur, e.NewKey);
				Document.UndoManager.EndContainer();
			}
		}

		private void dsbddp_MetadataChanging(object sender, MetadataChangedEventArgs e)
		{
		}

		/// <summary>
		/// Needs LTPropertyChangedArgs whose old and new values are both IGeographicStructure. The
		/// table caption is replaced only while it still equals the caption derived from the old
		/// base layer, so a caption the user edited is left alone. The "from" column gets the new
		/// base layer's singular entity name, and each grid showing the table takes the table
		/// caption.
		/// </summary>
		private void OnBaseLayerChanged(PropertyChangedEventArgs args)
		{
			var e = args as LTPropertyChangedArgs;
			if (e == null)
			{
				return;
			}
			if (Struktur == null)
			{
				return;
			}

			var oldBaseLayer = e.OldValue as IGeographicStructure;
			var newBaseLayer = e.NewValue as IGeographicStructure;
			if (oldBaseLayer == null || newBaseLayer == null)
			{
				return;
			}

			var gOld = e.OldValue as IGeographicStructure;
			if (gOld == null)
			{
				return;
			}
			// The container is cancelled in the finally block whether the caption updates succeed
			// or throw.
			Document.UndoManager.BeginContainer("Dummy");

			try
			{
				var refOld = Struktur.Reference as EMDataSourceReference;
				var ds = refOld == null ? null : refOld.InvariantDataSource;
				if (ds != null && gOld != null)
				{
					var sCaptionOld = EMAggregationStructureFactory.GetReferenceCaption(Struktur, gOld);
					if (ds.Caption == sCaptionOld)
					{
						ds.Caption = EMAggregationStructureFactory.GetReferenceCaption(Struktur);
					}
					var colname1 = refOld.InvariantFromColumnName;
					var colName1 = ds.Columns[colname1];
					if (colName1 != null)
					{
						colName1.Caption = Struktur.BaseLayer.GetEntityName(EntityNameArgs.SingularName);
					}
					foreach (var gc in TableFinder.FindGridControls(Document, ds, true))
					{
						gc.Caption = ds.Caption;
					}
				}
			}
			finally
			{
				Document.UndoManager.CancelContainer();
			}
		}

		/// <summary>
		/// Compares only the common-length prefix, with ordinal equality. For example, "Gebiete"
		/// and "Gebiete2" share 7 characters and give true, while "Gebiete" and "Bezirke" give
		/// false. A null on either side gives false.
		/// </summary>
		private static bool EqualsIngoreEndNumbers([CanBeNull] string s, [CanBeNull] string t)
		{
			if (s == null || t == null)
			{
				return false;
			}

			int length = Math.Min(s.Length, t.Length);

			return s.Substring(0, length).Equals(t.Substring(0, length));
		}

		/// <summary>
		/// When true, caption changes leave the entity names unchanged, because OnCaptionChanged
		/// passes its negation to RenameStructure.
		/// </summary>
		public bool EditingProperties { get; set; }

		/// <summary>
		/// Lazy iterator. It yields each GeographicLayer whose AggregationBaseLayer points at gs,
		/// then, after all of them, each distinct parent CompoundLayer once. It is evaluated only
		/// when RenameStructure enumerates it.
		/// </summary>
		private static IEnumerable<WindowlessComponent> GetLayersBoundToStructure(IGeographicStructure gs, EMDocument doc)
		{
			var compoundLayers = new List<CompoundLayer>();
			foreach (var gl in doc.NodeManager.FindByType<GeographicLayer>())
			{
				var gsl = gl.LogicalLayer as AggregationBaseLayer;
				if (gsl != null && gsl.Structure == gs)
				{
					yield return gl;
					var parentCompoundLayer = gl.Parent as CompoundLayer;
					if (parentCompoundLayer != null && !compoundLayers.Contains(parentCompoundLayer))
					{
						compoundLayers.Add(parentCompoundLayer);
					}
				}
			}
			foreach (var cl in compoundLayers)
			{
				yield return cl;
			}
		}

		/// <summary>
		/// Converts the old and new caption values to strings and delegates, adjusting entity names
		/// only when EditingProperties is false.
		/// </summary>
		private void OnCaptionChanged(PropertyChangedEventArgs args)
		{
			var e = args as LTPropertyChangedArgs;
			if (e == null)
			{
				return;
			}

			string oldCaption = e.OldValue.ToString();
			string newCaption = e.NewValue.ToString();

			RenameStructure(Struktur, oldCaption, newCaption, Document, !EditingProperties);
		}

		/// <summary>
		/// Returns early for a null structure or an unchanged caption, before any undo container is
		/// opened. Otherwise every step below is grouped in one undo container named after the old
		/// and new captions.
		/// </summary>
		internal static void RenameStructure(IGeographicStructure struktur, string oldCaption, string newCaption, EMDocument document, bool changeEntityNames)
		{
			if (struktur == null)
			{
				return;
			}

			if (oldCaption == newCaption)
			{
				return;
			}

			var caption = string.Format(UmbenennenDerGebietsebene0In1, oldCaption, newCaption);
			document.UndoManager.BeginContainer(caption);
			var ast = struktur as AggregationStructure;

			// Reference captions are captured for the structure and its direct dependents before
			// anything is renamed.
			var currentReferenceCaptions = new Dictionary<AggregationStructure, string>();
			if (ast != null)
			{
				currentReferenceCaptions[ast] = EMAggregationStructureFactory.GetReferenceCaption(ast);
			}

			foreach (var ast2 in StructuralTree.GetDirectDependentLayers(struktur, document.AggregationStructureManager.Strukturen))
			{
				currentReferenceCaptions[ast2] = EMAggregationStructureFactory.GetReferenceCaption(ast2);
			}

			var entityNames = struktur as IHasEditableEntityNames;
			if (changeEntityNames && entityNames != null)
			{
				// Plural and singular names are replaced only when they still match, by prefix,
				// the kernel or singular form of the old caption, and only when the kernel
				// actually changes. If the new kernel has no singular form, the new caption itself
				// is used.
				var districtKernel = DistrictNaming.Instance.GetKernel(oldCaption);
				var pluralHasNameEndingNumber = EqualsIngoreEndNumbers(struktur.GetEntityName(EntityNameArgs.PluralName), districtKernel);
				var singularHasNameEndingNumber = EqualsIngoreEndNumbers(struktur.GetEntityName(EntityNameArgs.SingularName), DistrictNaming.Instance.GetSingular(districtKernel));
				var newDistrictKernel = DistrictNaming.Instance.GetKernel(newCaption);
				if (!Equals(districtKernel, newDistrictKernel))
				{
					if (pluralHasNameEndingNumber)
					{
						entityNames.SetEntityName(EntityNameArgs.PluralName, newDistrictKernel);
					}
					if (singularHasNameEndingNumber)
					{
						var newSingularName = DistrictNaming.Instance.GetSingular(newDistrictKernel) ?? newCaption;
						entityNames.SetEntityName(EntityNameArgs.SingularName, newSingularName);
					}
				}
			}

			// Layer captions that start with the old caption have every occurrence of it replaced.
			// For example, "Gebiete Nord" renamed from "Gebiete" to "Bezirke" becomes "Bezirke
			// Nord".
			foreach (var e in GetLayersBoundToStructure(struktur, document))
			{
				var sCaptionOld = oldCaption;
				if (e.Caption.StartsWith(sCaptionOld))
				{
					e.Caption = e.Caption.Replace(oldCaption, newCaption);
				}
			}

			// Union adds the structure itself to its direct dependents without duplicates. Each
			// entry has a caption captured above, so the dictionary lookup below finds it.
			var layerToCheck = StructuralTree.GetDirectDependentLayers(struktur, document.AggregationStructureManager.Strukturen);
			if (ast != null)
			{
				layerToCheck = layerToCheck.Union(new[] { ast });
			}
			foreach (var ast3 in layerToCheck)
			{
				var refOld = ast3.Reference as EMDataSourceReference;
				var ds = refOld == null ? null : refOld.InvariantDataSource;
				if (ds != null)
				{
					var oldCaptionRes = currentReferenceCaptions[ast3];
					ds.Caption = EMAggregationStructureFactory.GetReferenceCaption(ast3);

					// In the renamed structure's own reference table the "to" column names its
					// districts. In a dependent's table the "from" column refers to this
					// structure, so each one is recaptioned with the singular entity name.
					var colname = ast3 == struktur
						? refOld.InvariantToColumnName
						: refOld.InvariantFromColumnName;

					ds.Columns[colname].Caption = struktur.GetEntityName(EntityNameArgs.SingularName);

					foreach (var gc in TableFinder.FindGridControls(document, ds, true))
					{
						gc.Caption = ds.Caption;
					}
				}
			}

			// Tables attached to highlight commands have their caption text replaced, and their
			// grid captions are set to match.
			var commandSupport = struktur as ICommandSupport;
			if (commandSupport != null)
			{
				foreach (var cmd in commandSupport.Commands)
				{
					var cmdHighlightTable = cmd as CommandTabelleHervorheben;
					if (cmdHighlightTable != null && cmdHighlightTable.GridControlForTable != null)
					{
						var dataSource = cmdHighlightTable.GridControlForTable.DataSource as ILTComponent;
						if (dataSource != null)
						{
							dataSource.Caption = dataSource.Caption.Replace(oldCaption, newCaption);
							cmdHighlightTable.GridControlForTable.Caption = dataSource.Caption;
						}
					}
				}
			}

			document.UndoManager.EndContainer();
		}

		/// <summary>
		/// Expects two-element string arrays for the old and new values and uses element 0 as the
		/// name. Own reference "to" column is recaptioned, and the base layer's Basisdaten views
		/// are rebuilt only when that caption really changed. Dependents' "from" columns take the
		/// same name.
		/// </summary>
		private void OnEntityNamesChanged(PropertyChangedEventArgs args)
		{
			var e = args as LTPropertyChangedArgs;
			if (e == null)
			{
				return;
			}

			var oldValue = e.OldValue as string[];
			var newValue = e.NewValue as string[];
			if ((oldValue == null) || (oldValue.Length != 2) || (newValue == null) || (newValue.Length != 2))
			{
				return;
			}
			var oldName = oldValue[0];
			var newName = newValue[0];
			if (CheckRecaptionInvariantDatasourceColumns(Struktur, newName, CheckRecaptionInvariantDatasourceColumnsModes.CheckTo))
			{
				UpdateBasisdatenViews(Document, (Struktur as AggregationStructure).BaseLayer);
			}

			// Einzgebiete soll die neue Basiseinheit verwenden
			foreach (var ast2 in StructuralTree.GetDirectDependentLayers(Struktur, Document.AggregationStructureManager.Strukturen))
			{
				CheckRecaptionInvariantDatasourceColumns(ast2, newName, CheckRecaptionInvariantDatasourceColumnsModes.CheckFrom);
			}
		}
		private enum CheckRecaptionInvariantDatasourceColumnsModes
		{
			CheckFrom = 0,
			CheckTo = 1,
		}
		/// <summary>
		/// Returns true only when the caption actually changed. A missing reference, table or
		/// column, or an unchanged caption, gives false and changes nothing.
		/// </summary>
		private static bool CheckRecaptionInvariantDatasourceColumns(AggregationStructure ast, string newName, CheckRecaptionInvariantDatasourceColumnsModes mode)
		{
			var refer = ast.Reference as EMDataSourceReference;
			if (refer == null)
			{
				return false;
			}

			var da = refer.InvariantDataSource;
			if (da == null)
			{
				return false;
			}

			var columnname = mode == CheckRecaptionInvariantDatasourceColumnsModes.CheckFrom
				? refer.InvariantFromColumnName
				: refer.InvariantToColumnName;

			var c = da.Columns[columnname];
			if (c == null)
			{
				return false;
			}

			if (c.Caption == newName)
			{
				return false;
			}

			c.Caption = newName;
			return true;
		}

		/// <summary>
		/// Each view bound to the structure is scheduled for a delayed rebuild rather than rebuilt
		/// at once.
		/// </summary>
		private static void UpdateBasisdatenViews(EMDocument doc, IGeographicStructure gs)
		{
			var bindings = BasisdatenViewBinding.GetViewsForGeographicStructure(doc, gs);
			foreach (var binding in bindings)
			{
				binding.RecreateDelayed();
			}
		}

		/// <summary>
		/// Returns the first structure whose Name equals ControlName under case-sensitive string
		/// equality, or null when none matches.
		/// </summary>
		protected override ILTComponent FindComponent()
		{
			foreach (var ast in Document.GetAggregationStructureManager().Strukturen)
			{
				if (ast.Name.Equals(this.ControlName))
				{
					return ast as ILTComponent;
				}
			}
			return null;
		}

		/// <summary>
		/// True only when the current aggregation action was triggered from the UI; it gates
		/// dialogs and follow-up assignment commands for new keys.
		/// </summary>
		private bool AllowUiForNewKey => Document.GetAggregationState().UIState.TriggeredByUi;

		/// <summary>
		/// These four properties are handled by dedicated handlers and are excluded from the
		/// generic property undo; every other property change is recorded.
		/// </summary>
		private bool AddPropertyChangedUndo(PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "DistrictPropertyStore")
			{
				return false;
			}
			if (e.PropertyName == "Reference")
			{
				return false;
			}
			if (e.PropertyName == "BaseLayer")
			{
				return false;
			}
			if (e.PropertyName == "Deleted")
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// First dispatches to the specific handler, then records a PropertyChangeUndo when the
		/// args carry old and new values and a document exists.
		/// </summary>
		private void m_ast_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "DistrictPropertyStore")
			{
				OnDistrictPropertyStoreChanged(e);
			}
			else if (e.PropertyName == "Reference")
			{
				OnReferenceChanged(e);
			}
			else if (e.PropertyName == "Caption")
			{
				OnCaptionChanged(e);
			}
			else if (e.PropertyName == "EntityNames")
			{
				OnEntityNamesChanged(e);
			}
			else if (e.PropertyName == "BaseLayer")
			{
				OnBaseLayerChanged(e);
			}
			if (AddPropertyChangedUndo(e))
			{
				if (e is LTPropertyChangedArgs)
				{
					if (Document != null)
					{
						var u = new PropertyChangeUndo(sender, e.PropertyName, ((LTPropertyChangedArgs)e).OldValue, ((LTPropertyChangedArgs)e).NewValue);
						Document.UndoManager.AddUndo($"Eigenschaft {e.PropertyName} geändert", u);
					}
				}
			}
		}

		/// <summary>
		/// Removes the handlers from the replaced store and its data source, then re-associates
		/// tables for the current state.
		/// </summary>
		private void DetachAstPropertyStore(DataSourceBasedDistrictDataProvider formerPropertyStore)
		{
			if (formerPropertyStore == null)
			{
				return;
			}

			formerPropertyStore.PropertyChanged -= dsbddp_PropertyChanged;
			formerPropertyStore.MetadataChanging -= dsbddp_MetadataChanging;

			if (formerPropertyStore.DataSource != null)
			{
				formerPropertyStore.DataSource.ListChanged -= DataSource_ListChanged;
			}

			InsertOpenTableCommands();
		}

		/// <summary>
		/// While the store has no DataSource, it only watches PropertyChanged, and
		/// dsbddp_PropertyChanged calls this method again once a DataSource is set. When a
		/// DataSource exists, it attaches the list and metadata handlers and assigns the editors
		/// for the fill-color and lock-state columns.
		/// </summary>
		private void AttachAstPropertyStore()
		{
			if (m_ast == null)
			{
				return;
			}
			var ddp = m_ast.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;
			if (ddp == null)
			{
				return;
			}
			if (ddp.DataSource == null)
			{
				ddp.PropertyChanged += new PropertyChangedEventHandler(dsbddp_PropertyChanged);
				return;
			}
			ddp.MetadataChanging += dsbddp_MetadataChanging;
			ddp.DataSource.ListChanged += DataSource_ListChanged;
			Column c;
			c = ddp.DataSource.Columns[ddp.FillColumnName];
			if (c != null)
			{
				c.TypeEditor = typeof(BriveVik.Common.Controls.TypeEditors.HtmlStringColorDropDownEditor);
			}
			c = ddp.DataSource.Columns[ddp.LockStatesColumnName];
			if (c != null)
			{
				c.TypeEditor = typeof(EMDistrictLockStatesEditor);
				c.TypeConverter = new DistrictLockStatesConverterUshortWrapper();
			}
			InsertOpenTableCommands();
		}

		private void DataSource_ListChanged(object sender, ListChangedEventArgs e)
		{
			var type = e.ListChangedType;
		}

		private void dsbddp_PropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == "DataSource")
			{
				AttachAstPropertyStore();
			}
		}

		/// <summary>
		/// Throws for plain PropertyChangedEventArgs because it needs the old value to detach the
		/// replaced store.
		/// </summary>
		private void OnDistrictPropertyStoreChanged(PropertyChangedEventArgs args)
		{
			if (!((object)args is LTPropertyChangedArgs))
			{
				throw new Exception("Dieser Event-Handler erwartet LTPropertyChangedArgs");
			}
			var formerPropertyStore = (((LTPropertyChangedArgs)args) as LTPropertyChangedArgs<object>).OldValue as DataSourceBasedDistrictDataProvider;
			DetachAstPropertyStore(formerPropertyStore);
			AttachAstPropertyStore();
		}

		private void DetachAstReference(DataSourceReference formerReference)
		{
			if (formerReference == null)
			{
				return;
			}

			formerReference.PropertyChanged -= dsr_PropertyChanged;
			formerReference.BeforeSetReference -= dsr_BeforeSetReference;
			InsertOpenTableCommands();
		}

		/// <summary>
		/// BeforeSetReference is attached at once, so the change gate works even before the
		/// reference has a DataSource. The DataSource wait uses the same pattern as the property
		/// store.
		/// </summary>
		private void AttachAstReference()
		{
			if (m_ast == null)
			{
				return;
			}
			var dsr = m_ast.Reference as DataSourceReference;
			if (dsr == null)
			{
				return;
			}
			dsr.BeforeSetReference += dsr_BeforeSetReference;

			if (dsr.DataSource == null)
			{
				dsr.PropertyChanged += new PropertyChangedEventHandler(dsr_PropertyChanged);
				return;
			}
			InsertOpenTableCommands();
		}

		/// <summary>
		/// A nesting counter, so each Suspend call must be paired with one Resume call.
		/// </summary>
		public void SuspendCheckReadOnlyBaseReferences()
		{
			m_nCheckReadOnlyBaseReferencesSuspended++;
		}

		public void ResumeCheckReadOnlyBaseReferences()
		{
			m_nCheckReadOnlyBaseReferencesSuspended--;
		}

		private void dsr_PropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == "DataSource")
			{
				AttachAstReference();
			}
		}

		/// <summary>
		/// Works like OnDistrictPropertyStoreChanged: it needs LTPropertyChangedArgs to detach the
		/// old reference before attaching the new one.
		/// </summary>
		private void OnReferenceChanged(PropertyChangedEventArgs args)
		{
			if (!((object)args is LTPropertyChangedArgs))
			{
				throw new Exception("Dieser Event-Handler erwartet LTPropertyChangedArgs.");
			}
			var formerReference = (((LTPropertyChangedArgs)args) as LTPropertyChangedArgs<object>).OldValue as DataSourceReference;
			DetachAstReference(formerReference);
			AttachAstReference();
		}

		/// <summary>
		/// Forwards integrity-check log messages to the document's AggregationLog; they are dropped
		/// when no log exists.
		/// </summary>
		private void AttachLogging()
		{
			var astc = m_ast;
			if (astc == null)
			{
				return;
			}

			if (astc.ReferenceIntegrity != null)
			{
				astc.ReferenceIntegrity.LogMessage += ReferenceIntegrity_LogMessage;
			}
			if (astc.PropertyStoreIntegrity != null)
			{
				astc.PropertyStoreIntegrity.LogMessage += PropertyStoreIntegrity_LogMessage;
			}
		}

		private void ReferenceIntegrity_LogMessage(object sender, DataSourceReferenceIntegrity.LogEventArgs e)
		{
			if (AggregationLog == null)
			{
				return;
			}
			AggregationLog.Add(e.MessageCategory, e.Message);
		}

		private void PropertyStoreIntegrity_LogMessage(object sender, DataSourceBasedDistrictDataProviderIntegrity.LogEventArgs e)
		{
			if (AggregationLog == null)
			{
				return;
			}
			AggregationLog.Add(e.MessageCategory, e.Message);
		}

		private void DetachDocWideProperties()
		{
			m_docWideProperties = null;
		}

		/// <summary>
		/// Caches the document-wide properties that AllowChanges reads; the cache is left unchanged
		/// when the document has no plugin state.
		/// </summary>
		private void AttachDocWideProperties()
		{
			var pluginState = AggregationPluginState.GetAggregationPluginState(Document);
			if (pluginState != null)
			{
				m_docWideProperties = pluginState.DocumentWideProperties;
			}
		}

		/// <summary>
		/// Gives the document to whichever initialization-data objects implement
		/// IEMDocumentProperty; others are ignored.
		/// </summary>
		private void InitInformationalData()
		{
			if (m_ast == null)
			{
				return;
			}
			var infoProvider = m_ast.InformationalDistrictPropertyStoreInitializationData as IEMDocumentProperty;
			if (infoProvider != null)
			{
				infoProvider.Document = Document;
			}
			infoProvider = m_ast.InformationalReferenceInitializationData as IEMDocumentProperty;
			if (infoProvider != null)
			{
				infoProvider.Document = Document;
			}
		}

		/// <summary>
		/// Checked in order. No document gives false, and a read-only structure gives false even
		/// during initialization or an integrity check. After that, UsePlanungsmodus, document
		/// initialization or a running reference or aggregate-data integrity check each allow
		/// changes. Otherwise changes are refused.
		/// </summary>
		private bool AllowChanges
		{
			get
			{
				if (Document == null)
				{
					return false;
				}
				if ((Struktur != null) && (Struktur.ReadOnly))
				{
					return false;
				}
				if ((m_docWideProperties != null) && (m_docWideProperties.UsePlanungsmodus))
				{
					return true;
				}
				if (Document.Initializing)
				{
					return true;
				}
				var aggregationState = Document.GetAggregationState();
				if (aggregationState != null)
				{
					if (aggregationState.IsReferenceIntegrityCheckRunning)
					{
						return true;
					}
					if (aggregationState.IsAggregateDataIntegrityCheckRunning)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Does nothing before the async bind has finished, so attach calls made during Bind do not
		/// associate tables too early.
		/// </summary>
		private void InsertOpenTableCommands()
		{
			if (m_ast == null)
			{
				return;
			}

			if (m_bBindCompleted == false)
			{
				// warten, bis Baum vollständig initialisiert wurde.
				return;
			}

			CommandTabelleHervorheben.AutoAssociateTables(Document, m_ast);
		}

		/// <summary>
		/// When the reference can be modified, compares its row count with the base-layer element
		/// count, expecting one fewer row for Standort structures. For example, with 100 base
		/// elements a Standort structure expects 99 rows; 101 rows picks the "too many" message and
		/// schedules a deferred integrity run. The message shows the unadjusted count of 100.
		/// </summary>
		private void Korrektur()
		{
			if (Struktur == null)
			{
				return;
			}

			var dsr = Struktur.Reference as DataSourceReference;
			if (dsr != null && dsr.DataSource != null)
			{
				if (Struktur.BaseLayer != null)
				{
					if (Struktur.ReferenceIntegrity != null)
					{
						if (((IWritableReference)dsr).CanModifyReference)
						{
							long baselayerCount = Struktur.BaseLayer.Elements.Count;
							if (Struktur.StructureType == AggregationStructure.AggregationStructureTypes.Standort)
							{
								--baselayerCount;
							}
							if (dsr.DataSource.Count != baselayerCount)
							{
								var fmt = dsr.DataSource.Count > baselayerCount
									? FmtKorrekturZuordnungZuVieleEinträge
									: FmtKorrekturZuordnungZuWenigeEinträge;

								var s = string.Format(fmt, dsr.DataSource.Count, Struktur.BaseLayer.Elements.Count);
								System.Diagnostics.Trace.TraceWarning(s);
								Struktur.ReferenceIntegrity.RunDeferred();
							}
						}
					}
				}
			}

			// A structure that is not Ready is reported, noted in the document status and deleted,
			// so code after Korrektur must not assume the structure still exists.
			if (Struktur.Ready == false)
			{
				var s = string.Format(FmtHinweisStrukturWirdGeloescht, Struktur.Caption);
				TraceHelper.TraceAndReportError(new Exception(s), true, true);
				Document.AddXmlStatusInfo(XmlStatusInfoType.Warning, AutomatischeKorrektur, s, new Exception(s));
				DocumentHelper.DeleteComponent(Document, Struktur);
			}
		}

		#region Felder

		/// <summary>
		/// The bound component; null before Bind or after binding a non-matching object.
		/// </summary>
		private EMAggregationStructureComponent m_ast;
		/// <summary>
		/// Set only by OnAfterCompleteBind and read by InsertOpenTableCommands.
		/// </summary>
		private bool m_bBindCompleted;
		private bool m_bInUpdateCommands;
		private int m_nCheckReadOnlyBaseReferencesSuspended;
		private AggregationDocWideProperties m_docWideProperties;
		/// <summary>
		/// Open wrappers, pushed by the Before handlers and popped by the matching After handlers.
		/// </summary>
		private Stack<ComplexActionWrapper> m_currentAutoReferenceUpdates = new Stack<ComplexActionWrapper>();
		/// <summary>
		/// Created once per instance, so the deletion marker one instance sets is not taken for
		/// another instance's marker.
		/// </summary>
		private Guid _guidTrackRefUpdates = Guid.NewGuid();

		#endregion Felder
	}
}
