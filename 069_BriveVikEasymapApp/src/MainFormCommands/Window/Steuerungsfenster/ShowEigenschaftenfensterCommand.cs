/*
 * Window command that opens, activates or hides the PropertyView panel. It supplies the type,
 * caption and factories to ShowSteuerungsfensterCommand and initializes the new control UI after
 * the view is created.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.PropertyView;

namespace BriveVik.Easymap.App.MainFormCommands.Window.Steuerungsfenster
{
    [CommandOrdinal(1934)]
    [Category(@"Window\Steuerungsfenster")]
    internal class ShowEigenschaftenfensterCommand : ShowSteuerungsfensterCommand
    {
        public ShowEigenschaftenfensterCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.ShowEigenschaftenfensterCommand)
        {
        }

        protected override string GetInitialCaption()
        {
            return MainFormCommands_Resources.PropertyViewCaption;
        }

        protected override Type GetComponentType()
        {
            // Used to find an open PropertyView among the document's nodes, so it has to match the
            // component that CreateComponent builds.
            return typeof(PropertyView);
        }

        protected override LTComponentUserControl CreateComponent()
        {
            return new PropertyView();
        }

        protected override DockingControlUI CreateControlUI()
        {
            return new PropertyViewControlUI();
        }

        protected override void OnInitializeControlUI(DockingControlUI controlUI)
        {
            // Base first, then Initialize. The cast relies on CreateControlUI returning a
            // PropertyViewControlUI, and the call comes only after DocumentHelper.CreateView has
            // placed the new view.
            base.OnInitializeControlUI(controlUI);
            ((PropertyViewControlUI)controlUI).Initialize();
        }
    }
}
