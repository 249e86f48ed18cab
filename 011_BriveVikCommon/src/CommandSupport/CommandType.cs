/*
 * Where a command is placed: in a menu, a toolbar, or a context menu.
 */
namespace BriveVik.Common.CommandSupport
{ 
	public enum CommandType { Menu, Toolbar, Context };
}
