/*
 * Window command that opens, activates or hides the InhaltExplorer panel under the Inhalt caption.
 * It supplies the type, caption and factories to ShowSteuerungsfensterCommand and initializes the
 * new control UI once the view has been created.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.App.Document;

namespace BriveVik.Easymap.App.MainFormCommands.Window.Steuerungsfenster
{
    [CommandOrdinal(1931)]
    [Category(@"Window\Steuerungsfenster")]
    internal class ShowInhaltCommand : ShowSteuerungsfensterCommand
    {
        public ShowInhaltCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.ShowInhaltCommand)
        {
        }

        protected override string GetInitialCaption()
        {
            return Document_Resources.Inhalt;
        }

        protected override Type GetComponentType()
        {
            // Used to find an open InhaltExplorer among the document's nodes, so it has to match
            // the component that CreateComponent builds.
            return typeof(InhaltExplorer);
        }

        protected override LTComponentUserControl CreateComponent()
        {
            return new InhaltExplorer();
        }

        protected override DockingControlUI CreateControlUI()
        {
            return new InhaltExplorerControlUI();
        }

        protected override void OnInitializeControlUI(DockingControlUI controlUI)
        {
            // Base first, then Initialize. The cast relies on CreateControlUI returning an
            // InhaltExplorerControlUI, and the call runs only for a newly created view, not for
            // one that was only activated.
            base.OnInitializeControlUI(controlUI);
            ((InhaltExplorerControlUI)controlUI).Initialize();
        }
    }
}
