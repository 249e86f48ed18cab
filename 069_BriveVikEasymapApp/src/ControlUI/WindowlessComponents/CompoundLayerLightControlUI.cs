/*
 * Attaches a control UI to a CompoundLayerLight. It forwards export and Inseldarstellung commands
 * to the contained layers and handles objects dropped onto the layer. Bind subscribes to item and
 * drag events and adds the forwarding commands. Each item add or remove adds only the forwarding
 * commands still missing by name. DragOver chooses the allowed effect with the same insert checks
 * that DragDrop then applies to create and insert objects at the drop point. Dispose removes the
 * forwarding commands and the event handlers.
 */
using System;
using System.Linq;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.Controls.MapViewHelper.Kartenexport;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents {
    [BoundProperty("ControlName", BindingType.forceDeletion)]
    public class CompoundLayerLightControlUI: WindowlessComponentControlUI {
        #region Konstruktoren
        public CompoundLayerLightControlUI() {
        }
        #endregion
        #region Implementation
        #region IDisposable
        /// <summary>
        /// Handlers and forwarding commands are removed whether or not disposing is set, but the
        /// layer reference is cleared only when disposing.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (m_CompoundLayer != null) {
                UnbindLayerBoundCommands();
                m_CompoundLayer.Items.ItemAdded -= Items_ItemAdded;
                m_CompoundLayer.Items.ItemRemoved -= Items_ItemRemoved;
                m_CompoundLayer.DragDrop -= CompoundLayer_DragDrop;
                m_CompoundLayer.DragOver -= CompoundLayer_DragOver;
            }
            if (disposing) {
                m_CompoundLayer = null;
            }
            base.Dispose(disposing);
        }
        #endregion
        #region CompoundLayerLight-Bindung
        /// <summary>
        /// A non-CompoundLayerLight argument leaves m_CompoundLayer null and attaches nothing.
        /// </summary>
        public override void Bind(Common.ComponentModel.ILTComponent o) {
            base.Bind(o);
            m_CompoundLayer = o as CompoundLayerLight;
            if (m_CompoundLayer != null) {
                m_CompoundLayer.Items.ItemAdded += Items_ItemAdded;
                m_CompoundLayer.Items.ItemRemoved += Items_ItemRemoved;
                m_CompoundLayer.DragDrop += CompoundLayer_DragDrop;
                m_CompoundLayer.DragOver += CompoundLayer_DragOver;
                BindLayerBoundCommands();
            }
        }
        /// <summary>
        /// Adds and removes both only re-run BindLayerBoundCommands, which adds missing commands
        /// and removes none.
        /// </summary>
        private void Items_ItemRemoved(object sender, EventArgs e) {
            BindLayerBoundCommands();
        }
        private void Items_ItemAdded(object sender, EventArgs e) {
            BindLayerBoundCommands();
        }
        /// <summary>
        /// The drop's screen coordinates are converted to the layer control's client coordinates
        /// first, so every factory inserts at the same point. A Link effect or a refused drop
        /// inserts nothing. Each factory that accepts the layer, and that the layer accepts, is
        /// inserted, and any one insertion marks the event handled.
        /// </summary>
        private void CompoundLayer_DragDrop(object sender, BriveVik.WindowlessComponents.DragEventArgsF e) {
            TraceHelper.Assert(e.DragEventArgs.Effect != System.Windows.Forms.DragDropEffects.None, false);
            var location = m_CompoundLayer.Control.PointToClient(new System.Drawing.Point(e.DragEventArgs.X, e.DragEventArgs.Y)).FromGDI();
            if (EasymapDragDropHelper.CanInsertInto(Document, m_CompoundLayer, e.DragEventArgs.Data, e.DragEventArgs.Effect)) {
                if (e.DragEventArgs.Effect == System.Windows.Forms.DragDropEffects.Link) {
                    return;
                }
                var newObjectFactories = EasymapDragDropHelper.GetFactoryFromDataObject(Document, e.DragEventArgs.Data, e.DragEventArgs.Effect);
                foreach (var factory in newObjectFactories) {
                    if (factory != null && factory.CanInsertInto(m_CompoundLayer) && m_CompoundLayer.CanInsertObject(factory)) {
                        factory.CreateAndInsert(m_CompoundLayer, location);
                        e.Handled = true;
                    }
                }
            } else {
                return;
            }
        }

        /// <summary>
        /// Starts from the document's default effect, then sets None if any factory fails either
        /// insert check, and treats Link as None. Handled is set only when an effect other than
        /// None remains; every other path ends with None. For example, with two factories where
        /// only the second is refused, the result is None even though the first fits.
        /// </summary>
        private void CompoundLayer_DragOver(object sender, BriveVik.WindowlessComponents.DragEventArgsF e) {
            if (EasymapDragDropHelper.CanInsertInto(Document, m_CompoundLayer, e.DragEventArgs.Data, e.DragEventArgs.AllowedEffect)) {
                EasymapDragDropHelper.SetDefaultDragDropEffectForArgs(e, Document);
                var newObjectFactories = EasymapDragDropHelper.GetFactoryFromDataObject(Document, e.DragEventArgs.Data, e.DragEventArgs.Effect);
                foreach (var factory in newObjectFactories) {
                    if (!factory.CanInsertInto(m_CompoundLayer) || !m_CompoundLayer.CanInsertObject(factory)) {
                        e.DragEventArgs.Effect = System.Windows.Forms.DragDropEffects.None;
                    }
                }
                if (e.DragEventArgs.Effect == System.Windows.Forms.DragDropEffects.Link) {
                    e.DragEventArgs.Effect = System.Windows.Forms.DragDropEffects.None;
                }
                if (e.DragEventArgs.Effect != System.Windows.Forms.DragDropEffects.None) {
                    e.Handled = true;
                    return;
                }
            }
            e.DragEventArgs.Effect = System.Windows.Forms.DragDropEffects.None;
        }

        /// <summary>
        /// Name checks keep repeated calls from adding duplicates: a command is added only when no
        /// command of that name exists. Inseldarstellung commands are taken from the first
        /// contained geographic layer only, and each gets a forwarding command under the same name.
        /// </summary>
        private void BindLayerBoundCommands() {
            var exportCommand = new CommonCommands.CompoundLayer.MultiCommandForContainedLayers(m_CompoundLayer, CommandExportGeographicLayer.DefaultName);
            if (!m_CompoundLayer.Commands.Contains(exportCommand.Name)) {
                m_CompoundLayer.Commands.Add(exportCommand);
            }
            var layer = m_CompoundLayer.Childs.OfType<GeographicLayer>().FirstOrDefault();
            if (layer != null) {
                foreach (var cmd in layer.Commands.OfType<BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.InseldarstellungCommand>()) {
                    if (!m_CompoundLayer.Commands.Contains(cmd.Name)) {
                        var multicommand = new CommonCommands.CompoundLayer.MultiCommandForContainedLayers(m_CompoundLayer, cmd.Name);
                        m_CompoundLayer.Commands.Add(multicommand);
                    }
                }
            }
        }
        /// <summary>
        /// Names are collected into a list first so the command list is not changed while it is
        /// enumerated; then each forwarding command is removed by name.
        /// </summary>
        private void UnbindLayerBoundCommands() {
            var commands = m_CompoundLayer.Commands.OfType<CommonCommands.CompoundLayer.MultiCommandForContainedLayers>().Select(_cmd => _cmd.Name).ToList();
            foreach (var name in commands) {
                m_CompoundLayer.Commands.Remove(name);
            }
        }
        #endregion
        #endregion
        #region Properties
        /// <summary>
        /// Null until Bind receives a CompoundLayerLight, and again after disposing.
        /// </summary>
        private CompoundLayerLight m_CompoundLayer;
        #endregion
    }
}
