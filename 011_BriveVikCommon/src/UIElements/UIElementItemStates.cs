namespace BriveVik.Common.UIElements
{
    /// <summary>
    /// Visual state in which a UI element (e.g. a combo box item) is drawn.
    /// </summary>
    public enum UIElementItemStates
    {
        Normal = 0,
        Hot,
        Hover,
        Focused,
        Pushed,
        Pressed,
        Selected,
        Highlighted,
        Disabled
    }
}
