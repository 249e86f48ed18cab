/*
 * Adds a fixed set of seven mask commands to a WindowlessComponent's command list and removes them
 * again. Each command is bound to the GeographicArea that contains the component and is paired
 * with a listener built from the manager's document. Attach needs that map ancestor; without one
 * it waits on the component's Changed event and retries once a Parent change yields a map. Detach
 * removes the commands by type and disposes the listeners, and Dispose calls Detach. A nested
 * layer-bound variant retargets itself to its layer's current map before each update.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Dialogs.InseldarstellungOverview;
using BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.MapBased;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased;
using System;
using System.Collections.Generic;
using System.Linq;
using CommandSetMaskByList = BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.MapBased.CommandSetMaskByList;

namespace BriveVik.Easymap.App.ControlUI.InseldarstellungCommandManager {
    public class InseldarstellungMapCommandManager : IDisposable {
        WindowlessComponent m_wc = null;
        EMDocument m_doc = null;
        #region ctor
        static InseldarstellungMapCommandManager() {
            ShowInseldarstellungMapCommandsAsLayerCommands = true;
        }
        /// <summary>
        /// Leaves Enabled false and Component null, so Attach adds nothing until both are set.
        /// </summary>
        public InseldarstellungMapCommandManager() {
        }
        public InseldarstellungMapCommandManager(WindowlessComponent wc) {
            Component = wc;
            Enabled = true;
        }
        public InseldarstellungMapCommandManager(WindowlessComponent wc, EMDocument doc)
            : this(wc) {
            m_doc = doc;
        }
        #endregion

        /// <summary>
        /// Attach builds every listener from this value, so it has to be set before Attach runs for
        /// the listeners to receive it.
        /// </summary>
        public EMDocument Document { get => m_doc; set => m_doc = value; }

        /// <summary>
        /// Das vom Manager verwaltete WindowlessComponent. 
        /// Beim Setzen wird die übergeordnete GeographicArea ermittelt.
        /// </summary>
        public WindowlessComponent Component {
            get {
                return m_wc;
            }
            // Setting the component recomputes Map from its ancestors, so Map is null while the
            // component is not inside a map.
            set {
                m_wc = value;
                Map = m_wc.FindTypedParent<GeographicArea>();
            }
        }

        public static bool ShowInseldarstellungMapCommandsAsLayerCommands { get; set; }

        public GeographicArea Map { get; private set; }
        public bool Enabled { get; set; }
        public bool UseSubMenu { get; set; }

        /// <summary>
        /// Created lazily, with one entry per command added by Attach. Detach disposes every entry
        /// and resets the field to null.
        /// </summary>
        List<InseldarstellungCommandListener> _etablishedListeners = null;

        void AttachInseldarstellungCommandListener(EMDocument doc, InseldarstellungCommand cmd) {
            if (_etablishedListeners == null) _etablishedListeners = new List<InseldarstellungCommandListener>();

            _etablishedListeners.Add(new InseldarstellungCommandListener(m_doc, cmd));
        }

        /// <summary>
        /// Returns true when the component's current map ancestor differs from the cached Map, for
        /// example after the component moved to another map or lost its parent.
        /// </summary>
        public bool IsInvalid() {
            var area = Component?.FindTypedParent<GeographicArea>();
            return area != this.Map;
        }

        /// <summary>
        /// Refreshes Map first, then adds seven commands in a fixed order. For each one, the
        /// listener is registered and the text optionally rewritten before the command joins
        /// Component.Commands.
        /// </summary>
        public void Attach() {
            Map = Component?.FindTypedParent<GeographicArea>();

            // A component not yet inside a map gets the commands once it is placed into one.
            if (Map == null && Component != null) Component.Changed += Component_Changed;
            // With no map, while disabled, or with no command list, nothing is added. The
            // subscription above still stays, so a later parenting can retry.
            if (Map == null || !Enabled || Component?.Commands == null) return;

            CommandSetSelectionAsMask csamC = new CommandSetSelectionAsMask(Map);
            AttachInseldarstellungCommandListener(m_doc, csamC);
            MoveToInseldarstellungSubmenu(csamC, UseSubMenu);
            Component.Commands.Add(csamC);

            CommandSetMaskByList csamlC = new CommandSetMaskByList(Map);
            AttachInseldarstellungCommandListener(m_doc, csamlC);
            MoveToInseldarstellungSubmenu(csamlC, UseSubMenu);
            Component.Commands.Add(csamlC);

            CommandRemoveInseldarstellung criC = new CommandRemoveInseldarstellung(Map);
            AttachInseldarstellungCommandListener(m_doc, criC);
            MoveToInseldarstellungSubmenu(criC, UseSubMenu);
            Component.Commands.Add(criC);

            CommandSetMaskFreihandKreis csmfkC = new CommandSetMaskFreihandKreis(Map);
            AttachInseldarstellungCommandListener(m_doc, csmfkC);
            MoveToInseldarstellungSubmenu(csmfkC, UseSubMenu);
            Component.Commands.Add(csmfkC);

            CommandSetMaskFreihandRechteck csmfrC = new CommandSetMaskFreihandRechteck(Map);
            AttachInseldarstellungCommandListener(m_doc, csmfrC);
            MoveToInseldarstellungSubmenu(csmfrC, UseSubMenu);
            Component.Commands.Add(csmfrC);

            CommandSetMaskFreihandPolygon csmfpC = new CommandSetMaskFreihandPolygon(Map);
            AttachInseldarstellungCommandListener(m_doc, csmfpC);
            MoveToInseldarstellungSubmenu(csmfpC, UseSubMenu);
            Component.Commands.Add(csmfpC);

            var cioC = new CommandShowInseldarstellungOverview(Map);
            AttachInseldarstellungCommandListener(m_doc, cioC);
            MoveToInseldarstellungSubmenu(cioC, UseSubMenu);
            Component.Commands.Add(cioC);
        }
        /// <summary>
        /// Reacts only to a Parent change that places the component under a map. It unsubscribes
        /// before calling Attach so that later parent changes do not add the commands again.
        /// </summary>
        void Component_Changed(object sender, LTComponentChangedEventArgs e) {
            if ((e as LTComponentPropertyChangedEventArgs)?.PropertyName != "Parent" || Component.FindTypedParent<GeographicArea>() == null) return;
            Component.Changed -= Component_Changed;
            Attach();
        }
        public void Detach() {
            if (Component != null) Component.Changed -= Component_Changed;
            if (Map == null || !Enabled || Component?.Commands == null) return;

            // Iterates over a copy, because commands are removed from the live collection inside
            // the loop.
            foreach (var c in Component.Commands.ToArray()) {
                // The layer-bound command derives from CommandSetSelectionAsMask, so it must be
                // skipped here or the next check would remove it too.
                if (c is InseldarstellungMarkierteFuerElementsCommand) continue;
                if (c is CommandSetSelectionAsMask) Component.Commands.Remove(c);
                if (c is CommandSetMaskByList) Component.Commands.Remove(c);
                if (c is CommandRemoveInseldarstellung) Component.Commands.Remove(c);
                if (c is CommandSetMaskFreihandKreis) Component.Commands.Remove(c);
                if (c is CommandSetMaskFreihandRechteck) Component.Commands.Remove(c);
                if (c is CommandSetMaskFreihandPolygon) Component.Commands.Remove(c);
                if (c is CommandShowInseldarstellungOverview) Component.Commands.Remove(c);
            }

            if (_etablishedListeners != null) {
                foreach (var l in _etablishedListeners)
                    l.Dispose();
                _etablishedListeners = null;
            }
        }
        public void Dispose() {
            Detach();
        }
        /// <summary>
        /// Acts only when doIt is true and the text starts with the prefix followed by a space.
        /// That space is then replaced by a backslash (with prefix P, "P Foo" becomes "P\Foo"), and
        /// the result is passed through FilterExcluding with both parenthesis characters.
        /// </summary>
        public static void MoveToInseldarstellungSubmenu(Command c, bool doIt) {
            if (!doIt) return;

            var originalText = c.Text;
            var prefix = ControlUI_InseldarstellungCommandManager_Resources.InseldarstellungPrefix;
            if (c.Text.StartsWith(prefix + " ")) {
                c.Text = prefix + "\\" + c.Text.Substring(prefix.Length + 1);
                //Submenu separator \ nicht ( )
                c.Text = c.Text.FilterExcluding('(', ')');
            }

            // Every InseldarstellungCommand stores its current text as its original description,
            // even when the text was left unchanged above.
            if (c is InseldarstellungCommand ic) ic.SetCurrentTextAsOriginalDescription();
        }
    }

    /// <summary>
    /// Setzt die markierten Gebiete als Maske, bezogen auf einen Flächenlayer.
    /// </summary>
    [ShowForChildsAttribute]
    class InseldarstellungMarkierteFuerElementsCommand : CommandSetSelectionAsMask {
        public InseldarstellungMarkierteFuerElementsCommand(GeographicLayer gl)
            : base(gl.GeographicArea) {
            Text = ControlUI_InseldarstellungCommandManager_Resources.InseldarstellungMarkierteGebiete;
            Layer = gl;
        }

        public GeographicLayer Layer { get; private set; }

        /// <summary>
        /// Before each update, points Map to the layer's current area when that area differs, so
        /// the command follows the layer into another map. A null area keeps the old Map.
        /// </summary>
        protected override void OnBeforeUpdate() {
            var self = Layer?.GeographicArea;
            if (self != null && self != Map) Map = self;
            base.OnBeforeUpdate();
        }

        /// <summary>
        /// Visible only when the base allows it and the layer's logical layer is an area layer.
        /// </summary>
        protected override bool CalcVisible {
            get {
                //Das Layer muß existieren!
                return base.CalcVisible && Layer.LogicalLayer is ILogicalAreaLayer; ;
            }
        }
    }
}
