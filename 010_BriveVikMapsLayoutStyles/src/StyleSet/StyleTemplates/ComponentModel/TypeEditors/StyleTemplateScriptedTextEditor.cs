using BriveVik.Data.Common.TypeEditors;
using System;
using System.ComponentModel;
using BriveVik.Data.Common.Scripting.UI;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeEditors
{
    /// <summary>
    /// Editor for scripting expressions that produce static text.
    /// </summary>
    internal class StyleTemplateScriptedTextEditor : ExpressionEditorWithTagConversion
    {
        /// <summary>
        /// Returns the editor type that is wrapped.
        /// </summary>
        protected override Type GetBaseEditorType()
        {
            return typeof(ScriptingMultilineTextEditor);
        }

        /// <summary>
        /// Marks these expressions as scripted templates instead of the default expression
        /// templates.
        /// </summary>
        protected override ScriptingExpressionItemTypes GetExpressionType()
        {
            return ScriptingExpressionItemTypes.ScriptedTemplate;
        }
    }
}
