namespace BriveVik.Data.Common.Scripting.UI
{
    /// <summary>
    /// Whether an item in the expression editor holds an expression or plain text.
    /// </summary>
    public enum ScriptingExpressionItemTypes
    {
        Expression,
        Text
    }
}
