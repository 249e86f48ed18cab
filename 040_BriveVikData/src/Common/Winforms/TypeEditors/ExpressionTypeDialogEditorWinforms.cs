/*
 * Property editor that edits a scripting expression in a modal dialog, opened through
 * EditExpressionSelector with the scripting context provider found for the edited property.
 */
namespace BriveVik.Data.Common.Winforms.TypeEditors {
  using System;
  using System.ComponentModel;
  using System.Windows.Forms.Design;
  using System.Windows.Forms;
  using Common.TypeEditors;
  using Common = BriveVik.Common;

  using Data.Common;
  using Data.Common.TypeEditors;
  using Data.Common.Scripting.UI;
  using Data.Common.Winforms.Scripting.UI;
  using Data.Common.Scripting;
  using Drawing=BriveVik.Drawing;
  using Drawing.Design;

  [Common.TypeEditors.BaseTypeEditor(typeof(ExpressionTypeDialogEditor))]
  public class ExpressionTypeDialogEditorWinforms : ExpressionTypeDialogEditor {

      public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return LTTypeEditorEditStyle.Modal;
      }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {

      this.edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
      // Without the editor service, or without a scripting context provider, the current value is
      // returned unchanged, so the property keeps its value.
      if(this.edSvc == null)
        return value;

      var scriptcontext = ScriptingContextProviderPropertyAttributeExtensions.GetScriptingContextProvider(context);
      if(scriptcontext == null) {
        Common.Logging.TraceHelper.Assert(false, "Kein IScriptingContextProvider ermittelbar.");
        return value;
        }

      // A null value is passed on as null; whatever the selector returns becomes the new property
      // value.
      var exp = EditExpressionSelector.EditExpression(edSvc, scriptcontext, value?.ToString(), false);
      return exp;
      }

    // Close dropdown on request
    private void mltf_CloseRequested(object sender, EventArgs e) {
      if(edSvc == null)
        return;
      edSvc.CloseDropDown();
      }

    IWindowsFormsEditorService edSvc;
    }
  }
