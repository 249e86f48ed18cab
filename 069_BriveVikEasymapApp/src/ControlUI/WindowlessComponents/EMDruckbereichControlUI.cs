/*
 * Binds a print-area component to its UI wrapper. It only runs the base binding and keeps a typed
 * reference to the component. Unlike the neighbouring wrappers, it registers no commands on the
 * component.
 */
using System.Windows.Forms;
using static System.Windows.Forms.WinformsCommandExtensions;

using BriveVik.Common.ComponentModel;
using BriveVik.Classify;
using BriveVik.WindowlessComponents;

using BriveVik.Maps.Providers;

using BriveVik.Easymap.App.Doc.Attributes;


using System.CodeDom.Compiler;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.WindowlessComponents.Special.Scripting;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.Controls.WindowlessComponents;
namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents {
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class EMDruckbereichControlUI: WindowlessComponentControlUI {
		private EMDruckbereich m_druckbereich;
		#region Binding

		public override void Bind(BriveVik.Common.ComponentModel.ILTComponent o) {
			base.Bind(o);
			// The "as" cast leaves the field null when the component is not an EMDruckbereich.
			m_druckbereich = o as EMDruckbereich;
		}
		#endregion
	}
}
