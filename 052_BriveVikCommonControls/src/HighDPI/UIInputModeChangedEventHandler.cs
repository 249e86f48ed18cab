/*
 * Declares the handler signature for events that carry UIInputModeChangedEventArgs.
 */
namespace BriveVik.Common.Controls.HighDPI
{
    public delegate void UIInputModeChangedEventHandler(object sender, UIInputModeChangedEventArgs e);
}
