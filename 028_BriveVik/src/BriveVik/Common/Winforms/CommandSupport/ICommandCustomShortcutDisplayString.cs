namespace BriveVik.Common.Winforms.CommandSupport
{
    /// <summary>
    /// Defines an interface to support commands to display its own simple shortcut key.
    /// Full support of <see cref="System.Windows.Forms.Keys"/> are not supported in this interface for now. 
    /// </summary>
    public interface ICommandCustomShortcutDisplayString
    {
        /// <summary>
        /// Returns the shortcut text the command shows instead of one built from Keys.
        /// </summary>
        string GetCustomShortcutDisplayString();
    }
}
