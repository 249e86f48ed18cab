/*
 * Drop-down property editor that edits a scripting text in a ScriptingMultilineTextfield bound to
 * the edited property's scripting context provider. It returns the edited text unless the edit was
 * cancelled.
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

  [Common.TypeEditors.BaseTypeEditor(typeof(Data.Common.TypeEditors.ScriptingMultilineTextEditor))]
  public class ScriptingMultilineTextEditorWinforms : LTTypeEditor {
    public ScriptingMultilineTextEditorWinforms()
      : base() {
      }

    // Indicates whether the UITypeEditor provides a form-based (modal) dialog, 
    // drop down dialog, or no UI outside of the properties window.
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

      // CloseRequested from the field closes the drop-down, which ends the blocking
      // DropDownControl call below.
      mltf.CloseRequested += this.mltf_CloseRequested;
      mltf.ScriptingContextProvider = ScriptingContextProviderPropertyAttributeExtensions.GetScriptingContextProvider(context);

      try {
        // Show the dropdown control
        edSvc.DropDownControl(mltf);

        // Cancel keeps the original value, so the property is left untouched.
        if(!mltf.Cancelled)
          return mltf.Text;

        return value;
        }
      finally {
        // Unsubscribes so the disposed field keeps no reference to this editor.
        mltf.CloseRequested -= this.mltf_CloseRequested;
        mltf.Dispose();
        }
      }

    // Close dropdown on request
    private void mltf_CloseRequested(object sender, System.EventArgs e) {
      if(this.edSvc == null)
        return;
      this.edSvc.CloseDropDown();
      }

    IWindowsFormsEditorService edSvc;

    /// <summary>
    /// No value preview is painted next to the property.
    /// </summary>
    public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
      return false;
      }
    }
  }
