/*
 * Property editor that edits an expression as text in a ScriptingMultilineTextfield. The field is
 * shown as the property's drop-down, with the scripting context provider of the edited property
 * attached.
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
  using Drawing=BriveVik.Drawing;
  using Drawing.Design;

  [Common.TypeEditors.BaseTypeEditor(typeof(ExpressionTypeEditor))]
  public class ExpressionTypeEditorWinforms : ExpressionTypeEditor {

    public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return LTTypeEditorEditStyle.DropDown;
      }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {

      this.edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
      // Without the editor service this returns null rather than the current value.
      if(this.edSvc == null)
        return null;

      ScriptingMultilineTextfield mltf = new ScriptingMultilineTextfield();
      if(value != null)
        mltf.Text = value.ToString();

      // The field raises CloseRequested to close the drop-down; DropDownControl returns only once
      // it is closed. The handler is detached and the field disposed in finally.
      mltf.CloseRequested += this.mltf_CloseRequested;
      mltf.ScriptingContextProvider = ScriptingContextProviderPropertyAttributeExtensions.GetScriptingContextProvider(context);

      try {
        // Show the dropdown control
        edSvc.DropDownControl(mltf);

        // A cancelled edit keeps the original value; otherwise the field's text replaces it.
        if(!mltf.Cancelled)
          return mltf.Text;

        return value;
        }
      finally {
        mltf.CloseRequested -= this.mltf_CloseRequested;
        mltf.Dispose();
        }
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
