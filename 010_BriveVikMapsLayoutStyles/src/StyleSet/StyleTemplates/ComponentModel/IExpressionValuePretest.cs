using BriveVik.Data.Common.Scripting;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel
{
    /// <summary>
    /// Interface for convenient checks in the MyDesigner GUI using the provided scripting context.
    /// </summary>
    internal interface IExpressionValuePretest
    {
        /// <summary>
        /// Returns an error text for the expression, checked against the given scripting context.
        /// </summary>
        string GetExpressionError(string expression, IScriptingContextProvider scriptingExpressionProvider);
    }
}
