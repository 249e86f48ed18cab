/*
 * Adds a fixed set of Inseldarstellung commands to one layer's command list and takes them off
 * again. Attach picks the first command by layer kind: a GeographicLayer gets the marked-areas
 * command, and any other layer gets the selection-as-mask command. Six more commands follow. Each
 * Add places the command according to UseSubMenu and records it. It also creates a listener that
 * opens an undo container on the document before a mask is set and ends it afterwards. Detach,
 * which Dispose calls, removes only the recorded commands and disposes the listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands;
using LayerBased = BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.LayerBased;
using EMLayerBased = BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.LayerBased;

namespace BriveVik.Easymap.App.ControlUI.InseldarstellungCommandManager {
    /// <summary>
    /// Adds the Inseldarstellung commands that refer to one layer to the layer's command list and
    /// removes them again; the layer counterpart of InseldarstellungMapCommandManager. Each command
    /// gets a listener bound to the document; Detach disposes them.
    /// </summary>
    public class InseldarstellungLayerCommandManager : IDisposable {
        private WindowlessComponent m_wc;
        private EMDocument m_doc;
        /// <summary>
        /// Created by the first Add and set to null by Detach, so a later Attach starts a fresh
        /// list.
        /// </summary>
        private List<InseldarstellungCommandListener> _etablishedListeners;
        /// <summary>
        /// Holds only the commands added here, so Detach leaves other commands on the layer
        /// untouched; calling Attach twice without Detach adds every command a second time.
        /// </summary>
        private readonly List<InseldarstellungCommand> _attachedCommands = new List<InseldarstellungCommand>();

        public InseldarstellungLayerCommandManager() {
        }

        public InseldarstellungLayerCommandManager(WindowlessComponent wc) {
            Component = wc;
        }

        public InseldarstellungLayerCommandManager(WindowlessComponent wc, EMDocument doc)
            : this(wc) {
            m_doc = doc;
        }

        public EMDocument Document { get => m_doc; set => m_doc = value; }

        /// <summary>
        /// The layer whose commands are managed.
        /// </summary>
        public WindowlessComponent Component { get => m_wc; set => m_wc = value; }

        public bool UseSubMenu { get; set; }

        public void Attach() {
            // With no layer or no command list, nothing is added and no listener is created.
            if (Component?.Commands == null) return;

            // An area layer gets the "marked areas" command that follows the layer's map.
            if (Component is GeographicLayer gl)
                Add(new InseldarstellungMarkierteFuerElementsCommand(gl));
            else
                Add(new LayerBased.CommandSetSelectionAsMask(Component));

            Add(new EMLayerBased.CommandSetMaskByList(Component));
            Add(new LayerBased.CommandRemoveInseldarstellung(Component));
            Add(new LayerBased.CommandResetInseldarstellung(Component));
            Add(new EMLayerBased.CommandSetMaskFreihandKreis(Component));
            Add(new EMLayerBased.CommandSetMaskFreihandRechteck(Component));
            Add(new EMLayerBased.CommandSetMaskFreihandPolygon(Component));
        }

        private void Add(InseldarstellungCommand cmd) {
            if (_etablishedListeners == null) _etablishedListeners = new List<InseldarstellungCommandListener>();
            // The listener captures m_doc now, so setting Document after Attach does not reach
            // listeners already created.
            _etablishedListeners.Add(new InseldarstellungCommandListener(m_doc, cmd));
            InseldarstellungMapCommandManager.MoveToInseldarstellungSubmenu(cmd, UseSubMenu);
            Component.Commands.Add(cmd);
            _attachedCommands.Add(cmd);
        }

        public void Detach() {
            if (Component?.Commands != null) {
                foreach (var c in _attachedCommands) {
                    // A command already removed from the layer by other code is skipped.
                    if (Component.Commands.Contains(c)) Component.Commands.Remove(c);
                }
            }
            _attachedCommands.Clear();

            if (_etablishedListeners != null) {
                foreach (var l in _etablishedListeners)
                    l.Dispose();
                // Set to null rather than cleared, so calling Detach again does nothing here.
                _etablishedListeners = null;
            }
        }

        public void Dispose() {
            Detach();
        }
    }

    /// <summary>
    /// Makes each mask change of an Inseldarstellung command one undo step of the document: the
    /// step is opened before the mask is set and closed (or cancelled) afterwards.
    /// </summary>
    public class InseldarstellungCommandListener : IDisposable {
        private EMDocument m_doc;
        private InseldarstellungCommand m_cmd;
        /// <summary>
        /// True only between a BeforeSetMask that actually opened a container and the next
        /// AfterSetMask, so AfterSetMask never ends a container this listener did not open.
        /// </summary>
        private bool m_containerOpen;

        public InseldarstellungCommandListener(EMDocument doc, InseldarstellungCommand cmd) {
            m_doc = doc;
            m_cmd = cmd;
            if (m_cmd != null) {
                m_cmd.BeforeSetMask += Cmd_BeforeSetMask;
                m_cmd.AfterSetMask += Cmd_AfterSetMask;
            }
        }

        private void Cmd_BeforeSetMask(object sender, EventArgs e) {
            var undo = m_doc?.UndoManager;
            // Without a document or undo manager, no container is opened and the matching
            // AfterSetMask returns at its first check.
            if (undo == null) return;
            undo.BeginContainer(m_cmd.GetToolItemText());
            m_containerOpen = true;
        }

        private void Cmd_AfterSetMask(object sender, InseldarstellungCommand.InseldarstellungCommandEventArgs e) {
            if (!m_containerOpen) return;
            // Cleared before ending the container, so a repeated AfterSetMask cannot end it twice.
            m_containerOpen = false;
            var undo = m_doc?.UndoManager;
            if (undo == null) return;
            try {
                if (e != null && e.Cancelled)
                    undo.CancelCurrentContainer();
            }
            finally {
                // Runs in finally so the container is closed even if cancelling it throws.
                undo.EndContainer();
            }
        }

        public void Dispose() {
            if (m_cmd != null) {
                m_cmd.BeforeSetMask -= Cmd_BeforeSetMask;
                m_cmd.AfterSetMask -= Cmd_AfterSetMask;
            }
            // Clearing both makes a second Dispose do nothing, and a late BeforeSetMask finds no
            // document and opens nothing.
            m_cmd = null;
            m_doc = null;
        }
    }
}
