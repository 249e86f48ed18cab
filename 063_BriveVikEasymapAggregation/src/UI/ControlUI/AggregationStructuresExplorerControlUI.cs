/*
 * Keeps a tree explorer in step with the document's aggregation structure manager and turns the
 * explorer's events into document commands. Bind removes the handlers from any earlier explorer,
 * takes the new one, fills it with the manager's geographic structures and subscribes to explorer
 * and manager events. Manager changes queue a deferred refill, while delete, double-click, drop,
 * context-menu and tooltip requests go to commands, menus or descriptors. A caption edit is
 * wrapped in one undo container, opened on Changing and closed on Changed. Dragging a node packs a
 * layer factory chosen by the node's tag into a data object, and a counter keeps the explorer from
 * accepting its own drags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.DragDrop;
using BriveVik.Data.Common;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Components.PropertyPages;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Factories.PointStructures;
using BriveVik.Easymap.Aggregation.UI.Menu;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Aggregation.UI;
using BriveVik.Maps.Providers;
using BriveVik.Theming;
using BriveVik.Theming.Winforms;
using BriveVik.Undo;
using BriveVik.WindowlessComponents;
using BriveVik.Common.Controls;

namespace BriveVik.Easymap.Aggregation.UI.ControlUI
{
    /// <summary>
    /// Anzeigekomponente für die vorbereiteten Gebietsstrukturen im logischen Teil des Datenmodells
    /// </summary>
    internal class AggregationStructuresExplorerControlUI : BaseControlUI
    {
        /// <summary>
        /// Designer container, created in InitializeComponent; Dispose only forwards to the base
        /// class.
        /// </summary>
        System.ComponentModel.IContainer components;

        #region   _  Initialisieren und Freigeben
        /// <summary>
        /// Explorer currently bound by Bind, or null when Bind received something else; every
        /// handler and FillExplorerTree work through it.
        /// </summary>
        AggregationStructuresExplorer m_explorer;

        public AggregationStructuresExplorerControlUI()
            : base()
        {
            this.TraceCreation("AggregationStructuresExplorerControlUI()");
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #region - Verarbeiten der Aggregationsstrukturen

        /// <summary>
        /// Lazily filters the manager's items down to those that implement IGeographicStructure and
        /// skips the rest, so the tree never sees other item kinds. The sequence is re-evaluated on
        /// every Fill and reads Document, so Document must be set whenever it is enumerated.
        /// </summary>
        private System.Collections.Generic.IEnumerable<IGeographicStructure> TreeItems
        {
            get
            {
                foreach (var item in this.Document.AggregationStructureManager.Items)
                {
                    var geoStruct = item as IGeographicStructure;
                    if (geoStruct == null)
                        continue;
                    yield return geoStruct;
                }
            }
        }

        /// <summary>
        /// Refills the tree only when both a document and a bound explorer exist; otherwise it does
        /// nothing, which also covers a deferred refill that runs after the explorer was unbound.
        /// </summary>
        private void FillExplorerTree()
        {
            if (this.Document != null && m_explorer != null)
                m_explorer.Fill(TreeItems);
        }

        private void OnAggregationStructuresChanged()
        {
            // The refill is queued on the Deferrer rather than run here, so the tree is not
            // rebuilt from inside the manager's own change notification.
            Deferrer.EnqueueDeferredAction(FillExplorerTree);
        }

        private void AggregationStructuresItemAdded(object sender, ItemAddedEventArgs e)
        {
            OnAggregationStructuresChanged();
        }

        private void AggregationStructuresItemRemoved(object sender, ItemRemovedEventArgs e)
        {
            OnAggregationStructuresChanged();
        }

        /// <summary>
        /// Only creations, deletions (and their undo) and renames rebuild the tree. The category is
        /// a flag set, so one event that carries several flags enqueues several refreshes.
        /// </summary>
        private void AggregationStructureManager_SomeItemChanged(object sender, LTComponentChangedEventArgs e)
        {
            // Each flag is tested on its own, so a Category of Created | RenameItem passes two
            // tests and queues two refills; a change that carries none of the three flags, such as
            // a plain property edit, queues nothing.
            if ((e.Category & ChangeCategory.Created) == ChangeCategory.Created)
                OnAggregationStructuresChanged();

            if ((e.Category & ChangeCategory.Deleted) == ChangeCategory.Deleted)
                OnAggregationStructuresChanged();

            if ((e.Category & ChangeCategory.RenameItem) == ChangeCategory.RenameItem)
                OnAggregationStructuresChanged();

        }
        #endregion

        #region - Explorer-Actions
        /// <summary>
        /// Closes the undo container that Explorer_ChangingStructureCaption opened, so the whole
        /// rename becomes one undo step.
        /// </summary>
        private void Explorer_ChangedStructureCaption(object sender, EventArgs e)
        {
            if (this.Document.UndoManager != null)
            {
                // The container was opened with an empty name, so when it holds entries it takes
                // the name of the last nested UndoContainer on its stack; the check skips Last()
                // on a container with no entries.
                if (this.Document.UndoManager.CurrentUndoContainer != null && this.Document.UndoManager.CurrentUndoContainer.Count > 0)
                {
                    var c = this.Document.UndoManager.CurrentUndoContainer.UndoStack.Last() as UndoContainer;
                    if (c != null)
                        this.Document.UndoManager.CurrentUndoContainer.Name = c.Name;
                }
                // EndContainer runs whenever an undo manager exists, matching the BeginContainer
                // of the Changing handler, which tests the same condition.
                this.Document.UndoManager.EndContainer();
            }
        }

        /// <summary>
        /// Opens an unnamed undo container before the caption changes; the cancel argument is left
        /// alone, so the rename is never cancelled here.
        /// </summary>
        private void Explorer_ChangingStructureCaption(object sender, CancelEventArgs e)
        {
            if (this.Document.UndoManager != null)
                this.Document.UndoManager.BeginContainer(string.Empty, null);
        }

        /// <summary>
        /// Acts on the explorer's current selection rather than on the event arguments. A selection
        /// that is neither a point structure nor an aggregation structure component is ignored.
        /// </summary>
        private void Explorer_DeleteStructureRequested(object sender, AggregationStructuresExplorer.DeleteStructureRequestedEventArgs e)
        {
            // Point structures are tested first, so such a selection always gets its own delete
            // command even if it would also match the general structure type.
            BriveVik.Easymap.Aggregation.Components.PointStructures.EMPointStructure ps = m_explorer.SelectedStructure as BriveVik.Easymap.Aggregation.Components.PointStructures.EMPointStructure;
            if (ps != null)
            {
                var cmd = new BriveVik.Easymap.Aggregation.Commands.PointStructures.CommandKundenebeneLoeschen(this.Document, ps);
                // Update(null) refreshes Visible and Enabled, and the command starts only when
                // both are true, so a delete the command itself forbids is silently dropped.
                cmd.Update(null);
                if (cmd.Visible && cmd.Enabled)
                    cmd.BeginExecute(m_explorer, false);
            }
            else
            {
                EMAggregationStructureComponent structure = m_explorer.SelectedStructure as EMAggregationStructureComponent;

                if (structure != null)
                {
                    // Same pattern for other structures: update the command state, then start it
                    // only if it is visible and enabled.
                    CommandStrukturLoeschen cmd = new CommandStrukturLoeschen(structure, this.Document);
                    cmd.Update(null);
                    if (cmd.Visible && cmd.Enabled)
                        cmd.BeginExecute(m_explorer, false);
                }
            }
        }
        #endregion

        /// <summary>
        /// A background color change rebuilds the tree right away instead of going through the
        /// Deferrer.
        /// </summary>
        private void Explorer_BackColorChanged(object sender, EventArgs e)
        {
            this.FillExplorerTree();
        }

        /// <summary>
        /// Only forwards to the base class; the designer container is not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
 	        base.Dispose(disposing);
        }
        #endregion

        #region   _  Binden
        /// <summary>
        /// Rebinding first unsubscribes every handler from the previous explorer and from the
        /// manager, so a second Bind never doubles the handlers. That detach runs before base.Bind,
        /// so Document still reflects the state that was in place before this call.
        /// </summary>
        public override void Bind(ILTComponent o)
        {
            if (m_explorer != null)
            {
                m_explorer.ContextMenuRequested -= Explorer_ContextMenuRequested;
                m_explorer.TooltipRequested -= Explorer_TooltipRequested;
                m_explorer.DoubleClick -= Explorer_DoubleClick;
                m_explorer.ItemDrag -= Explorer_ItemDrag;
                m_explorer.DeleteStructureRequested -= Explorer_DeleteStructureRequested;
                m_explorer.DragOver -= Explorer_DragOver;
                m_explorer.DragDrop -= Explorer_DragDrop;
                m_explorer.ChangingStructureCaption -= Explorer_ChangingStructureCaption;
                m_explorer.ChangedStructureCaption -= Explorer_ChangedStructureCaption;
                m_explorer.BackColorChanged -= new EventHandler(Explorer_BackColorChanged);

                var structDoc = Document.AggregationStructureManager;

                structDoc.Items.ItemAdded -= AggregationStructuresItemAdded;
                structDoc.Items.ItemRemoved -= AggregationStructuresItemRemoved;
                structDoc.SomeItemChanged -= AggregationStructureManager_SomeItemChanged;
            }

            base.Bind(o);
            // Any object that is not an AggregationStructuresExplorer leaves m_explorer null, so
            // nothing is subscribed and later refills do nothing.
            m_explorer = o as AggregationStructuresExplorer;

            if (m_explorer != null)
            {
                m_explorer.ContextMenuRequested += Explorer_ContextMenuRequested;
                m_explorer.TooltipRequested += Explorer_TooltipRequested;
                m_explorer.DoubleClick += Explorer_DoubleClick;
                m_explorer.ItemDrag += Explorer_ItemDrag;
                m_explorer.DeleteStructureRequested += Explorer_DeleteStructureRequested;

                // The first fill runs synchronously here, before the drag, caption and manager
                // handlers are attached.
                m_explorer.Fill(this.TreeItems);

                m_explorer.DragOver += Explorer_DragOver;
                m_explorer.DragDrop += Explorer_DragDrop;
                m_explorer.ChangingStructureCaption += Explorer_ChangingStructureCaption;
                m_explorer.ChangedStructureCaption += Explorer_ChangedStructureCaption;
                m_explorer.BackColorChanged += new EventHandler(Explorer_BackColorChanged);

                // Document must already be set at this point, since its manager is dereferenced
                // without a check.
                var structDoc = Document.AggregationStructureManager;

                // From here on, additions, removals and the flagged changes in the manager all
                // lead to deferred refills.
                structDoc.Items.ItemAdded += AggregationStructuresItemAdded;
                structDoc.Items.ItemRemoved += AggregationStructuresItemRemoved;
                structDoc.SomeItemChanged += AggregationStructureManager_SomeItemChanged;
            }
        }
        #endregion

        #region - Drag_Drop aus/in Explorer-Treeview

        #region    ^ Ziehen
        /// <summary>
        /// Starts a drag for a tree node and offers it as a layer the drop target can link to. The
        /// factory depends on the node's tag: an AggregationStructure gets an aggregation layer
        /// factory that tries to establish the Kopplung, a PointStructure gets a logical
        /// point-structure layer factory, and any other IGeographicStructureBased gets a geographic
        /// layer factory built from the connection string of its physical layer. A tag that fits
        /// none of these, or that yields no connection string, starts no drag.
        /// </summary>
        private void Explorer_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The cast throws if the dragged item is not a TreeNode.
            var tn = (TreeNode)e.Item;

            #region   _  Datenübergabe vorbereiten
            BriveVik.WindowlessComponents.Special.Special.Factories.GeographicLayerFactory factory = null;

            var s = tn.Tag as AggregationStructure;
            if (s != null)
            {
                var structureFactory = new AggregationLayerFactory(s) { Document = this.Document, TryEstablishKopplung = true };
                factory = structureFactory;
            }
            else
            {
                var pointStructureFactory = tn.Tag as BriveVik.Maps.Aggregation.Physical.PointStructures.PointStructure;

                if (pointStructureFactory != null)
                {
                    var logicalPointStructureFactory = new EMPointStructureLogicalLayerFactory(pointStructureFactory) { Document = this.Document };
                    factory = logicalPointStructureFactory;
                }
                else
                {
                    var t = tn.Tag as IGeographicStructureBased;
                    if (t != null)
                    {
                        // The null-conditional turns both a missing geographic structure and a
                        // structure without a physical layer into null, so no connection string is
                        // looked up and no factory is built.
                        var physLayer = t.GetGeographicStructure()?.PhysicalLayer;
                        var conStr = physLayer != null ? ConnectionStringHelper.GetConnectionString(physLayer) : null;

                        if (conStr != null)
                        {
                            var layerFactory = new EMGeographicLayerFactory
                            {
                                ConnectionString = conStr,
                                Document = this.Document,
                            };
                            factory = layerFactory;
                        }
                    }
                }
            }

            // No suitable factory means there is nothing to drop, so the drag is never started.
            if (factory == null)
                return;

            // The factory is itself an IDataObject, and each format it reports is stored with the
            // factory object as its value, so a target asking for any of those formats receives
            // the factory. For an aggregation structure, the structure's own formats and data are
            // added next, followed by the name of the source document.
            var dataObject = new DataObject();

            // Factory als Layer-Factory von außen sichtbar machen
            IDataObject fd = factory;
            foreach (var format in fd.GetFormats())
                dataObject.SetData(format, fd);

            // Struktur an Clipboardformat anpassen
            if (s != null)
                foreach (var format in s.GetFormats())
                    dataObject.SetData(format, s.GetData(format));

            dataObject.SetData(BriveVik.Easymap.App.ClipboardFormats.DocProvidingProxyFormat.FormatSrcDocumentName, this.Document.Name);
            #endregion

            // The counter stays raised for the whole of the modal DoDragDrop call, so DragOver and
            // DragDrop ignore this control's own drag; the finally block lowers it again even if
            // the drag throws.
            m_nDragDropRunning++;
            try
            {
                var dragDrop = CreateDragDropOperation(tn);
                using (var tm = Services.Telemetry.StartOperation("AggregationStructureExplorerControlUI.DoDragDrop"))
                {
                    tm.Properties["Factory"] = factory?.GetType().Name;
                    // Only the Link effect is offered, and the effect the target picks is recorded
                    // in the telemetry operation together with the factory type.
                    var de = dragDrop.DoDragDrop(m_explorer, dataObject, DragDropEffects.Link);
                    tm.Properties["DragDropEffect"] = de.ToString();
                }
            }
            finally
            {
                m_nDragDropRunning--;
            }
        }

        /// <summary>
        /// Builds the drag visual from the node: its image comes from the tree's ImageList when
        /// ImageIndex is zero or more, otherwise it is null; the caption is the node text, and the
        /// effect texts come from the localized resources.
        /// </summary>
        private DragDropOperation CreateDragDropOperation(TreeNode tn)
        {
            var image = tn.ImageIndex < 0 ? null : tn.TreeView.ImageList.Images[tn.ImageIndex];
            var caption = tn.Text;

            var result = new DragDropOperation
            {
                Image = (image as Bitmap).FromGDI(),
                ElementCaption = caption,
                LinkEffectText = ControlUI_Resources.DragDropCur_LinkEffect,
                NoneEffectText = ControlUI_Resources.DragDropCur_NoEffect,
            };

            return result;
        }
        #endregion

        /// <summary>
        /// Number of drags this control has started and not yet finished; greater than zero means
        /// the drag in progress began here.
        /// </summary>
        int m_nDragDropRunning;

        #region    ^ Ablegen in Explorer TreeView
        /// <summary>
        /// Accepts only drops from other sources that carry the "AggregationStructureName" format,
        /// and hands the whole data object to CommandDropStructures.
        /// </summary>
        private void Explorer_DragDrop(object sender, DragEventArgs e)
        {
            if (this.m_nDragDropRunning > 0)
                return;

            if (!e.Data.GetDataPresent("AggregationStructureName"))
                return;

            var cmd = new CommandDropStructures(this.Document, e.Data);
            cmd.BeginExecute(m_explorer, false);
        }

        /// <summary>
        /// Offers Copy only for data in the "AggregationStructureName" format and does not touch
        /// Effect otherwise, so other data and this control's own drags get no Copy effect here.
        /// </summary>
        private void Explorer_DragOver(object sender, DragEventArgs e)
        {
            if (this.m_nDragDropRunning > 0)
                return;

            if (e.Data.GetDataPresent("AggregationStructureName"))
                e.Effect = DragDropEffects.Copy;
        }
        #endregion
        #endregion

        #region - Tooltip und ContextMenu
        /// <summary>
        /// Chooses the menu from the clicked structure: with no structure, a menu for the explorer
        /// as a whole; otherwise a structure menu for one object. Structures that are not
        /// ILTComponent are wrapped in BaseLayerComponentSurrogates. A BaseLayerHolderComponent is
        /// replaced by a surrogate for its logical layer, and a PointStructure by a
        /// PointStructureRootSurrogate, so the menu never opens the underlying object itself.
        /// </summary>
        private void Explorer_ContextMenuRequested(object sender, AggregationStructuresExplorer.AggregationStructuresExplorerEventArgs e)
        {
            // Wenn kein Objekt selektiert ist: Aggregationsstruktur hinzufügen
            if (e.GeographicStructure == null)
            {
                AggregationExplorerContextMenu.ThemedControl ctx = new AggregationExplorerContextMenu.ThemedControl();
                ctx.Document = Document;
                ctx.Show(m_explorer, e.Point);
                return;
            }

            // Zugeordnetes Objekt des Morpheus-Baums finden, Bindung zur Grundebene herstellen
            ILTComponent o = e.GeographicStructure as ILTComponent;
            if (o == null)
                o = new BaseLayerComponentSurrogates(e.GeographicStructure, Document);

            // Surrogat anlegen, weil ansonsten das entsprechende Objekt mit dem ContextMenu geöffnet würde
            if (o is BaseLayerHolderComponent)
                o = new BaseLayerComponentSurrogates(((BaseLayerHolderComponent)e.GeographicStructure).LogicalLayer, Document);

            // Surrogat anlegen, weil ansonsten das entsprechende Objekt mit dem ContextMenu geöffnet würde
            if (o is PointStructure)
                o = new PointStructureRootSurrogate((PointStructure)e.GeographicStructure, Document);

            // Kontextmenu füllen
            AggregationStructureContextMenu ctxMenu = new AggregationStructureContextMenu(m_explorer, Document);

            // The structure menu is given exactly one selected object, the possibly wrapped
            // structure.
            ctxMenu.SelectedObjects.Add(o);

            ctxMenu.Show(m_explorer, e.Point);
        }

        void Ctx_DeleteRequested(object sender, EventArgs e)
        {
            AggregationStructureContextMenu ctx = sender as AggregationStructureContextMenu;

            if (ctx == null || ctx.SelectedObjects == null)
                return;

            DocumentHelper.DeleteComponents(this.Document, ctx.SelectedObjects.Cast<ILTComponent>().ToArray());

            OnAggregationStructuresChanged();
        }

        /// <summary>
        /// Shows a tooltip only for a logical layer, given directly or held by a
        /// BaseLayerHolderComponent; for anything else, or when no type description is found,
        /// TooltipText stays as it was.
        /// </summary>
        private void Explorer_TooltipRequested(object sender, AggregationStructuresExplorer.AggregationStructuresExplorerTooltipEventArgs e)
        {
            var l = e.GeographicStructure as ILogicalLayer;

            if (l == null)
            {
                var holder = e.GeographicStructure as BaseLayerHolderComponent;
                if (holder != null)
                    l = holder.LogicalLayer;
            }

            if (l != null)
            {
                BriveVik.Common.UIElements.UITypeDescriptor d = BriveVik.Maps.Aggregation.UI.UITypeDescriptor.StructuralUIDescriptor.Default;
                BriveVik.Common.UIElements.TypeDescription desc = d.GetTypeDescription(l, null, new BriveVik.Drawing.Size(), false);

                if (desc == null)
                    return;

                // The hint is reset before FullCaption is read, so the tooltip text is built from
                // the description with this setting.
                desc.SkipCategoriesHint = 0;
                e.TooltipText = desc.FullCaption;
            }
        }

        /// <summary>
        /// A double-click starts an edit command for the clicked structure, with the explorer
        /// passed to BeginExecute.
        /// </summary>
        private void Explorer_DoubleClick(object sender, AggregationStructuresExplorer.AggregationStructuresExplorerEventArgs e)
        {
            CommandEditStructure cmd = new CommandEditStructure(e.GeographicStructure, Document);
            cmd.BeginExecute(m_explorer, false);
        }
        #endregion
    }

    #region - Zeichenketten

    #region   _  Lokalisierbare Zeichenketten
    /// <summary>
    /// Typed access to the string resources of this UI part; all lookups share one lazily created
    /// ResourceManager and the culture held in Culture.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ControlUI_Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ControlUI_Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first use and then reused; the base name must match
                // the embedded resource, or lookups will fail.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.Aggregation.UI.ControlUI.ControlUI_Resources", typeof(ControlUI_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                // Null means ResourceManager.GetString falls back to the current UI culture.
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each property below reads the string stored under its own name as the key, in the chosen
        /// culture, and returns null if that key is missing.
        /// </summary>
        internal static string AutomatischeKorrektur
        {
            get
            {
                return ResourceManager.GetString("AutomatischeKorrektur", resourceCulture);
            }
        }

        /// <summary>
        /// Effect text for a link drop, shown by the drag visual built in CreateDragDropOperation.
        /// </summary>
        internal static string DragDropCur_LinkEffect
        {
            get
            {
                return ResourceManager.GetString("DragDropCur_LinkEffect", resourceCulture);
            }
        }

        /// <summary>
        /// Effect text shown by the same drag visual when the drop target accepts no effect.
        /// </summary>
        internal static string DragDropCur_NoEffect
        {
            get
            {
                return ResourceManager.GetString("DragDropCur_NoEffect", resourceCulture);
            }
        }

        internal static string Fmt_0Geloescht
        {
            get
            {
                return ResourceManager.GetString("Fmt_0Geloescht", resourceCulture);
            }
        }

        internal static string Fmt_EigenschaftXGeaendert
        {
            get
            {
                return ResourceManager.GetString("Fmt_EigenschaftXGeaendert", resourceCulture);
            }
        }

        internal static string FmtHinweisStrukturWirdGeloescht
        {
            get
            {
                return ResourceManager.GetString("FmtHinweisStrukturWirdGeloescht", resourceCulture);
            }
        }

        internal static string FmtKorrekturZuordnungZuVieleEinträge
        {
            get
            {
                return ResourceManager.GetString("FmtKorrekturZuordnungZuVieleEinträge", resourceCulture);
            }
        }

        internal static string FmtKorrekturZuordnungZuWenigeEinträge
        {
            get
            {
                return ResourceManager.GetString("FmtKorrekturZuordnungZuWenigeEinträge", resourceCulture);
            }
        }

        internal static string HinzufuegenNichtMoeglichKeineFreienNummern
        {
            get
            {
                return ResourceManager.GetString("HinzufuegenNichtMoeglichKeineFreienNummern", resourceCulture);
            }
        }

        internal static string MsgAendernVonDistriktendatenNurImPlanungsmodus
        {
            get
            {
                return ResourceManager.GetString("MsgAendernVonDistriktendatenNurImPlanungsmodus", resourceCulture);
            }
        }

        internal static string MsgAendernVonDistriktenNurImPlanungsmodus
        {
            get
            {
                return ResourceManager.GetString("MsgAendernVonDistriktenNurImPlanungsmodus", resourceCulture);
            }
        }

        internal static string MsgAendernVonZuordnungenNurImPlanungsmodus
        {
            get
            {
                return ResourceManager.GetString("MsgAendernVonZuordnungenNurImPlanungsmodus", resourceCulture);
            }
        }

        internal static string MsgZuordnungstabelleSchreibgeschuetzt
        {
            get
            {
                return ResourceManager.GetString("MsgZuordnungstabelleSchreibgeschuetzt", resourceCulture);
            }
        }

        internal static string UmbenennenDerGebietsebene0In1
        {
            get
            {
                return ResourceManager.GetString("UmbenennenDerGebietsebene0In1", resourceCulture);
            }
        }

        internal static string UmbennungNachAenderungDerGebietsnummer
        {
            get
            {
                return ResourceManager.GetString("UmbennungNachAenderungDerGebietsnummer", resourceCulture);
            }
        }

        internal static string Zuordnung
        {
            get
            {
                return ResourceManager.GetString("Zuordnung", resourceCulture);
            }
        }

        internal static string ZuordnungNachObenFestlegen
        {
            get
            {
                return ResourceManager.GetString("ZuordnungNachObenFestlegen", resourceCulture);
            }
        }

        /// <summary>
        /// Like every property here, the result follows the Culture setting at the moment of the
        /// call, not the culture that was current when the manager was created.
        /// </summary>
        internal static string ZuordnungNachObenFestlegenFuerPunkte
        {
            get
            {
                return ResourceManager.GetString("ZuordnungNachObenFestlegenFuerPunkte", resourceCulture);
            }
        }
    }
    #endregion
    #endregion
}
