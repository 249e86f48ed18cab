/*
 * Drop-down property editor that lets the user pick a string, either from the property converter's
 * standard values or as a user-defined scripting expression, using a ScriptSelectorWithDefaults
 * control. The control is created, configured by the overridable hook, filled with defaults, given
 * the current value and then shown as the drop-down. A confirmed choice replaces the value and a
 * cancelled one keeps it.
 */
namespace BriveVik.Data.Common.Winforms.TypeEditors {
  using System;
  using System.ComponentModel;
  using System.Windows.Forms.Design;
  using System.Windows.Forms;
  using BriveVik.Common.Logging;
  using Data.Common.Winforms.Scripting.UI;
  using Data.Common.Scripting.UI;
  using Drawing=BriveVik.Drawing;
  using Drawing.Design;

  public class ScriptSelectorWithDefaultsEditor : LTTypeEditor {
    public ScriptSelectorWithDefaultsEditor()
      : base() {
      }

    // Indicates whether the UITypeEditor provides a form-based (modal) dialog, 
    // drop down dialog, or no UI outside of the properties window.
    public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return LTTypeEditorEditStyle.DropDown;
      }

    /// <summary>
    /// Override to adjust the new control before the owner, defaults and value are set.
    /// </summary>
    protected virtual void OnControlCreated(ScriptSelectorWithDefaults control, ITypeDescriptorContext context) { }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {

      this.edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
      if(this.edSvc == null)
        return null;

      var mltf = new ScriptSelectorWithDefaults();
      this.OnControlCreated(mltf, context);

      var owner = provider.GetService<IWin32Window>();
      if(owner != null)
        mltf.DialogOwner = owner;

      var converter = context?.PropertyDescriptor?.Converter;
      // Defaults are added only when the converter offers standard values and converts to string.
      // Each is added with its raw value and its display string, and the user-defined entry always
      // follows them.
      if(converter != null && converter.GetStandardValuesSupported(context) && converter.CanConvertTo(typeof(String))) {
        foreach(var stdValue in converter.GetStandardValues(context)) {
          TraceHelper.Assert(stdValue is String, "ScriptSelectorWithDefaultsEditor sollte nur für String-Properties verwendet werden!");
          mltf.AddDefault(stdValue?.ToString(), converter.ConvertToString(context, stdValue));
          }
        }
      mltf.AddUserdefined();

      if(value != null)
        mltf.Value = value.ToString();

      mltf.CloseRequested += this.mltf_CloseRequested;
      mltf.ScriptingContextProvider = ScriptingContextProviderPropertyAttributeExtensions.GetScriptingContextProvider(context);

      try {
        // Show the dropdown control
        edSvc.DropDownControl(mltf);

        if(!mltf.Cancelled)
          return mltf.Value;

        return value;
        }
      finally {
        // The close handler is detached and the control disposed even if showing it throws.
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

    public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
      return false;
      }

    }
  }
