namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// Tells a GrayedComboBox whether an item is drawn grayed (disabled).
    /// </summary>
    public delegate bool GetGrayedStateDelegate(object item);

    public partial class GrayedComboBox
    {
        private GetGrayedStateDelegate getGrayedState;
    }
}
