using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Data.Common.TypeEditors;
using System;
using System.ComponentModel;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors
{
    /// <summary>
    /// Editor for scripting expressions
    /// </summary>
    internal class StyleTemplateExpressionEditor : ExpressionEditorWithTagConversion
    {
        /// <summary>
        /// Returns the editor type that is wrapped.
        /// </summary>
        protected override Type GetBaseEditorType()
        {
            return typeof(ExpressionTypeDialogEditor);
        }
    }
}
