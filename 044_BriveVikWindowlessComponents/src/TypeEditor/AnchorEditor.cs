/*
 * Offers a drop-down property editor for Anchor values and paints a small preview of the value in
 * the property grid. EditValue gets the Windows Forms editor service and shows an AnchorPicker set
 * to the current value. It relies on asp_StyleSelected to mark the edit as accepted and close the
 * drop-down, and the _Cancelled flag is the state the two share. PaintValue draws a 3×3 grid of
 * markers, asks the overridable ShowAnchor which combinations to draw, and highlights the one
 * equal to the value.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents.TypeEditor.Controls;

namespace BriveVik.WindowlessComponents.TypeEditor
{
  /// <summary>
  /// Der Basis-Type Editor für Anker-Klassen
  /// </summary>
  public class AnchorEditor : LTTypeEditor
  {
    #region Private Felder

    /// <summary>
    /// Stored by EditValue so the selection handler can close the drop-down that EditValue opened.
    /// </summary>
    private System.Windows.Forms.Design.IWindowsFormsEditorService m_edSvc;
    #endregion

    /// <summary>
    /// <see cref="Type Editor"/>
    /// </summary>
    /// <param name="context">Der Typ-Kontext</param>
    /// <returns><see cref="LTTypeEditorEditStyle.DropDown"/></returns>
    public override LTTypeEditorEditStyle GetEditStyle(
      System.ComponentModel.ITypeDescriptorContext context)
    {
      return LTTypeEditorEditStyle.DropDown;
    }
    
    /// <summary>
    /// <see cref="Type Editor"/>
    /// </summary>
    /// <param name="context">Der Typ-Kontext</param>
    /// <param name="provider">Der Service-Provider</param>
    /// <param name="value">Der Typ-Wert zum Editieren</param>
    /// <returns>Ergebniswert zum Abspeichern</returns>
    public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, 
      System.IServiceProvider provider, object value)
    {
      m_edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)
        provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
      // Without the service no drop-down can be shown, and null is returned instead of the
      // original value.
      if (m_edSvc == null)
        return null;

      using var anchorPicker = new AnchorPicker();

      // Input that is not an Anchor, including null, starts the picker at VCenter, and that
      // replacement is also what a cancelled edit returns.
      if (!(value is Anchor))
        value = Anchor.VCenter;
      anchorPicker.Value = (Anchor)value;

      anchorPicker.StyleSelected += asp_StyleSelected;
      // Reset before opening so that closing the drop-down without a selection keeps the old
      // value; only asp_StyleSelected clears it.
      this._Cancelled = true;
      m_edSvc.DropDownControl(anchorPicker);
      // Detaches the handler before the using declaration disposes the picker when the method
      // returns.
      anchorPicker.StyleSelected -= asp_StyleSelected;

      if (!_Cancelled)
        return anchorPicker.Value;

      return value;
    }

    private bool _Cancelled = true;

    /// <summary>
    /// Ereignisbehandlungsroutine, wenn neuer Anker ausgewählt wurde.
    /// </summary>
    void asp_StyleSelected(object sender, EventArgs e)
    {
      if (m_edSvc == null)
        return;
      this._Cancelled = false;
      m_edSvc.CloseDropDown();
    }
    
    /// <summary>
    /// <see cref="Type Editor"/>
    /// </summary>
    public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Bestimmt, ob der Anker dargestellt werden soll.
    /// </summary>
    protected virtual bool ShowAnchor(Anchor a)
    {
      return true;
    }

    /// <summary>
    /// Zeichnet den Wert.
    /// </summary>
    public override void PaintValue(PaintValueEventArgs e)
    {
      base.PaintValue(e);
      if (!(e.Value is Anchor))
        return;
      var a = (Anchor)e.Value;

      // Insets the frame by 2 pixels at the top and left and shrinks it by 5 in total. For
      // example, bounds of 20×14 at (0,0) give (2,2,15,9).
      var r = new Rectangle(e.Bounds.Left + 2, e.Bounds.Top + 2, e.Bounds.Width - 5, e.Bounds.Height - 5);
      if (r.Width <= 0 || r.Height <= 0)
        return;
      var fSize = 3F;

      var g = e.Graphics;
      g.FillRectangle(Brushes.LightGray, r);
      g.DrawRectangle(Pens.Black, r);

      // One 3×3 marker square is reused, and only its position changes per grid point.
      var pt1 = new RectangleF(0, 0, fSize, fSize);

      for (var i = 0; i <= 2; i++)
      {
        // For i = 0, 1, 2 this gives the left edge, the middle and the right edge; with Left 2 and
        // Width 15 that is 2, 9.5 and 17.
        var fLeft = r.Left + i * r.Width / 2F;
        var pm = i switch { 1 => Anchor.HCenter, 0 => Anchor.Left, _ => Anchor.Right };
        for (var j = 0; j <= 2; j++)
        {
          var pm2 = j switch { 1 => Anchor.VCenter, 0 => Anchor.Top, _ => Anchor.Bottom };
          // Combines one horizontal and one vertical flag, for example Left|Top, and lets
          // subclasses skip combinations.
          if (ShowAnchor(pm | pm2))
          {
            var fTop = r.Top + j * r.Height / 2F;
            pt1 = pt1.CenterOn(new PointF(fLeft, fTop));
            var br = Brushes.Black;
            // A marker is highlighted only if the value equals the combination exactly, so a value
            // with other flags highlights none.
            if (a == (pm | pm2))
              br = Brushes.OrangeRed;
            g.FillRectangle(br, pt1);
          }
        }
      }
    }
  }
}
