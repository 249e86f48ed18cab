namespace BriveVik.Data.Common.Scripting.UI
{
    /// <summary>
    /// Whether an item in the expression editor holds an expression or plain text.
    /// </summary>
    public enum ScriptingExpressionItemTypes
    {
        Expression,
        Text,
        // A context property or method inserted into a text: wrapped in braces like Text items.
        ConstantValue = Text,
        // Kinds of template the style editors ask for.
        ExpressionTemplate,
        ScriptedTemplate
    }
}
