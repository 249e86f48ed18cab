/*
 * Exposes a print area as a COM-visible windowless component that adds only an explicit hit-test
 * entry to the base class.
 */
using Lt = BriveVik;

namespace Easymap.AddIn.Elements
{
	using Easymap.AddIn.COM;
	using System.Runtime.InteropServices;

	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IPrintArea))]
	[ComSourceInterfaces(typeof(WindowlessComponentEvents), typeof(LTComponentEvents))]
	public class PrintArea : Common.WindowlessComponent, IPrintArea
	{
		internal PrintArea() { }

		/// <summary>
		/// Typed view that hides the base Component; no public member here reads it.
		/// </summary>
		internal new Lt.Easymap.Controls.WindowlessComponents.EMDruckbereich Component { get { return (Lt.Easymap.Controls.WindowlessComponents.EMDruckbereich)base.Component; } }

		Common.WindowlessComponentArray IPrintArea.GetChildsAt(Common.Graphics.PointF location, Common.HitTestAccuracy accuracy) => base.GetChildsAt(location, accuracy);
	}
}
