namespace BriveVik.Common.Controls.Buttons
{
    /// <summary>
    /// Delegate for the spin button.
    /// </summary>
    public delegate void SpinClickHandler(object sender, SpinClickArgs e);
}
