/*
 * Gets the host's DPI. It reads the value from the control when the host is a WinForms Control,
 * and otherwise returns a fixed 96 by 96, the common default screen DPI.
 */
using lt= BriveVik.Drawing;
using ltd2d= BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing;
using System.Windows.Forms;
using BriveVik.Drawing.Winforms;

namespace BriveVik.WindowlessComponents.ScaleHelper
{
	public static class MeasurementTargetHelper {

		public static SizeF GetDpI( IWindowlessHost host ) {
			Control myParent= host as Control;
			if ( myParent != null ) {
				lt.SizeF dpi = myParent.GetDpi().FromGDI();
				return dpi;
			} else {
				return new SizeF( 96, 96 );
			}
		}
	}
}
