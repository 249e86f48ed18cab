/*
 * Window command that opens, activates or hides the LayerAuswahl panel under the Kartengrundlagen
 * caption. It supplies the component type, caption, component and control UI to
 * ShowSteuerungsfensterCommand.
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
    [CommandOrdinal(1930)]
    [Category(@"Window\Steuerungsfenster")]
    internal class ShowKartengrundlagenCommand : ShowSteuerungsfensterCommand
    {
        public ShowKartengrundlagenCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.ShowKartengrundlagenCommand)
        {
        }

        protected override string GetInitialCaption()
        {
            return Document_Resources.Kartengrundlagen;
        }

        protected override Type GetComponentType()
        {
            // IsOpened and the hide step look up a LayerAuswahl node, so this type must match
            // CreateComponent.
            return typeof(LayerAuswahl);
        }

        protected override LTComponentUserControl CreateComponent()
        {
            return new LayerAuswahl();
        }

        protected override DockingControlUI CreateControlUI()
        {
            return new LayerAuswahlControlUI();
        }
    }
}
