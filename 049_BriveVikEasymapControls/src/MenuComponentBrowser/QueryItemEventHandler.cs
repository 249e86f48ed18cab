namespace BriveVik.Easymap.Controls.MenuComponentBrowser
{
    /// <summary>
    /// Ereigniss-Handler für MenuComponentBrowser
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void QueryItemEventHandler(object sender, QueryItemEventArgs e);
}
