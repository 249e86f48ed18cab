/*
 * Window command that opens, activates or hides the ScaleExplorer panel under the Scale caption.
 * It derives from ShowInhaltCommand, takes only its constructor and replaces its text.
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
    [CommandOrdinal(1932)]
    [Category(@"Window\Steuerungsfenster")]
    internal class ShowMassstabsbereicheCommand : ShowInhaltCommand
    {
        public ShowMassstabsbereicheCommand(System.ComponentModel.IContainer c) : base(c)
        {
            // Set after the base constructor has run, so it replaces the ShowInhaltCommand text.
            this.Text = MainFormCommands_Resources.ShowMassstabsbereicheCommand;
        }

        protected override string GetInitialCaption()
        {
            return Document_Resources.Scale;
        }

        protected override Type GetComponentType()
        {
            // IsOpened and the hide step look up a ScaleExplorer node, so this type must match
            // CreateComponent.
            return typeof(ScaleExplorer);
        }

        protected override LTComponentUserControl CreateComponent()
        {
            return new ScaleExplorer();
        }

        protected override DockingControlUI CreateControlUI()
        {
            return new ScaleExplorerControlUI();
        }
    }
}
