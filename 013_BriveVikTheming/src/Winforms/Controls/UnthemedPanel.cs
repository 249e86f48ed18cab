/*
 * Panel whose static constructor registers its type with ExceptFromTheming before first use.
 */
using System.Windows.Forms;

namespace BriveVik.Theming.Winforms.Controls {
	public class UnthemedPanel: Panel {
		static UnthemedPanel() {
			AmbientColorTheming.ExceptFromTheming(typeof(UnthemedPanel), false);
		}
	}
}
