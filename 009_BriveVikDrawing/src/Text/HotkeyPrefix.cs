/*
 * Hotkey prefix choices for text: none, show or hide.
 */
namespace BriveVik.Drawing.Text
{
    public enum HotkeyPrefix
    {
        None = 0,
        Show = 1,
        Hide = 2
    }
}
