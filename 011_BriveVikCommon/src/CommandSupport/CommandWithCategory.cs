namespace BriveVik.Common.CommandSupport
{
	/// <summary>
	/// A general command with a menu category of its own, and a flag marking it as the default
	/// command of its object (the one run without choosing from a menu).
	/// </summary>
	public class CommandWithCategory : GeneralCommand, ICommandCustomCategory
	{
		public CommandWithCategory(string Name, string Text, bool bSupportsMultiselect, GeneralCommandEventHandler OnClick)
			: base(Name, Text, bSupportsMultiselect, OnClick)
		{
		}

		/// <summary>
		/// The menu category (see <see cref="CommandHelper.GetCategory"/>).
		/// </summary>
		public string Category { get; set; }

		/// <summary>
		/// True: the default command of its object.
		/// </summary>
		public bool DefaultCommand { get; set; }

		public string GetCustomCategory()
		{
			return Category;
		}
	}
}
