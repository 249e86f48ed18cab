/*
 * Marker attribute; IsDefined checks a type and its base types for it, rejecting null.
 */
using System;

namespace BriveVik.Theming.Winforms.Controls {
	public class ThemeAsMenuHeaderAttribute: Attribute {
		public static bool IsDefined(Type t) {
			if(t == null)
				throw new ArgumentNullException("t");
			return t.IsDefined(typeof(ThemeAsMenuHeaderAttribute), true);

		}

	}
}
