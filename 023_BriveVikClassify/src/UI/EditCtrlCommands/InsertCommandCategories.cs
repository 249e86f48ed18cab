/*
 * Four category values for inserted commands: Werteklassen, Farben, Groessen and
 * Benutzerdefiniert.
 */
namespace BriveVik.Classify.UI.EditCtrlCommands {
    public enum InsertCommandCategories {
        Werteklassen,
        Farben,
        Groessen,
        Benutzerdefiniert
    }
}
