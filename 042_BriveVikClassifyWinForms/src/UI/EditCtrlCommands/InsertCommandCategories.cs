/*
 * Five categories with default values 0 to 4, from Werteklassen to File.
 */
namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
	public enum InsertCommandCategories { Werteklassen, Farben, Groessen, Benutzerdefiniert, File }
	;
}
