/*
 * Base for commands that show or hide one docked panel of the document, where the panel is found
 * by its component type. IsOpened takes the first node of that type in the document's NodeManager
 * and reports whether the DockingControlUI bound to it is visible, and OnUpdate copies that into
 * Checked. OnExecute hides an open panel when SwitchVisibility is set. Otherwise it asks the main
 * form to activate an existing component of the type, and if that fails it builds a new component
 * and control UI, places them with DocumentHelper.CreateView and then calls OnInitializeControlUI.
 */
using System;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.MainFormCommands.Window.Steuerungsfenster
{
    internal abstract class ShowSteuerungsfensterCommand : MainFormCommand
    {
        /// <summary>
        /// When set, execution does nothing unless the panel is already open.
        /// </summary>
        public bool ActivateOnly { get; set; }

        /// <summary>
        /// With the default true, running the command on an open panel closes it, so the command
        /// toggles.
        /// </summary>
        [DefaultValue(true)]
        public bool SwitchVisibility { get; set; } = true;

        protected abstract Type GetComponentType();
        protected abstract LTComponentUserControl CreateComponent();
        protected abstract DockingControlUI CreateControlUI();

        public ShowSteuerungsfensterCommand(System.ComponentModel.IContainer c, string text) : base(c, text)
        {

        }

        protected virtual string GetInitialCaption() => null;

        private bool IsOpened()
        {
            if (this.MainForm == null || this.Document == null)
                return false;
            var type = this.GetComponentType();
            // A subclass must name a component type, and a null type throws instead of searching.
            if (type == null)
                throw new InvalidOperationException();
            var bc = this.Document.NodeManager.Items.FindByTypeLocal(type).FirstOrDefault();
            if (bc != null)
            {
                // Looked up by the bound node's Name, and a node without a docking control UI
                // counts as closed.
                var controlUI = this.Document.ControlUIManager.FindByBoundControl(bc.Name) as DockingControlUI;
                if (controlUI != null)
                    return controlUI.IsVisible;
            }
            return false;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);

            // Recomputed on every update, so a panel that was closed some other way also unchecks
            // the command.
            this.Checked = this.IsOpened();
        }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (this.CancelExecution(commandExecuteArgs))
                return;
            if (this.MainForm == null || this.Document == null)
                return;

            var type = this.GetComponentType();
            if (type == null)
                throw new InvalidOperationException();

            var isOpened = this.IsOpened();
            // With ActivateOnly set, a closed panel stays closed; for example, ActivateOnly true
            // with a hidden panel returns here.
            if (this.ActivateOnly && !isOpened)
                return;

            // Example with the defaults: the first run on a closed panel goes to the else branch,
            // and a second run finds it open and removes its docking control.
            if (this.SwitchVisibility && this.IsOpened())
            {
                var comp = this.Document.NodeManager.Items.FindByTypeLocal(type).FirstOrDefault();
                if (comp != null)
                    this.Document.DockingConfigManager.RemoveDockingControl(comp);
            }
            else if (!this.MainForm.ActivateComponentByType(type))
            {
                // Reached only when the main form found no component of the type to activate, so a
                // new control UI and component are built.
                var controlUI = this.CreateControlUI();
                var c = this.CreateComponent();
                var cap = this.GetInitialCaption();
                // A null GetInitialCaption falls back to the component's own Caption.
                if (cap == null)
                    cap = c.Caption;
                DocumentHelper.CreateView(this.Document, c, controlUI, cap);
                // Called after CreateView, so subclasses initialize a control UI that is already
                // placed in the document.
                this.OnInitializeControlUI(controlUI);
            }
        }

        protected virtual void OnInitializeControlUI(DockingControlUI controlUI)
        {

        }
    }
}
