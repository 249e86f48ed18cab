/*
 * Asks the user, through a command-link dialog, which pan gestures map views should allow, and
 * applies the choice to every MapView of the document whose map container exists and has a
 * non-zero handle.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Buttons;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Touch;


using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;

using System;

using System.Windows.Forms;

namespace BriveVik.Easymap.App.Diagnostics.Commands {
	internal class CommandSetPanGestures : Command {
		#region Properties

		public EMDocument Document { get; set; }

		#endregion
		#region Custom Code

		public CommandSetPanGestures() : base("Gestenerkennung festlegen...") {
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs) {
			if(Document == null) { throw new InvalidOperationException(); }

			CommandLinkDialog dialog = new CommandLinkDialog(this.Text);
			dialog.AddQuestion("Auf welchen Wert sollen die Pan-Gesten gesetzt werden?");
			dialog.AddOption("Keine", "Alle Pan-Gesten abschalten", null, DialogResult.No);
			dialog.AddOption("Vertikal + horizontal", "Pan vertikal + horizontal", null, DialogResult.Yes);
			dialog.AddOption("Gutter", "Pan mit Gutter", null, DialogResult.OK);
			// Yes maps to vertical plus horizontal single-finger pan, OK to gutter pan; No or any
			// other result, such as closing the dialog, gives None.
			DialogResult dr = dialog.ShowDialog(executeArgs.GetParentWindow());
			var pg = PanGestures.None;
			if(dr == DialogResult.Yes) {
				pg = PanGestures.PanWithSingleFingerVertically | PanGestures.PanWithSingleFingerHorizontally;
			}
			else if(dr == DialogResult.OK) {
				pg = PanGestures.PanWithGutter;
			}
			else {
				pg = PanGestures.None;
			}

			var mapViews = Document.NodeManager.FindByType<MapView>(false);

			foreach(MapView mv in mapViews) {
				var mapCtrl = mv.MapContainer;
				// Map views without a container or with a zero handle are skipped and keep their
				// gesture setting.
				if(mapCtrl == null) { continue; }
				if(mapCtrl.Handle == IntPtr.Zero) { continue; }
				GestureConfig.SetAllowedPanGestures(mapCtrl, pg);
			}
		}

		#endregion
	}
}
