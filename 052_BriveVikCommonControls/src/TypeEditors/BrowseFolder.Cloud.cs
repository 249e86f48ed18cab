/*
 * Lets a property grid pick a folder, as a modal editor that paints no value, using the library's
 * own open dialog in folder-picker mode. EditValue needs the Windows Forms editor service and uses
 * it as the dialog owner. A string value becomes the starting directory. On OK the selected path
 * is returned, otherwise the incoming value.
 */
using BriveVik.Common.Controls.FileDialogs;
using BriveVik.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
  public class BrowseFolderCloudEditor : LTTypeEditor
  {
    public BrowseFolderCloudEditor()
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

      // When no editor service is offered, null is returned rather than the unchanged value.
      if (edSvc == null)
        return null;

      // The service may not be a window; win is then null and is passed to ShowDialog as it is.
      var win = edSvc as System.Windows.Forms.IWin32Window;
      var openArgs = new OpenFileDialogArgs();
      openArgs.IsFolderPicker = true;
      if (value is string)
      {
        openArgs.InitialDirectory = (string)value;
      }

      var cofd = FileDialogs.UI.FileOpenOrSaveDialog.CreateOpen(openArgs);
      if (cofd.ShowDialog(win) == System.Windows.Forms.DialogResult.OK)
        return cofd.PathSelected;
      else
        return value;
    }

    public override bool GetPaintValueSupported(ITypeDescriptorContext context)
    {
      return false;
    }
  }
}
