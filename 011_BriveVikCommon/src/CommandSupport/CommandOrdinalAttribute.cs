using System;

namespace BriveVik.Common.CommandSupport
{
	/// <summary>
	/// Position of a command inside its category in menus and tool bars (smaller first).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class CommandOrdinalAttribute : Attribute
	{
		public CommandOrdinalAttribute(int ordinal)
		{
			Ordinal = ordinal;
		}

		public int Ordinal { get; private set; }
	}
}
