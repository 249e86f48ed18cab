namespace Easymap.AddIn
{
    /// <summary>
    /// Handles Command.Click and Command.Update.
    /// </summary>
    public delegate void CommandEventHandler(object sender, CommandArgs e);

    /// <summary>
    /// Handles ApplicationEvents.UnhandledException.
    /// </summary>
    public delegate void UnhandledExceptionHandler(object sender, UnhandledExceptionArgs e);

    /// <summary>
    /// Handles ApplicationEvents.FindFile.
    /// </summary>
    public delegate void FindFileHandler(object sender, FindFileArgs e);

    /// <summary>
    /// Handles Sheet.SheetStatusChanged.
    /// </summary>
    public delegate void SheetStatusChangedHandler(object sender, SheetStatusChangedEventArgs e);
}
