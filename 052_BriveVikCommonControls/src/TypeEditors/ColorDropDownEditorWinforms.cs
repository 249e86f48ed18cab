/*
 * Edits a colour in a drop-down SolidColorPicker shown through the Windows Forms editor service.
 * EditValue creates the picker with CreateColorPicker and hides its no-colour entry when
 * ShowNoColor is false. It then sizes the picker, loads the current colour and the context's back
 * and fore colours, and waits in DropDownControl until ColorPicked closes the drop-down. The
 * picker's colour at that point is returned in the incoming type: a GDI colour when a
 * System.Drawing.Color came in, otherwise a BriveVik.Drawing colour.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Drawing;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Controls.TypeEditors.Helper;

namespace BriveVik.Common.Controls.TypeEditors
{ 
	using Extensions = BriveVik.Drawing.Winforms.Extensions;

  [PreferredDisplaySize(230, 22)]
  [BaseTypeEditorAttribute(typeof(BriveVik.Common.TypeEditors.ColorDropDownEditor))]
  public class ColorDropDownEditorWinforms : BriveVik.Common.TypeEditors.ColorDropDownEditor
  {
    private System.Windows.Forms.Design.IWindowsFormsEditorService m_edSvc;

    public override BriveVik.Drawing.Design.LTTypeEditorEditStyle GetEditStyle(
      ITypeDescriptorContext context)
    { return BriveVik.Drawing.Design.LTTypeEditorEditStyle.DropDown; }

    /// <summary>
    /// Subclasses return false to hide the no-colour entry; this class shows it.
    /// </summary>
    protected override bool ShowNoColor
    { get { return true; } }

    /// <summary>
    /// Overridable factory so a subclass can supply a different picker.
    /// </summary>
    protected virtual SolidColorPicker CreateColorPicker()
    {
      return new SolidColorPicker();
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

      SolidColorPicker cp = CreateColorPicker();

      if (!this.ShowNoColor)
      {
        cp.HideNoColor();
      }

      // Null is passed to get the scale factor, and the base sizes of 100 and 50 pixels are scaled
      // by it. The width then goes through EditorServiceHelper.GetLabelWidth, and the height is
      // the picker's preferred height for that width.
      var scale = System.Windows.Forms.HighDPIExtensionMethods.GetAutoScaleFactor(null);
      var size = new System.Drawing.Size();

      size.Width = EditorServiceHelper.GetLabelWidth(m_edSvc, 100.Scale(scale));
      size.Height = cp.GetPreferredSize(new System.Drawing.Size(size.Width, 50.Scale(scale))).Height;

      cp.Size = size;

      cp.ColorPicked += cp_ColorPicked;
      // A value of any other type leaves the picker's initial colour, and that colour is returned
      // when the drop-down closes.
      if (value is System.Drawing.Color)
      {
        BriveVik.Common.Logging.TraceHelper.Assert(false, "Wo passiert das noch? Der ColorEditor sollte nur noch für BriveVik.Drawing-Objekte verwendet werden.");
        cp.Color = Extensions.FromGDI((System.Drawing.Color)value);
      }
      else if (value is BriveVik.Drawing.Color)
      {
        cp.Color = (BriveVik.Drawing.Color)value;
      }

      BriveVik.Drawing.Color backcolor = context.BackColor(BriveVik.Drawing.Color.Transparent);
      BriveVik.Drawing.Color forecolor = context.ForeColor(BriveVik.Drawing.Color.Transparent);

      // Transparent is the fallback given to the context lookups, so it also means "not set" and
      // leaves the picker's own colours in place.
      if (backcolor != BriveVik.Drawing.Color.Transparent)
        cp.BackColor = backcolor.ToGDI();
      if (forecolor != BriveVik.Drawing.Color.Transparent)
        cp.ForeColor = forecolor.ToGDI();

     
      m_edSvc.DropDownControl(cp);

      // The picked colour is read before the picker is disposed.
      BriveVik.Drawing.Color picked = cp.Color;
      cp.ColorPicked -= cp_ColorPicked;
      cp.Dispose();

      if (value is System.Drawing.Color)
      {
        return picked.ToGDI();
      }
      else
      {
        return picked;
      }
    }

    private void cp_ColorPicked(object sender, EventArgs e)
    {
      if (m_edSvc == null)
        return;
      m_edSvc.CloseDropDown();
    }
  }
}
