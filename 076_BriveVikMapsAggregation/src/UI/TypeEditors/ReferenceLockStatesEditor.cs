using System;
using System.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Controls.TypeEditors.Attributes;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeEditors.Attributes;
using PreferredDisplaySizeAttribute = BriveVik.Common.TypeEditors.Attributes.PreferredDisplaySizeAttribute;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.UI.TypeEditors.Internal;
using ReferenceLockStates = BriveVik.Maps.Aggregation.References.ReferenceLockStates;
using System.Drawing.Design;

namespace BriveVik.Maps.Aggregation.UI.TypeEditors
{
  /// <summary>
  /// Editor for reference lock states
  /// </summary>
  [NoBorderPaintRequired]
  [PreferredDisplaySize(18, 18)]
  public class ReferenceLockStatesEditor : BriveVik.Drawing.Design.LTTypeEditor
  {
    protected System.Windows.Forms.Design.IWindowsFormsEditorService m_edSvc;

    /// <summary>
    /// Gets whether painting is supported
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    public override Boolean GetPaintValueSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Gets the editing style
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    public override BriveVik.Drawing.Design.LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return BriveVik.Drawing.Design.LTTypeEditorEditStyle.DropDown;
    }

    /// <summary>
    /// Unlike the district editor, DBNull and values that fail conversion give the unlocked state.
    /// Null converts to 0.
    /// </summary>
    protected ReferenceLockStates GetFromValue(object value)
    {
      if(value is ReferenceLockStates)
        return (ReferenceLockStates)value;
      if(value is System.DBNull)
        return ReferenceLockStates.NewUnlocked();
      try
      {
        UInt16 us = Convert.ToUInt16(value);
        return (ReferenceLockStates)us;
      }
      catch
      {
        return ReferenceLockStates.NewUnlocked();
      }
    }

    /// <summary>
    /// Hook that lets subclasses change the value before it is shown in the drop-down. The base
    /// returns it unchanged.
    /// </summary>
    protected virtual ReferenceLockStates GetInitialEditValue(ReferenceLockStates value)
    {
      return value;
    }

    /// <summary>
    /// Hook that lets subclasses change the value taken from the drop-down. The base returns it
    /// unchanged.
    /// </summary>
    protected virtual ReferenceLockStates GetOutputEditValue(ReferenceLockStates value)
    {
      return value;
    }

    /// <summary>
    /// Edits the given value
    /// </summary>
    /// <param name="context"></param>
    /// <param name="provider"></param>
    /// <param name="value">ReferenceLockStates</param>
    /// <returns>ReferenceLockStates</returns>
    public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      m_edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
      // Without an editor service nothing can be shown, and null is returned.
      if(m_edSvc == null)
        return null;

      // Get 16 bit value out of input value, could be DBNull too,
      // so convert it to a ReferenceLockStates value
      ReferenceLockStates value16 = GetFromValue(value);
      value16 = GetInitialEditValue(value16);
      ReferenceLockStatesControl gec = new ReferenceLockStatesControl();
      gec.LockStates = value16;
      gec.RequestClose += new EventHandler(dlsc_RequestClose);
      // Blocks until the drop-down closes, so LockStates read afterwards holds the user's choice.
      // RequestClose from the control closes it early.
      m_edSvc.DropDownControl(gec);
      var result = GetOutputEditValue(gec.LockStates);

      // Convert again to the target type see 'GetFromValue' above
      if(context.PropertyDescriptor != null && context.PropertyDescriptor.PropertyType != typeof(ReferenceLockStates))
        return (UInt16)result;
      return result;

    }

    /// <summary>
    /// The drop down control has requested to close
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void dlsc_RequestClose(object sender, EventArgs e)
    {
      // Ignored while no editor service is held.
      if(m_edSvc == null)
        return;
      m_edSvc.CloseDropDown();
    }

    /// <summary>
    /// Paints the given value
    /// </summary>
    /// <param name="e"></param>
    public override void PaintValue(BriveVik.Drawing.Design.PaintValueEventArgs e)
    {
      ReferenceLockStates value16 = GetFromValue(e.Value);
      Rectangle rect = new Rectangle(e.Bounds.Left, e.Bounds.Top, 16, 16);

      // Only one 16×16 icon is drawn, and it reflects only the Locked flag.
      if(!value16.Locked)
      {
        var i = XamlImageCache.Instance.GetBitmap("Unlock", BriveVik.Common.Resources.Unlock, rect.Size);
        e.Graphics.DrawImage(i, rect);
      }
      else
      {
        var i = XamlImageCache.Instance.GetBitmap("Lock", BriveVik.Common.Resources.Lock, rect.Size);
        e.Graphics.DrawImage(i, rect);
      }
    }
  }
}
