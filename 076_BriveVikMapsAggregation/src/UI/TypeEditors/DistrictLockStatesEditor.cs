/*
 * Property-grid editor for district lock states. It reports drop-down editing and paints the value
 * as three 16x16 lock or unlock icons in a row, one for each of PreventGrowing, PreventShrinking
 * and PreventDelete. Each incoming value is first normalised by GetFromValue, and two virtual
 * hooks return their argument unchanged unless a subclass overrides them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.TypeEditors.Attributes;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeEditors.Attributes;
using PreferredDisplaySizeAttribute = BriveVik.Common.TypeEditors.Attributes.PreferredDisplaySizeAttribute;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

namespace BriveVik.Maps.Aggregation.UI.TypeEditors
{
  /// <summary>
  /// Editor for district lock states
  /// </summary>
  [NoBorderPaintRequired]
  [PreferredDisplaySize(18, 18)]
  public class DistrictLockStatesEditor : LTTypeEditor
  {
    /// <summary>
    /// dlsc_RequestClose does nothing while this is null.
    /// </summary>
    protected IWindowsFormsEditorService m_edSvc;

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
    public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return LTTypeEditorEditStyle.DropDown;
    }

    /// <summary>
    /// Identity by default. A subclass can override it to change the value before it is shown for
    /// editing.
    /// </summary>
    protected virtual AggregateData.DistrictLockStates GetInitialEditorValue(AggregateData.DistrictLockStates value)
    {
      return value;
    }

    protected virtual AggregateData.DistrictLockStates GetOutputEditValue(AggregateData.DistrictLockStates value)
    {
      return value;
    }

    /// <summary>
    /// The drop down control has requested to close
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void dlsc_RequestClose(object sender, EventArgs e)
    {
      if(m_edSvc == null)
        return;
      m_edSvc.CloseDropDown();
    }

    /// <summary>
    /// A DistrictLockStates value is returned as it is. Anything else goes through Convert.ToUInt16
    /// and a cast. If the conversion throws, as it does for DBNull or for 70000 (which overflows 16
    /// bits), the result falls back to NewPreventAll.
    /// </summary>
    protected AggregateData.DistrictLockStates GetFromValue(object value)
    {
      if(value is AggregateData.DistrictLockStates)
        return (AggregateData.DistrictLockStates)value;
      try
      {
        UInt16 us = Convert.ToUInt16(value);
        return (AggregateData.DistrictLockStates)us;
      }
      catch
      {
        return AggregateData.DistrictLockStates.NewPreventAll();
      }
    }

    /// <summary>
    /// Paints the given value
    /// </summary>
    /// <param name="e"></param>
    public override void PaintValue(PaintValueEventArgs e)
    {
      // Each flag chooses between a locked and an unlocked bitmap from XamlImageCache at the same
      // 16x16 size. The icons sit at x offsets 0, 18 and 36 from Bounds.Left.
      var lcw = GetFromValue(e.Value);
      IBitmap img = null;
      Rectangle r = new Rectangle(e.Bounds.Left, e.Bounds.Top, 16, 16);

      IGraphics g = e.Graphics;
      if(lcw.PreventGrowing)
        img = (IBitmap)XamlImageCache.Instance.GetBitmap("LockPlus", BriveVik.Common.Resources.LockPlus, r.Size);
      else
        img = (IBitmap)XamlImageCache.Instance.GetBitmap("UnlockPlus", BriveVik.Common.Resources.UnlockPlus, r.Size);
      g.DrawImage(img, r);

      // The 18-pixel step is the 16-pixel icon width plus a 2-pixel gap.
      r.Offset(18, 0);
      if(lcw.PreventShrinking)
        img = (IBitmap)XamlImageCache.Instance.GetBitmap("LockMinus", BriveVik.Common.Resources.LockMinus, r.Size);
      else
        img = (IBitmap)XamlImageCache.Instance.GetBitmap("UnlockMinus", BriveVik.Common.Resources.UnlockMinus, r.Size);
      g.DrawImage(img, r);
      r.Offset(18, 0);

      if(lcw.PreventDelete)
        img = (IBitmap)XamlImageCache.Instance.GetBitmap(BriveVik.Common.Resources.LockMinus, r.Size);
      else
        img = (IBitmap)XamlImageCache.Instance.GetBitmap(BriveVik.Common.Resources.UnlockMinus, r.Size);
      g.DrawImage(img, r);
      r.Offset(18, 0);

      r.Width = e.Bounds.Width - r.Left;
    }
  }
}
