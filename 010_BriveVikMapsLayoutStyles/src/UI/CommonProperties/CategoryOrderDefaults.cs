using System;

namespace BriveVik.Maps.Layout.Styles.UI.CommonProperties
{
	/// <summary>
	/// Leading tab counts for property grid categories. The grid sorts categories by their text and a
	/// tab sorts ahead of every visible character, so more tabs put a category higher up. Slots count
	/// from the bottom, as the style categories do (CategoryAttributes: Sichtbarkeit 1 ... Allgemein 8).
	/// </summary>
	public static class CategoryOrderDefaults
	{
		public static int GetLeadingTabs(int slot)
		{
			// Slot n gets n tabs; a slot below 1 gets none.
			return Math.Max(0, slot);
		}
	}
}
