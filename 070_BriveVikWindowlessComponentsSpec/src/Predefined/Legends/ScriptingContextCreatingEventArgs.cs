namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
    /// <summary>
    /// Delegate type for handlers of the scripting-context-creating event.
    /// </summary>
    public delegate void ScriptingContextCreatingEventHandler(object sender, ScriptingContextCreatingEventArgs e);
}
