/*
 * Tells light and dark color schemes apart, with explicit numeric values.
 */
using BriveVik.Drawing.Winforms;
using BriveVik.Theming.Defaults;

namespace BriveVik.Theming.Winforms {
	public enum ColorSchemeKind {
		Light = 0,
		Dark = 1,
	}
}
