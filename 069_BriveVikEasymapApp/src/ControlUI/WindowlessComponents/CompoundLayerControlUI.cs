/*
 * Attaches a control UI to a CompoundLayer and keeps that layer's command list in step with its
 * contents. Bind moves the event handlers to the new layer and builds the two Inseldarstellung
 * command managers. It also adds fixed layout, legend and replace commands, then builds the
 * commands aimed at one contained geographic layer. Adding or removing a direct child raises
 * LayerForCommandsChanged, whose handler removes and rebuilds those targeted commands. A physical
 * map change on the target layer rebuilds only the specific LTT-loading commands. Dispose releases
 * the managers, the handlers and the targeted commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.ControlUI.CommonCommands;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;
using BriveVik.Easymap.App.ControlUI.InseldarstellungCommandManager;
using BriveVik.Easymap.App.ControlUI.SpecialCommands;
using BriveVik.Easymap.App.ControlUI.SpecialCommands.ExportPermissions;
using BriveVik.Easymap.App.ControlUI.SpecialCommands.GeographicLayerCommands;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Export.Kartenexport;
using BriveVik.Easymap.Controls.MapViewHelper.Kartenexport;
using BriveVik.Maps.Providers.MELRANIA.UI.Commands;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents {
    [BoundProperty("ControlName", BindingType.forceDeletion)]
    public class CompoundLayerControlUI : WindowlessComponentControlUI {
        #region Konstruktoren
        /// <summary>
        /// Subscribing to its own event sends every direct child add or remove through
        /// OnLayerForCommandsChanged; without it the targeted commands would not follow changes
        /// made after Bind.
        /// </summary>
        public CompoundLayerControlUI() {
            LayerForCommandsChanged += CompoundLayerControlUI_LayerForCommandsChanged;
        }
        #endregion

        #region Implementation
        #region IDisposable
        /// <summary>
        /// Disposes and clears both managers; clearing the fields makes a repeated call, as from
        /// Bind followed by Dispose, do nothing further.
        /// </summary>
        protected void DisposeInseldarstellungManagers() {
            if (m_layerCmdMgr != null) {
                m_layerCmdMgr.Dispose();
            }
            m_layerCmdMgr = null;
            if (m_mapCmdMgr != null) {
                m_mapCmdMgr.Dispose();
            }
            m_mapCmdMgr = null;
        }
        /// <summary>
        /// Cleanup runs only when disposing. The managers go first, then the PhysicalMapChanged
        /// handler on the remembered target layer, then the targeted commands and layer handlers,
        /// which are skipped if the layer or its command list is null.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                DisposeInseldarstellungManagers();
                DetachLayerForCommands();

                if (m_CompoundLayer != null && m_CompoundLayer.Commands != null) {
                    UnbindLayerBoundCommands();
                    m_CompoundLayer.Commands.UpdateCommands -= Commands_UpdateCommands;
                    m_CompoundLayer.Items.ItemAdded -= Items_ItemAdded;
                    m_CompoundLayer.Items.ItemRemoved -= Items_ItemRemoved;
                }
                m_CompoundLayer = null;
            }
            base.Dispose(disposing);
        }
        #endregion
        #region CompoundLayer-Bindung
        /// <summary>
        /// Rebinding first drops the handlers on any previous compound layer so its events no
        /// longer reach this control. It also disposes the old managers before new ones are made. A
        /// non-CompoundLayer argument leaves m_CompoundLayer null, and nothing further is attached.
        /// </summary>
        public override void Bind(ILTComponent o) {
            base.Bind(o);
            if (m_CompoundLayer != null) {
                m_CompoundLayer.Commands.UpdateCommands -= Commands_UpdateCommands;
                m_CompoundLayer.Items.ItemAdded -= Items_ItemAdded;
                m_CompoundLayer.Items.ItemRemoved -= Items_ItemRemoved;
            }
            m_CompoundLayer = o as CompoundLayer;
            DisposeInseldarstellungManagers();
            if (m_CompoundLayer != null) {
                CommonCommands.GeographicLayerCommands.BaseDefinedCommandReplacement.ReplaceBaseDefinedCommands(m_CompoundLayer, Document);
                m_CompoundLayer.Items.ItemAdded += Items_ItemAdded;
                m_CompoundLayer.Items.ItemRemoved += Items_ItemRemoved;
                m_layerCmdMgr = new InseldarstellungLayerCommandManager(m_CompoundLayer, Document);
                m_layerCmdMgr.UseSubMenu = true;
                m_layerCmdMgr.Attach();
                m_mapCmdMgr = new InseldarstellungMapCommandManager(m_CompoundLayer, Document);
                // The map command manager is built either way, but it is enabled as a layer
                // command source only when the static setting allows it.
                m_mapCmdMgr.Enabled = InseldarstellungMapCommandManager.ShowInseldarstellungMapCommandsAsLayerCommands;
                m_mapCmdMgr.UseSubMenu = true;
                m_mapCmdMgr.Attach();
                m_CompoundLayer.Commands.Add(new CommandLayoutKopieren(m_CompoundLayer, Document));
                m_CompoundLayer.Commands.Add(new CommandLayoutEinfuegen(m_CompoundLayer, Document));
                m_CompoundLayer.Commands.Add(new CommandNeueGebietslegendeInInhaltsansicht(Document, m_CompoundLayer));
                m_CompoundLayer.Commands.Add(new CommandNeueGebietslegendeBlatt(Document, m_CompoundLayer));
                m_CompoundLayer.Commands.Add(new EMCommandReplaceCompoundLogicalLayer(m_CompoundLayer, Document));
                // Builds the targeted commands once for the initial contents; UpdateCommands is
                // subscribed only after all commands are in place.
                OnLayerForCommandsChanged();
                m_CompoundLayer.Commands.UpdateCommands += Commands_UpdateCommands;
            }
        }
        /// <summary>
        /// Every contained geographic layer that supports it gets its own click-add command. The
        /// remaining commands need a target layer and are skipped when there is none.
        /// CommandLoadLtt receives the logical layers of all geographic layers, not only those of
        /// the target.
        /// </summary>
        private void BindLayerBoundCommands() {
            foreach (GeographicLayer gl in m_CompoundLayer.GeographicLayers) {
                if (CommandElementeDurchKlickHinzufuegen.CanUseFor(gl)) {
                    m_CompoundLayer.Commands.Add(new CommandElementeDurchKlickHinzufuegen(gl, Document));
                }
            }
            if (LayerForCommands == null) {
                return;
            }
            m_CompoundLayer.Commands.Add(new CommandOpenGeographicLayerTable(LayerForCommands, Document));
            m_CompoundLayer.Commands.Add(new CommandResetGeographicTable(LayerForCommands, Document));
            m_CompoundLayer.Commands.Add(new CommandSearchMapElements(LayerForCommands, Document));
            // One permissions object is passed for both permission parameters of the export
            // command.
            EMExportPermissions permissions = new EMExportPermissions(Document);
            m_CompoundLayer.Commands.Add(new EMCommandExportGeographicLayer(LayerForCommands, permissions, permissions, Document));
            m_CompoundLayer.Commands.Add(new CommandExportWktCsv(LayerForCommands));
            m_CompoundLayer.Commands.Add(new CommandCreateSqlServerImportScript(LayerForCommands));
            m_CompoundLayer.Commands.Add(new CommandLoadLtt(m_CompoundLayer.GeographicLayers.Select(_gl => _gl.LogicalLayer)));
        }
        /// <summary>
        /// Removes commands by the names BindLayerBoundCommands adds them under; the export command
        /// goes under CommandExportGeographicLayer.DefaultName. CommandLoadLtt instances are found
        /// by type and copied to an array first, so the list is not changed while it is being
        /// enumerated.
        /// </summary>
        private void UnbindLayerBoundCommands() {
            m_CompoundLayer.Commands.Remove(CommandOpenGeographicLayerTable.CommandName);
            m_CompoundLayer.Commands.Remove(CommandResetGeographicTable.CommandName);
            m_CompoundLayer.Commands.Remove(CommandSearchMapElements.CommandName);
            m_CompoundLayer.Commands.Remove(CommandExportGeographicLayer.DefaultName);
            m_CompoundLayer.Commands.Remove(CommandElementeDurchKlickHinzufuegen.CommandName);
            m_CompoundLayer.Commands.Remove(CommandExportWktCsv.CommandName);
            m_CompoundLayer.Commands.Remove(CommandCreateSqlServerImportScript.CommandName);
            foreach (Command c in m_CompoundLayer.Commands.Where(_cmd => _cmd is CommandLoadLtt).ToArray()) {
                m_CompoundLayer.Commands.Remove(c);
            }
        }
        #endregion
        #region Ziellayer-Bindung
        #region Attach/Detatch
        /// <summary>
        /// Subscribes to the current target layer and remembers it. LayerForCommands is recomputed
        /// on every read and may name another layer by the time DetachLayerForCommands runs.
        /// </summary>
        private void AttachLayerForCommands() {
            if (LayerForCommands != null) {
                LayerForCommands.PhysicalMapChanged += LayerForCommands_PhysicalMapChanged;
            }
            m_PrevLayerForCommands = LayerForCommands;
        }
        private GeographicLayer m_PrevLayerForCommands;
        private void DetachLayerForCommands() {
            if (m_PrevLayerForCommands != null) {
                m_PrevLayerForCommands.PhysicalMapChanged -= LayerForCommands_PhysicalMapChanged;
            }
        }
        #endregion
        public event EventHandler LayerForCommandsChanged;
        private void CompoundLayerControlUI_LayerForCommandsChanged(object sender, EventArgs e) {
            OnLayerForCommandsChanged();
        }
        /// <summary>
        /// Full rebuild whenever the target layer may have changed. The old target's handler is
        /// detached and the old commands are removed before new ones are added. The new target is
        /// attached last, so m_PrevLayerForCommands names the layer actually subscribed. Does
        /// nothing while m_CompoundLayer is null.
        /// </summary>
        private void OnLayerForCommandsChanged() {
            if (m_CompoundLayer == null) {
                return;
            }
            DetachLayerForCommands();
            UnbindCommandProgress();
            RemoveLoadLttCommands();
            UnbindLayerBoundCommands();
            BindLayerBoundCommands();
            AddLoadLttCommands();
            BindCommandProgress();
            AttachLayerForCommands();
        }

        /// <summary>
        /// First geographic layer found whose logical layer is not a border-text layer, or null if
        /// there is none. For example, with a border-text layer found before a plain layer, the
        /// plain layer is chosen.
        /// </summary>
        private GeographicLayer LayerForCommands => m_CompoundLayer.FindByType<GeographicLayer>(false).Where(_gl => !(_gl.LogicalLayer is Maps.Providers.ILogicalBordertextLayer)).FirstOrDefault();

        #region Etiketten-Behandlung
        /// <summary>
        /// True only when the sender is a component whose parent is this compound layer, so items
        /// added inside nested containers trigger no rebuild. A missing parent also fails the
        /// assertion.
        /// </summary>
        private bool HandleItemEvent(object sender) {
            var wc = sender as WindowlessComponent;
            TraceHelper.Assert(wc?.Parent != null, false);
            return wc?.Parent == m_CompoundLayer;
        }

        private void Items_ItemRemoved(object sender, EventArgs e) {
            if (HandleItemEvent(sender) && LayerForCommandsChanged != null) {
                LayerForCommandsChanged(this, EventArgs.Empty);
            }
        }

        private void Items_ItemAdded(object sender, EventArgs e) {
            if (HandleItemEvent(sender) && LayerForCommandsChanged != null) {
                LayerForCommandsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A new physical map can change which specific LTT loads are available, so only those
        /// commands are rebuilt and the other targeted commands stay.
        /// </summary>
        private void LayerForCommands_PhysicalMapChanged(object sender, EventArgs e) {
            RemoveLoadLttCommands();
            AddLoadLttCommands();
        }

        #endregion
        #endregion
        /// <summary>
        /// Updates every command against the document's form. One try block wraps the whole loop,
        /// so the first exception is shown to the user and the remaining commands are not updated
        /// in that pass.
        /// </summary>
        private void Commands_UpdateCommands(object sender, EventArgs e) {
            try {
                foreach (Command c in m_CompoundLayer.Commands) {
                    ((ICommand)c).Update(Document.Form);
                }
            } catch (Exception ex) {
                TraceHelper.DisplayError(Document.Form.ToIWindow(), ex);
            }
        }
        private void AddLoadLttCommands() {
            // Command creation is set up for the document before the factory is asked for the
            // available commands.
            CommonCommands.GeographicLayerCommands.EMCommandLoadLtt.SetCommandCreation(Document);
            foreach (CommandLoadSpecificLtt c in CommandLoadSpecificLttFactory.GetAvailableCommands(m_CompoundLayer.GeographicLayers.Select(_gl => _gl.LogicalLayer))) {
                m_CompoundLayer.Commands.Add(c);
            }
        }

        /// <summary>
        /// Matches are copied to an array before removal so the command list is not changed while
        /// being enumerated.
        /// </summary>
        private void RemoveLoadLttCommands() {
            foreach (Command c in m_CompoundLayer.Commands.Where(_cmd => _cmd is CommandLoadSpecificLtt).ToArray()) {
                m_CompoundLayer.Commands.Remove(c);
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Null until Bind receives a CompoundLayer and again after Dispose; most handlers depend
        /// on it being set.
        /// </summary>
        private CompoundLayer m_CompoundLayer;
        #endregion
        #region Explizite Dependenzen
        private InseldarstellungLayerCommandManager m_layerCmdMgr;
        private InseldarstellungMapCommandManager m_mapCmdMgr;
        #endregion
    }
}
