using System;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Toolstrips
{
	/// <summary>
	/// Provides various operations for handling ToolStripMenu shortcuts and key input.
	/// </summary>
	public static class ToolStripMenuShortcutManager
	{
		private static void ApplyShortcutKeyDisplayStringToShortcutKeys(
			ToolStripMenuItem tsmi, KeysConverter kc)
		{
			if (tsmi == null)
				return;
			// Children are handled before the item itself, and every level is handled even when
			// the parent has no display string.
			foreach (object item in tsmi.DropDownItems)
				ApplyShortcutKeyDisplayStringToShortcutKeys(item as ToolStripMenuItem, kc);
			if (String.IsNullOrEmpty(tsmi.ShortcutKeyDisplayString))
				return;
			try
			{
				// The display string is parsed with invariant culture; strings that do not parse
				// are ignored silently and the previous ShortcutKeys stay.
				Keys keys = (Keys)kc.ConvertFromInvariantString(tsmi.ShortcutKeyDisplayString);
				tsmi.ShortcutKeys = keys;
			}
			catch
			{ }
		}

		/// <summary>
		/// Uses the ShortcutKeyDisplayString written in the toolstripmenu, assigning it to the corresponding ShortcutKeys.
		/// </summary>
		public static void ApplyShortcutKeyDisplayStringToShortcutKeys(ToolStripMenuItem tsmi)
		{
			ApplyShortcutKeyDisplayStringToShortcutKeys(tsmi, new KeysConverter());
		}

		private static void ApplyShortcutKeyDisplayStringToShortcutKeys(MenuStrip ms,
			KeysConverter kc)
		{
			foreach (object item in ms.Items)
				ApplyShortcutKeyDisplayStringToShortcutKeys(item as ToolStripMenuItem, kc);
		}

		/// <summary>
		/// Uses the ShortcutKeyDisplayString written in the toolstripmenu, assigning it to the corresponding ShortcutKeys.
		/// </summary>
		public static void ApplyShortcutKeyDisplayStringToShortcutKeys(MenuStrip ms)
		{
			ApplyShortcutKeyDisplayStringToShortcutKeys(ms, new KeysConverter());
		}
	}
}
