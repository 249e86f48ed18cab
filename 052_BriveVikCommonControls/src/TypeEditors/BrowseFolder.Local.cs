/*
 * Edits a folder path as a modal editor that paints no value, using CommonFolderBrowserDialog. The
 * dialog is owned by the editor service when that service is also a window. OK returns the
 * dialog's SelectedPath, and any other result returns the incoming value unchanged.
 */
using BriveVik.Common.Controls.VistaBridge;
using BriveVik.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
  public class BrowseFolderLocalEditor : LTTypeEditor
  {
    public BrowseFolderLocalEditor()
    {
    }

    public override LTTypeEditorEditStyle GetEditStyle(
      ITypeDescriptorContext context)
    {
      return LTTypeEditorEditStyle.Modal;
    }

    public override object EditValue(
      ITypeDescriptorContext context,
      System.IServiceProvider provider,
      object value)
    {
      var edSvc = (IWindowsFormsEditorService)provider.GetService(
        typeof(IWindowsFormsEditorService));

      if (edSvc == null)
        return null;

      var win = edSvc as System.Windows.Forms.IWin32Window;

      var val = value as string;
      var cofd = new CommonFolderBrowserDialog();
      // Null or empty strings, and non-string values (val is then null), leave SelectedPath at the
      // dialog's default.
      if (!string.IsNullOrEmpty(val))
        cofd.SelectedPath = val;
      if (cofd.ShowDialog(win) == System.Windows.Forms.DialogResult.OK)
        return cofd.SelectedPath;
      else
        return value;
    }

    public override bool GetPaintValueSupported(ITypeDescriptorContext context)
    {
      return false;
    }
  }
}
