/*
 * A non-selectable control that paints one TypeDescription. When visual styles are enabled and the
 * element exists, it draws the frame of a themed read-only combo box. Otherwise it draws an
 * optional plain or 3D border. The description is then drawn over the whole client area through
 * the library's drawing wrappers. Setting TypeDescription copies the control's category hints into
 * that object and its full caption into Text. A tooltip holding the full caption is created on
 * first need and set only while the drawn text does not fit.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.UIElements;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.UIElements
{
  public class TypeDescriptionLabel : Control
  {
    /// <summary>
    /// Part and state ids used only to build the themed element in OnPaint.
    /// </summary>
    private const int ComboBoxReadOnlyPart = 5;
    private const int ComboBoxReadOnlyNormalState = 1;

    [DefaultValue(true)]
    public bool UseVisualStyleRenderer { get; set; } = true;

    public TypeDescriptionLabel()
    {
      // UserPaint with double buffering lets OnPaint draw everything without flicker. ResizeRedraw
      // repaints the border and text whenever the size changes.
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      SetStyle(ControlStyles.Selectable, false);
      SetStyle(ControlStyles.ResizeRedraw, true);
      this.ShowCategories = true;
      this.ShowToolTip = true;
      this.BorderStyle = BorderStyle.None;
    }

    protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);
    }

    public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
    {
      var retSize = base.GetPreferredSize(proposedSize);
      var scF = this.GetAutoScaleFactor();
      // Only the height is multiplied by the auto-scale factor; the width from the base stays as
      // it is.
      retSize = new System.Drawing.Size(retSize.Width, (int)(retSize.Height * scF.Height));
      return retSize;
    }

    private TypeDescription m_TypeDescription;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public TypeDescription TypeDescription
    {
      get
      {
        return this.m_TypeDescription;
      }
      set
      {
        this.m_TypeDescription = value;
        // The hints are written into the description object itself. A later change to
        // ShowCategories or SkipCategories reaches it only when TypeDescription is assigned again.
        // A null value leaves Text unchanged.
        if (m_TypeDescription != null)
        {
          m_TypeDescription.ShowCategoriesHint = this.ShowCategories;
          m_TypeDescription.SkipCategoriesHint = this.SkipCategories;
          this.Text = m_TypeDescription.FullCaption;
        }
        this.Invalidate();
      }
    }

    [DefaultValue(true)]
    public bool ShowCategories { get; set; }

    [DefaultValue(0)]
    public int SkipCategories { get; set; }

    [DefaultValue(BorderStyle.None)]
    public BorderStyle BorderStyle { get; set; }

    [DefaultValue(true)]
    public bool ShowToolTip { get; set; }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      {
        // When visual styles are on but the element is not defined, neither branch draws, so no
        // border is painted at all.
        if (UseVisualStyleRenderer && Application.RenderWithVisualStyles)
        {
          System.Windows.Forms.VisualStyles.VisualStyleElement ve =
            System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement(
            "ComboBox", ComboBoxReadOnlyPart, ComboBoxReadOnlyNormalState);
          if (System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsElementDefined(ve))
          {
            // Saving and restoring the graphics state undoes the clip exclusion, so the
            // description drawn afterwards is not clipped.
            var gs = e.Graphics.Save();
            try
            {
              System.Drawing.Rectangle rc = ClientRectangle;
              // Excluding the inner rectangle leaves a one-pixel ring, so only the frame of the
              // themed background appears. For example, a 100x20 client area excludes the inner
              // 98x18.
              rc.Inflate(-1, -1);
              e.Graphics.ExcludeClip(rc);
              var vsr = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(ve);
              vsr.DrawBackground(e.Graphics, ClientRectangle);
            }
            finally
            {
              e.Graphics.Restore(gs);
            }
          }
        }
        else
        {
          // BorderStyle.None matches no case and draws nothing.
          switch (BorderStyle)
          {
            case BorderStyle.FixedSingle:
              ControlPaint.DrawBorder(
                e.Graphics, ClientRectangle, ForeColor,
                System.Windows.Forms.ButtonBorderStyle.Solid);
              break;
            case BorderStyle.Fixed3D:
              ControlPaint.DrawBorder3D(
                e.Graphics, ClientRectangle,
                Border3DStyle.Raised);
              break;
          }
        }
      }

      if (TypeDescription != null)
      {
        var gfx = e.Graphics.FromGDI();
        var rect = this.ClientRectangle.FromGDI();
        var font = this.Font.FromGDI();
        DrawTypeDescriptionArgs dra = new DrawTypeDescriptionArgs();
        dra.Graphics = gfx;
        dra.Font = font;
        dra.Brush = new BriveVik.Drawing.SolidBrush(this.ForeColor.FromGDI());
        dra.Bounds = rect;
        dra.BackColor = this.BackColor.FromGDI();
        TypeDescription.Draw(dra);
        // FitsBounds is measured with the same graphics, font and bounds that were used for
        // drawing. When the text fits, or tooltips are off, any earlier tooltip is cleared.
        if (ShowToolTip && !TypeDescription.FitsBounds(gfx, font, rect))
        {
          if (this._ToolTip == null)
            this._ToolTip = new ToolTip();
          this._ToolTip.SetToolTip(this, this.TypeDescription.FullCaption);
        }
        else
        {
          if (this._ToolTip != null)
            this._ToolTip.SetToolTip(this, null);
        }
      }
    }

    /// <summary>
    /// Null until a caption first overflows; it is disposed together with the control.
    /// </summary>
    private ToolTip _ToolTip;

    protected override void Dispose(bool disposing)
    {
      if (disposing && _ToolTip != null)
      {
        _ToolTip.Dispose();
        _ToolTip = null;
      }
      base.Dispose(disposing);
    }
  }
}
