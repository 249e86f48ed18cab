/*
 * Window command that opens, activates or hides the Tabellenauswahl panel under the Tabellen
 * caption. It supplies the component type, caption, component and control UI to
 * ShowSteuerungsfensterCommand.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.Controls.Tabellenauswahl;
using BriveVik.Easymap.App.Document;

namespace BriveVik.Easymap.App.MainFormCommands.Window.Steuerungsfenster
{
    [CommandOrdinal(1936)]
    [Category(@"Window\Steuerungsfenster")]
    internal class ShowTabellenCommand : ShowSteuerungsfensterCommand
    {
        public ShowTabellenCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.ShowTabellenCommand)
        {
        }

        protected override string GetInitialCaption()
        {
            return Document_Resources.Tabellen;
        }

        protected override Type GetComponentType()
        {
            // IsOpened and the hide step look up a Tabellenauswahl node, so this type must match
            // CreateComponent.
            return typeof(Tabellenauswahl);
        }

        protected override LTComponentUserControl CreateComponent()
        {
            return new Tabellenauswahl();
        }

        protected override DockingControlUI CreateControlUI()
        {
            return new TabellenauswahlControlUI();
        }
    }
}
