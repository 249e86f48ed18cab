using System.ComponentModel;
using System.Linq;

namespace BriveVik.Common.CommandSupport
{
	/// <summary>
	/// Category and ordinal of a command, as used to group and sort commands in menus: the
	/// command's own value (ICommandCustomCategory / ICommandCustomOrdinal), else its
	/// CategoryAttribute / CommandOrdinalAttribute, else the given default.
	/// </summary>
	public static class CommandHelper
	{
		public static string GetCategory(ICommand command, string defaultCategory)
		{
			if (command == null)
				return defaultCategory;
			string customCategory = (command as ICommandCustomCategory)?.GetCustomCategory();
			if (customCategory != null)
				return customCategory;
			var cat = command.GetType().GetCustomAttributes(typeof(CategoryAttribute), true).Cast<CategoryAttribute>().FirstOrDefault();
			return cat != null ? cat.Category : defaultCategory;
		}

		public static int GetOrdinal(ICommand command, int defaultOrdinal)
		{
			if (command == null)
				return defaultOrdinal;
			if (command is ICommandCustomOrdinal custom)
				return custom.GetCustomOrdinal();
			var oa = command.GetType().GetCustomAttributes(typeof(CommandOrdinalAttribute), true).Cast<CommandOrdinalAttribute>().FirstOrDefault();
			return oa != null ? oa.Ordinal : defaultOrdinal;
		}
	}
}
