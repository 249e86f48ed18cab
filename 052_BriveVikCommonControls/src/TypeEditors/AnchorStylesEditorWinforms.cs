/*
 * Shows an anchor-style picker as a property-grid drop-down and returns the chosen AnchorStyles.
 * EditValue gets the Windows Forms editor service and fills a new AnchorStylesPicker with the
 * current value; anything that is not AnchorStyles starts as None. It then waits in
 * DropDownControl until the drop-down closes. A StyleSelected event clears the cancelled flag and
 * closes the drop-down, so only a choice made in the picker is returned. Otherwise the incoming
 * value comes back, or None if that value was not AnchorStyles.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Drawing;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
  [BaseTypeEditorAttribute(typeof(BriveVik.Common.Graphics.TypeEditors.AnchorStylesEditor))]
  public class AnchorStylesEditorWinforms : BriveVik.Common.Graphics.TypeEditors.AnchorStylesEditor
  {
    private System.Windows.Forms.Design.IWindowsFormsEditorService m_edSvc;

    public override LTTypeEditorEditStyle GetEditStyle(
      ITypeDescriptorContext context)
    { return LTTypeEditorEditStyle.DropDown; }

    /// <summary>
    /// Called once per EditValue, right after the picker is created and before its value is set, so
    /// subclasses can configure it.
    /// </summary>
    protected virtual void OnAnchorStylesPickerCreated(AnchorStylesPicker asp)
    {
    }

    public override object EditValue(
      ITypeDescriptorContext context,
      IServiceProvider provider,
      object value)
    {
      m_edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)
        provider.GetService(
        typeof(System.Windows.Forms.Design.IWindowsFormsEditorService)
        );

      if (m_edSvc == null)
        return null;

      AnchorStylesPicker asp = new AnchorStylesPicker();
      OnAnchorStylesPickerCreated(asp);

      if (!(value is AnchorStyles))
      {
        value = AnchorStyles.None;
      }

      asp.Value = (AnchorStyles)value;
      asp.StyleSelected += asp_StyleSelected;

      // Reset before each drop-down, because a previous edit may have cleared it.
      this._Cancelled = true;

      m_edSvc.DropDownControl(asp);

      asp.StyleSelected -= asp_StyleSelected;

      if (!this._Cancelled)
      {
        return asp.Value;
      }

      return value;
    }

    void asp_StyleSelected(object sender, EventArgs e)
    {
      if (m_edSvc == null)
        return;

      this._Cancelled = false;
      m_edSvc.CloseDropDown();
    }


    /// <summary>
    /// Shared by EditValue and asp_StyleSelected. It stays true unless StyleSelected fires while
    /// DropDownControl is blocking.
    /// </summary>
    private bool _Cancelled = true;

  }
}
