/*
 * Shortcuts that create a ScriptingExpressionTextDataBinder for a TextBox or ComboBox and bind it
 * right away, plus a helper that collects binders in a list while returning them for chaining.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Data.Common.Winforms.Scripting.UI
{
    public static class ScriptingUIExtensions
    {
        /// <summary>
        /// Binds immediately, so the box shows the expression and is validated at once; errors
        /// appear next to the box itself because no separate error target is passed.
        /// </summary>
        public static ScriptingExpressionTextDataBinder Bind(this IScriptingExpression expression, IScriptingContext context, IDataSource dataSource, TextBox textBox, TypeConverter typeConverter, ErrorProvider? errorProvider = null)
        {
            var r = new ScriptingExpressionTextDataBinder(expression, textBox, typeConverter, context, dataSource, errorProvider);
            r.Bind();
            return r;
        }

        public static ScriptingExpressionTextDataBinder Bind(this IScriptingExpression expression, IScriptingContext context, IDataSource dataSource, ComboBox comboBox, TypeConverter typeConverter, ErrorProvider? errorProvider = null)
        {
            var r = new ScriptingExpressionTextDataBinder(expression, comboBox, typeConverter, context, dataSource, errorProvider);
            r.Bind();
            return r;
        }

        /// <summary>
        /// Returns the binder so that creation and collection fit in one expression, e.g.
        /// expr.Bind(...).Add(list).
        /// </summary>
        public static ScriptingExpressionTextDataBinder Add(this ScriptingExpressionTextDataBinder binder, List<ScriptingExpressionTextDataBinder> list)
        {
            list.Add(binder);
            return binder;
        }
    }
}
