/*
 * Shows a modal expression editor and returns the resulting expression text. The two public
 * overloads differ only in how the dialog is shown: one goes through an editor service, the other
 * uses an owner window. Both lead into one private method that binds a scripting context from the
 * provider, picks an editor and unbinds the context in a finally block. Contexts that are dynamic
 * data sources get a column-aware page inside a simple dialog, and all others get the plain
 * insert-expression dialog. On Cancel, or when an empty result is not allowed, the caller's
 * current value is returned instead.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Data.Common.UI;
using BriveVik.Services;

namespace BriveVik.Data.Common.Winforms.Scripting.UI
{
    public static class EditExpressionSelector
    {
		public static string EditExpression(
			IWindowsFormsEditorService editSvc, 
			IScriptingContextProvider scriptingContextProvider, 
			string currentValue, 
			bool allowEmptyExpression)
		{
			// The shared path receives only this delegate, so it can show the form without knowing
			// which host it runs in.
			Func<Form, DialogResult> showDialog = delegate (Form form)
			{
				return editSvc.ShowDialog(form);
			};

			return EditExpression(showDialog, scriptingContextProvider, currentValue, allowEmptyExpression);
		}

		public static string EditExpression(
			IWin32Window owner, 
			IScriptingContextProvider scriptingContextProvider, 
			string currentValue, 
			bool allowEmptyExpression)
		{
			Func<Form, DialogResult> showDialog = delegate (Form form)
			{
				return form.ShowDialog(owner);
			};

			return EditExpression(showDialog, scriptingContextProvider, currentValue, allowEmptyExpression);
		}

		private static string EditExpression(
			Func<Form, DialogResult> showDialog,
			IScriptingContextProvider scriptingContextProvider, 
			string currentValue, 
			bool allowEmptyExpression)
		{
			// Both checks run before binding, so a null argument never leaves a context bound.
			if (scriptingContextProvider == null)
			{
				throw new ArgumentNullException(nameof(scriptingContextProvider));
			}
			if (showDialog == null)
			{
				throw new ArgumentNullException(nameof(showDialog));
			}

            // evtl. Columns anzeigen
			IScriptingContext scriptingContext = scriptingContextProvider.BindScriptingContext();
            // The finally block pairs every bind with an unbind, whether the editor returns
            // normally or throws.
            try
            {
                if (scriptingContext is IDynamicDataSource)
				{
					return EditExpressionWithColumns(showDialog, scriptingContext, currentValue, allowEmptyExpression);
				}
				else
				{
					return EditExpressionDefault(showDialog, scriptingContext, currentValue, allowEmptyExpression);
				}
            }
            finally
            {
                scriptingContextProvider.UnbindScriptingContext(scriptingContext);
            }
        }

		private static string EditExpressionDefault(Func<Form,DialogResult> showDialog, IScriptingContext scriptingContext, string currentValue, bool allowEmptyExpression)
		{
			using (DlgInsertScriptingExpression frm = new DlgInsertScriptingExpression())
			{
				frm.Context = scriptingContext;
				frm.Expression = currentValue;

				// Starting from currentValue means Cancel, or a rejected empty entry, returns the
				// input unchanged.
				string ret = currentValue;

				if (showDialog(frm) == DialogResult.OK)
				{
					// After trimming, an all-blank entry counts as empty; with
					// allowEmptyExpression true it comes back as an empty string rather than as
					// currentValue.
					string expression = frm.Expression.Trim();
					if ((!string.IsNullOrEmpty(expression)) || allowEmptyExpression)
					{
						ret = expression;
					}
                    // The action is logged on every OK, even when an empty expression was rejected
                    // and currentValue was kept.
                    Telemetry.LogAction("TextMakroToolStrip.frmInsertScriptingExpression.InsertExpression",
						new System.Collections.Generic.Dictionary<string, string>(){{"Expression", expression }});
				}

                // The context is detached from the form before disposal because the caller unbinds
                // it afterwards.
                frm.Context = null;
                return ret;
			}
		}

        /// <summary>
        /// übernimmt Titel und Beschreibung der Seite zum Einfügen von Ausdrücken in den Dialog
        /// </summary>
        private static void AssignCaptions(SimpleDialog frm)
		{
			// The page is created only to copy its caption and description into the dialog header,
			// and the using block disposes it straight away.
			using (var definitionPage = new BriveVik.Data.Common.Scripting.UI.PageInsertScriptingExpression())
			{
				frm.Caption = definitionPage.Caption;
				frm.Description = definitionPage.Description;
				frm.UsePageCaptionAsTitle = false;
				frm.ConstantHeader = true;
			}
		}

		/// <summary>
		/// Returns the edited expression on OK unless it is empty and empty expressions are not
		/// allowed; otherwise it returns currentValue, which may be null.
		/// </summary>
		private static string EditExpressionWithColumns(Func<Form, DialogResult> showDialog, IScriptingContext scriptingContext, string currentValue, bool allowEmptyExpression)
		{
            SimpleDialog frm = new SimpleDialog();
			frm.ShowCaptionBar = true;
            frm.FormBorderStyle = FormBorderStyle.Sizable;

			var editPage = new DlgEditExpressionColumn();
			frm.AddPage(editPage);
			AssignCaptions(frm);

			editPage.UseReplaceColumnNames = false;
			editPage.ScriptingContext = scriptingContext;
			// This stays null when currentValue is null, so Cancel returns null on this path.
			string retVal = null;
			if (currentValue != null)
			{
				retVal = currentValue;
				editPage.Expression = retVal;
			}
			editPage.ColumnCaption = null;
			editPage.CaptionToolStripVisible = false;
			editPage.AggregationFunctionsVisible = true;

			var dyn = editPage.ScriptingContext as IDynamicDataSource;
			if ((dyn != null) && (dyn.TypedList != null))
			{
				// The typed list's item properties, filtered through NotHidden, become the columns
				// the user can pick from.
				editPage.AvailableColumns = dyn.TypedList.GetItemProperties(null).Cast<System.ComponentModel.PropertyDescriptor>().NotHidden().Cast<System.ComponentModel.PropertyDescriptor>().ToArray();
			}
            else
			{
				// Without a typed list, the page gets an empty array rather than null.
				editPage.AvailableColumns = new System.ComponentModel.PropertyDescriptor[0];
			}

			if (showDialog(frm) == DialogResult.OK)
			{
				// Unlike the default path, nothing is trimmed here: a whitespace-only entry is
				// rejected as empty, but an accepted entry is returned exactly as typed.
				if (!string.IsNullOrWhiteSpace(editPage.Expression) || allowEmptyExpression)
				{
					retVal = editPage.Expression;
				}
			}

            // The context is detached before the page and dialog are disposed; the caller's
            // finally block still unbinds it.
            editPage.ScriptingContext = null;
            editPage.Dispose();
            frm.Dispose();
			return retVal;
		}
	}
}
