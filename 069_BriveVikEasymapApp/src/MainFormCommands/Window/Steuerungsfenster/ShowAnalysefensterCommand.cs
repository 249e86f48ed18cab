/*
 * Window command that opens, activates or hides the AnalysenExplorer panel under the Analysen
 * caption. It derives from ShowInhaltCommand but replaces the text that class sets and overrides
 * the component type, caption and factories that ShowSteuerungsfensterCommand uses.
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
    [CommandOrdinal(1933)]
    [Category(@"Window\Steuerungsfenster")]
    internal class ShowAnalysefensterCommand : ShowInhaltCommand
    {
        public ShowAnalysefensterCommand(System.ComponentModel.IContainer c) : base(c)
        {
            // Set after the base constructor has run, so it replaces the ShowInhaltCommand text.
            this.Text = MainFormCommands_Resources.ShowAnalysefensterCommand;
        }

        protected override string GetInitialCaption()
        {
            return Document_Resources.Analysen;
        }

        protected override Type GetComponentType()
        {
            // IsOpened and the hide step search the document's nodes for this type, so it must
            // match what CreateComponent returns.
            return typeof(AnalysenExplorer);
        }

        protected override LTComponentUserControl CreateComponent()
        {
            return new AnalysenExplorer();
        }

        protected override DockingControlUI CreateControlUI()
        {
            return new AnalysenExplorerControlUI();
        }
    }
}
