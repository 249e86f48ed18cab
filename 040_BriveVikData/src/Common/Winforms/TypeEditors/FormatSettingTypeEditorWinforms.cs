/*
 * Property editor that edits an IFormatSetting in a modal settings dialog, shown by the current
 * format settings provider when that provider implements IFormatSettingsProviderUI.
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
  using Drawing=BriveVik.Drawing;
  using Drawing.Design;
  using Data;
  using BriveVik.Common.UIElements;

  [Common.TypeEditors.BaseTypeEditor(typeof(FormatSettingTypeEditor))]
  public class FormatSettingTypeEditorWinforms : FormatSettingTypeEditor {

    public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return LTTypeEditorEditStyle.Modal;
      }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {

      var edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
      if(edSvc == null)
        return null;

      var fs = (IFormatSetting)value;
      // The dialog owner is the editor service itself if it is a Control, else a Control from the
      // provider; without one the value is returned without showing the dialog.
      var platformView = edSvc as Control;
      if(platformView == null)
        platformView = (Control)provider.GetService(typeof(Control));
      if(platformView == null)
        return fs;

      var fsp = Data.FormatSettingsProvider.Current as IFormatSettingsProviderUI;
      if(fsp == null)
        return value;

      // Cancel keeps the original value; otherwise a null setting stays null and any other is
      // returned as its Clone() rather than the same instance.
      if(fsp.DisplaySettingsDialog(platformView?.TopLevelControl.ToIWindow(), fs) == DlgResult.Cancel)
        return value;
      if(fs == null)
        return null;
      return fs?.Clone();
      }
    }
  }
