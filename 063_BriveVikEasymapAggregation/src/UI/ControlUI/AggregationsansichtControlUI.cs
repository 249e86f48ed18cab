/*
 * Hosts the aggregation view in a dockable panel. Binding it to an Aggregationsansicht passes the
 * document and the view's organigram and explorer parts to two child control UIs, adds toolstrip
 * commands the first time, and subscribes to document events. Bind removes the handlers of the
 * previous binding before it calls the base and adds new ones. Changes to aggregation structures,
 * to document-wide properties or to the undo history all lead back to updating command states and
 * refreshing the view's toolstrip; undo changes reach that refresh only through the deferrer.
 * Deleting and undeleting the panel records its closed state in the plugin state.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.PointStructures;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.UI.Dialogs.AggregatedTable;
using BriveVik.Easymap.Aggregation.UI.Logging;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.Aggregation.UI.Menu;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Aggregation.Physical;
namespace BriveVik.Easymap.Aggregation.UI.ControlUI
{
    [BoundPropertyAttribute("ControlName", BindingType.Description)]
    internal class AggregationsansichtControlUI : DockingControlUI
    {
        /// <summary>
        /// Child UI for the view's organigram part. It gets this control's Document before each
        /// Bind, and Dispose disposes it and sets it to null.
        /// </summary>
        OrganigramansichtControlUI m_orgAnsichtControlUI = new OrganigramansichtControlUI();
        /// <summary>
        /// Child UI for the view's explorer part. It is readonly, so Dispose disposes it without a
        /// null check.
        /// </summary>
        private readonly AggregationStructuresExplorerControlUI m_explorerControlUI = new AggregationStructuresExplorerControlUI();
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// The bound view, or null when the bound component is not an Aggregationsansicht. It
		/// decides whether structure-manager events are subscribed, whether commands are created
		/// and whether the toolstrip is refreshed.
		/// </summary>
		private Aggregationsansicht m_AggAnsicht;
	    /// <summary>
	    /// Command fields start as null. Bind creates three of them once and reuses them on later
	    /// binds; the others are only updated while they are non-null.
	    /// </summary>
	    private CommandNeueDistrikthierarchie m_cmdNeuHier = null;
	    private CommandViewAggregationLog m_cmdViewLog = null;
	    private CommandPasteStructures m_cmdPaste = null;
	    private CommandSwitchPlanungsmodus m_cmdSwitchAggMode = null;
		private CommandKundenebeneEinfuegen m_cmdKundenebene = null;

		public AggregationsansichtControlUI()
        {
            TraceCreation("AggregationsansichtControlUI()");

            InitializeComponent();
        }

        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Returns null when there is no document or the document has no aggregation plugin state;
        /// otherwise it looks the state up again and returns its log.
        /// </summary>
        AggregationLog AggregationLog
        {
            get
            {
                if( Document == null )
                    return null;
                if( AggregationPluginState.GetAggregationPluginState( Document ) == null )
                    return null;

                return AggregationPluginState.GetAggregationPluginState( Document ).AggregationLog;
            }
        }

        /// <summary>
        /// Reads Document and m_AggAnsicht as they are when it is called, so Bind calls it before
        /// base.Bind and before m_AggAnsicht is reassigned, which lets it reach the old event
        /// sources.
        /// </summary>
        private void DetachEvents()
        {
            var aggState = (Document == null) ? null : AggregationPluginState.GetAggregationPluginState(Document);
            if (aggState != null)
                aggState.DocumentWideProperties.PropertyChanged -= DocumentWideProperties_PropertyChanged;
            if ((Document != null) && (Document.UndoManager != null))
                Document.UndoManager.Changed -= SomeDocContentChanged;

            if (m_AggAnsicht != null)
            {
                AggregationStructureManager asm = Document.AggregationStructureManager;
                // Removal with a new delegate instance still works, because delegate removal
                // compares the target and the method, not the instance.
                asm.Items.ItemAdded -= new ItemAddedEventHandler(AggregationStructuresItemAdded);
                asm.Items.ItemRemoved -= new ItemRemovedEventHandler(AggregationStructuresItemRemoved);
                asm.SomeItemChanged -= new LTComponentChangedEventHandler(AggregationStructureManager_SomeItemChanged);
            }

        }

        /// <summary>
        /// Structure-manager events are subscribed only while a view is bound; undo and
        /// document-wide property events are subscribed whenever their sources exist.
        /// </summary>
        private void AttachEvents()
        {

            if (m_AggAnsicht != null)
            {
	            AggregationStructureManager asm = Document.AggregationStructureManager;
	            asm.Items.ItemAdded += AggregationStructuresItemAdded;
	            asm.Items.ItemRemoved += AggregationStructuresItemRemoved;
	            asm.SomeItemChanged += AggregationStructureManager_SomeItemChanged;
            }
            if ((Document != null) && (Document.UndoManager != null))
                Document.UndoManager.Changed += SomeDocContentChanged;

            var aggState = AggregationPluginState.GetAggregationPluginState(Document);
            if (aggState != null)
                aggState.DocumentWideProperties.PropertyChanged += DocumentWideProperties_PropertyChanged;
        }

        public override void Bind(ILTComponent o)
        {
            DetachEvents();

            base.Bind(o);

            m_AggAnsicht = o as Aggregationsansicht;

            if (m_AggAnsicht != null)
            {
                // Each child gets Document before its own Bind call.
                m_orgAnsichtControlUI.Document = Document;
                m_orgAnsichtControlUI.Bind(m_AggAnsicht.Organigramansicht);

                m_explorerControlUI.Document = Document;
                m_explorerControlUI.Bind(m_AggAnsicht.Explorer);

                // Example on the first bind: the Kundenebene command is added with a separator,
                // addSep turns false, the hierarchy command is added without one, and the mode
                // command always gets its own separator. On later binds all three fields are set,
                // so nothing is added again.
                bool addSep = true;
				if (m_cmdKundenebene == null)
				{
					m_cmdKundenebene = new CommandKundenebeneEinfuegen(Document);
					m_AggAnsicht.AddCommandToToolstrip(m_cmdKundenebene, addSep);
					addSep = false;
				}
				if (m_cmdNeuHier == null)
				{
					m_cmdNeuHier = new CommandNeueDistrikthierarchie(Document);
					m_AggAnsicht.AddCommandToToolstrip(m_cmdNeuHier, addSep);
				}
                if (m_cmdSwitchAggMode == null)
                {
                    m_cmdSwitchAggMode = new CommandSwitchPlanungsmodus(Document);
                    m_AggAnsicht.AddCommandToToolstrip(m_cmdSwitchAggMode, true);
                }

	            // Only a MergableBearbeitenMenu gets the document and the explorer; other menu
	            // types are left alone.
	            if (m_AggAnsicht.MenuStrip is MergableBearbeitenMenu menu)
	            {
		            menu.Document = Document;
		            menu.Explorer = m_AggAnsicht.Explorer;
	            }
            }

            // After the new subscriptions are in place, DoUpdateCommands brings command states and
            // the toolstrip up to date at once instead of waiting for the first event.
            AttachEvents();

            DoUpdateCommands();
        }

        protected override void Dispose(bool disposing)
        {
            // Events are detached before the child UIs are disposed.
            DetachEvents();

            if (m_orgAnsichtControlUI != null)
            {
                m_orgAnsichtControlUI.Dispose();
                m_orgAnsichtControlUI = null;
            }
            m_explorerControlUI.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Window lookup and zone lookup return the same six types. Each get builds a new array.
        /// </summary>
        public override Type[] DockingFindWindow
        {
            get { return new Type[] { 
                typeof(LayerAuswahl)                                ,
                typeof(InhaltExplorer)                              ,
                typeof(MapObjectToolbox)                            ,
                typeof(AnalysenExplorer)                            ,
                typeof(BriveVik.Easymap.Controls.Tabellenauswahl.Tabellenauswahl),
                typeof(ScaleExplorer)
            }; }
        }

        public override Type[] DockingFindZone
        {
            get { return new Type[] { 
                typeof(LayerAuswahl)                                ,
                typeof(InhaltExplorer)                              ,
                typeof(MapObjectToolbox)                            ,
                typeof(AnalysenExplorer)                            ,
                typeof(BriveVik.Easymap.Controls.Tabellenauswahl.Tabellenauswahl),
                typeof(ScaleExplorer)
			}; }

        }

        /// <summary>
        /// Docks on the left by default, is not auto-hidden, and top and bottom zones are excluded
        /// from zone lookup.
        /// </summary>
        public override State DockingState
        {
            get { return State.DockLeft; }
        }

        public override bool DockingAutoHiddenDefault
        {
            get { return (false); }
        }

        public override State[] DockingFindZoneExcludeStates
        {
            get { return new State[] { State.DockBottom, State.DockTop}; }
        }

        /// <summary>
        /// Does nothing unless both a document and a bound view exist. It updates only the
        /// hierarchy and Kundenebene commands, not the mode command, and then refreshes the
        /// toolstrip.
        /// </summary>
        private void DoUpdateCommands()
        {
            if ((Document != null) && (m_AggAnsicht != null))
            {
	            if (m_cmdNeuHier != null)
	            {
		            m_cmdNeuHier.Update(null);
	            }
                if (m_cmdKundenebene != null)
                {
                    m_cmdKundenebene.Update(null);
                }

				m_AggAnsicht.RefreshToolstrip();
            }
        }

        /// <summary>
        /// Calls the base first, then records in the plugin state that the panel is closed;
        /// UndeleteControl reverses this with false.
        /// </summary>
        protected override void DeleteControl()
        {
            base.DeleteControl();
            AggregationPluginState.SetDistrictVerwaltungClosed(Document, true);
        }
        protected override void UndeleteControl()
        {
            base.UndeleteControl();
            AggregationPluginState.SetDistrictVerwaltungClosed(Document, false);
        }


        /// <summary>
        /// Updates every command field that is set, including the mode command, which
        /// DoUpdateCommands leaves out.
        /// </summary>
        private void DocumentWideProperties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (m_cmdSwitchAggMode != null)
                m_cmdSwitchAggMode.Update(null);
            if (m_cmdPaste != null)
                m_cmdPaste.Update(null);
            if (m_cmdViewLog != null)
                m_cmdViewLog.Update(null);
            if (m_cmdNeuHier != null)
	            m_cmdNeuHier.Update(null);
            if (m_cmdKundenebene != null)
                m_cmdKundenebene.Update(null);

			// Guarded against a missing view, like DoUpdateCommands.
			if (m_AggAnsicht != null)
				m_AggAnsicht.RefreshToolstrip();
        }

        private void AggregationStructuresItemAdded(object sender, ItemAddedEventArgs e)
        {
	        DoUpdateCommands();
        }

        private void AggregationStructuresItemRemoved(object sender, ItemRemovedEventArgs e)
        {
	        DoUpdateCommands();
        }

        void AggregationStructureManager_SomeItemChanged(object sender, LTComponentChangedEventArgs e)
        {
            // Category is a flag set. A change that carries both Data and ProjectionVisible runs
            // DoUpdateCommands twice.
            if ((e.Category & ChangeCategory.Data) == ChangeCategory.Data)
            {
	            DoUpdateCommands();
            }
            if ((e.Category & ChangeCategory.ProjectionVisible) == ChangeCategory.ProjectionVisible)
            {
	            DoUpdateCommands();
            }
        }


        private void SomeDocContentChanged(object sender, EventArgs e)
        {
            // The update is queued on the deferrer, so it runs later rather than inside the undo
            // manager's Changed event.
            Deferrer.EnqueueDeferredAction(DoUpdateCommands);
        }

        private void MenuDelete_Click(object sender, EventArgs e)
        {
	        // The as-cast gives null when the selection is not an EMAggregationStructureComponent.
	        // The command is started with the view as its argument, as in the paste and copy
	        // handlers.
	        var c = new CommandStrukturLoeschen(m_AggAnsicht.Explorer.SelectedStructure as EMAggregationStructureComponent, Document);
	        c.BeginExecute(m_AggAnsicht);
        }

        private void MenuPaste_Click(object sender, EventArgs e)
        {
	        var c = new CommandPasteStructures(Document);
	        c.BeginExecute(m_AggAnsicht);
        }

        private void MenuCopy_Click(object sender, EventArgs e)
        {
	        var c = new CommandCopyStructures(m_AggAnsicht.Explorer.SelectedStructure as EMAggregationStructureComponent, Document);
	        c.BeginExecute(m_AggAnsicht);
        }
    }
}
