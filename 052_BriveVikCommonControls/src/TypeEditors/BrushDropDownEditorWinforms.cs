/*
 * Edits a BriveVik.Drawing brush in a drop-down BrushPicker limited to the types from
 * GetAllowedBrushTypes. The picker is sized from EditorServiceHelper's label width and its own
 * preferred height, then filled with a copy of the current brush. It is shown with
 * DropDownControl, and its ColorPicked event closes the drop-down through the stored m_edSvc.
 * Whatever brush the picker holds when the drop-down closes is returned, so there is no separate
 * cancel result.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Drawing;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Controls.TypeEditors.Helper;
using BriveVik.Drawing.Design;
 

namespace BriveVik.Common.Controls.TypeEditors
{
	using Extensions = BriveVik.Drawing.Winforms.Extensions;


  [PreferredDisplaySize(32, 16)]
  [BaseTypeEditorAttribute(typeof(BriveVik.Common.TypeEditors.BrushDropDownEditor))]
  public class BrushDropDownEditorWinforms : BriveVik.Common.TypeEditors.BrushDropDownEditor
  {
    /// <summary>
    /// Kept in a field so cp_ColorPicked can close the drop-down opened by the current EditValue
    /// call.
    /// </summary>
    private System.Windows.Forms.Design.IWindowsFormsEditorService m_edSvc;

    public override LTTypeEditorEditStyle GetEditStyle(
      ITypeDescriptorContext context)
    { return LTTypeEditorEditStyle.DropDown; }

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

      BrushPicker bp = new BrushPicker();

      bp.AllowedBrushTypes = GetAllowedBrushTypes();

      var size = new System.Drawing.Size();

      // The proposed size is width 0 and height 50. The preferred width is passed to
      // EditorServiceHelper.GetLabelWidth, and the preferred height is used unchanged.
      var xPreferredSize = bp.GetPreferredSize(new System.Drawing.Size(size.Width, 50));

      size.Width = EditorServiceHelper.GetLabelWidth(m_edSvc, xPreferredSize.Width);
      size.Height = xPreferredSize.Height;

      bp.Size = size;

      bp.ColorPicked += cp_ColorPicked;
      if (value is Brush)
      {
        // The picker gets a clone, not the caller's brush instance.
        bp.Brush = (Brush)((Brush)value).Clone();
      }
      else if (value is System.Drawing.Brush)
      {
        BriveVik.Common.Logging.TraceHelper.Assert(false, "Wo passiert das noch? Der BrushEditor sollte nur noch für BriveVik.Drawing-Objekte verwendet werden, weil ansonsten der falsche Type zurückgeliefert wird.");
        // A GDI brush is converted with FromGDI, so what comes back is a BriveVik.Drawing brush,
        // not the incoming GDI type.
        bp.Brush = Extensions.FromGDI(value as System.Drawing.Brush);
      }
      m_edSvc.DropDownControl(bp);

      return bp.Brush;
    }

    private void cp_ColorPicked(object sender, EventArgs e)
    {
      if (m_edSvc == null)
        return;
      m_edSvc.CloseDropDown();
    }
  }
}
