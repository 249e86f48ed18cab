using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Winforms.CommandSupport;

namespace BriveVik.Common.Controls.CommandSupport.CommandUpdater
	{
	/// <summary>
	/// Text a menu item shows for the shortcut of a command.
	/// </summary>
	internal static class ShortcutDisplayString
		{
		/// <summary>
		/// The command's own text when it implements <see cref="ICommandCustomShortcutDisplayString"/>,
		/// else the text of its shortcut keys; null when it has none.
		/// </summary>
		public static string GetShortcutDisplayString(Command cmd)
			{
			var custom = cmd as ICommandCustomShortcutDisplayString;
			if (custom != null)
				{
				return custom.GetCustomShortcutDisplayString();
				}
			if (cmd.ShortcutKeys == Keys.None)
				{
				return null;
				}
			return new KeysConverter().ConvertToString(cmd.ShortcutKeys);
			}
		}
	}
