/*
 * Window command that opens, activates or hides the MapObjectToolbox panel under the Objekte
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
    [CommandOrdinal(1934)]
    [Category(@"Window\Steuerungsfenster")]
    internal class ShowObjektfensterCommand : ShowSteuerungsfensterCommand
    {
        public ShowObjektfensterCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.ShowObjektfensterCommand)
        {
        }

        protected override string GetInitialCaption()
        {
            return Document_Resources.Objekte;
        }

        protected override Type GetComponentType()
        {
            return typeof(MapObjectToolbox);
        }

        protected override LTComponentUserControl CreateComponent()
        {
            return new MapObjectToolbox();
        }

        protected override DockingControlUI CreateControlUI()
        {
            // The MapObjectToolbox is hosted in a ToolBoxControlUI, which CreateView receives
            // together with the component.
            return new ToolBoxControlUI();
        }
    }
}
