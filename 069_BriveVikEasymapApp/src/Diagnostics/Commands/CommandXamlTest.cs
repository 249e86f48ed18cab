/*
 * Opens a XamlViewerForm preloaded with the CircularSelection XAML definition from the common
 * resources. The form is shown with the command's parent window as owner, and each execution
 * creates a new form.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Diagnostics.Commands.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Undo;
using System.IO.Ports;
using System.Windows.Forms;
using Point = System.Drawing.Point;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
	using Maps.Services;
	using Maps.Analysis;
	using Maps.Layout;
	using Drawing;

	internal class CommandXamlTest : Command
	{
		#region construction
		public CommandXamlTest()
			: base("Xaml-Viewer")
		{
		}
		#endregion
		#region Command overrides
		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
            XamlViewerForm form = new XamlViewerForm();
            
            form.XamlDef = BriveVik.Common.Resources.CircularSelection;
			form.Show(executeArgs.GetParentWindow());
		}
		#endregion
	}
}
