using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.CommandSupport
{
	public enum ParentCommandModes
	{ 
		/// <summary>
		/// ShowAsParentCommand is zero, so an unset field of this type means show as parent.
		/// </summary>
		ShowAsParentCommand,
		ShowAsChildsCommand,
		ShowOnlyAsChildsCommand,
		Hide,

		// Further names the callers use: shown for the children in menus and context menus.
		AllLevels = ShowAsChildsCommand,
		AllParents = ShowAsChildsCommand,
		Context = ShowAsChildsCommand,
		MainMenu = ShowAsChildsCommand
	}
}
