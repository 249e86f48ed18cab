using System;
using System.Linq;

namespace BriveVik.Common.CommandSupport
{
	/// <summary>
	/// How important a command is (0..10); important commands are offered more prominently.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class CommandImportanceAttribute : Attribute
	{
		public CommandImportanceAttribute(int importance)
		{
			Importance = importance;
		}

		public int Importance { get; private set; }

		/// <summary>
		/// The importance of the command's class; 0 without attribute.
		/// </summary>
		public static int GetCommandImportance(object cmd)
		{
			if (cmd == null)
			{
				return 0;
			}
			var a = cmd.GetType().GetCustomAttributes(typeof(CommandImportanceAttribute), true).Cast<CommandImportanceAttribute>().FirstOrDefault();
			return a == null ? 0 : a.Importance;
		}
	}
}
