/*
 * A WinForms panel that paints property entries as rows in two columns, with names left and values
 * right of a draggable splitter. The splitter position is kept both in pixels and as a fraction of
 * the client width, so that a resize can restore it proportionally. OnPaint stacks each
 * effectively visible entry of PropertyTable.Entries one RowHeight lower than the last and hands
 * it to OnPaintEntry. GetItemBounds and GetEntryIndexFromPoint repeat the same stacking, so hit
 * tests and partial invalidation line up with what was painted. Mouse moves drive the tooltip and
 * hover logic, and a right click opens a copy menu. PaintEntry subscribers can move a part's
 * layout rectangle or suppress its default drawing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.TypeEditors.Helper;
using BriveVik.Drawing.Winforms;
using Extensions = BriveVik.Drawing.Winforms.Extensions;

namespace BriveVik.Common.Controls.PropertyEditors.PropertyTableInternals
{
	using Graphics = System.Drawing.Graphics;

  /// <summary>
  /// https://learn.microsoft.com/de-de/windows/win32/uxguide/ctrl-split-views
  /// </summary>
  public class PropertyTableView : Panel
  {
    /// <summary>
    /// X position, in client pixels, of the border between the name and value columns. A splitter
    /// drag writes this field directly and skips the SliderValue setter.
    /// </summary>
    private int _SliderValue;
    /// <summary>
    /// _SliderValue divided by the client width. For example, 240 px of a 520 px width gives about
    /// 0.4615, and OnResize multiplies that by the new width.
    /// </summary>
    private float _SliderValueAnteil;

    private int _SliderWidth = 6;

    /// <summary>
    /// Used both as the left edge of the caption area and as the step per IndentCount level of a
    /// nested entry.
    /// </summary>
    private int _Indent;

    /// <summary>
    /// The splitter is added to Controls only after InitializeComponent has created it. The two
    /// styles make WM_PAINT do all drawing into a double buffer, which limits flicker because
    /// OnPaint redraws every row.
    /// </summary>
    public PropertyTableView()
    {
      InitializeComponent();
      this.Controls.Add(splitter1);
      this.kopierenToolStripMenuItem.Text = Resources.TextKopieren;

      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
    }

    /// <summary>
    /// Set at the very start of Dispose, before base.Dispose runs, so InvalidateSplitterBackground
    /// can detect teardown before IsDisposed turns true.
    /// </summary>
    private bool _isDisposing;
    public bool IsDisposing => _isDisposing;

    /// <summary>
    /// The four events are cleared first, so subscribers are no longer called during teardown and
    /// the view drops its references to them. components owns the tooltip and the context menu.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      _isDisposing = true;

      SliderChanged = null;
      PaintEntry = null;
      ItemHover = null;
      ItemClick = null;

      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// dies ist die Minimos linke Breite, die mindestens für den Property-Namen verwendet würde
    /// </summary>
    public int SliderMinimumValue { get; set; } = 10;

    /// <summary>
    /// dies ist die minimale Breite die der Wert-Spalte zusteht, auch wenn die Einstellung des Sliders den Wert geringer erfordern würde, der rechte Teil wird dann gekürzt.
    /// </summary>
    public int SliderMaximumResidualValue { get; set; } = 10;

    /// <summary>
    /// When true, OnResize rescales a nonzero SliderValue from _SliderValueAnteil.
    /// </summary>
    [DefaultValue(true)]
    public bool MaintainRelativeSliderValue { get; set; } = true;

    /// <summary>
    /// -1 means no row is hovered. Any other value is an index into PropertyTable.Entries, and that
    /// index also counts hidden entries.
    /// </summary>
    private int _hoveredItemIndex = -1;


    /// <summary>
    /// Supplies the entries, fonts and colors. While it is null, OnPaint draws an error, hit tests
    /// return -1 and GetItemBounds returns empty rectangles.
    /// </summary>
    public PropertyTable PropertyTable { get; set; }

    /// <summary>
    /// this event will be send, if the user move the slider between both areas in the PropertyTableView.
    /// </summary>
    public event EventHandler SliderChanged;

    /// <summary>
    /// The ratio is only refreshed for widths above 10 px, so a zero or tiny width never divides by
    /// zero or stores a huge fraction. In that case the old ratio is kept.
    /// </summary>
    private void UpdateSliderValuePercent()
    {
      if (this.ClientSize.Width > 10)
      {
        _SliderValueAnteil = (float)_SliderValue / (float)this.ClientSize.Width;
      }
    }

    /// <summary>
    /// The position in pixel coordinates within the client area of the PropertyTableView where the area of the properties stop and the values of the properties begin.
    /// </summary>
    [DefaultValue(0)]
    public int SliderValue
    {
      get
      { return _SliderValue; }
      // Unlike a user drag, this setter raises no SliderChanged. It refreshes the ratio before it
      // moves the splitter.
      set
      {
        if (_SliderValue == value)
        {
          return;
        }

        _SliderValue = value;
        UpdateSliderValuePercent();
        UpdateSplitter();
      }
    }

    [DefaultValue(6)]
    public int SliderWidth
    {
      get
      { return _SliderWidth; }
      // Moves the splitter first and then raises SliderChanged, so handlers see the new geometry.
      set
      {
        if (_SliderWidth == value)
        {
          return;
        }

        _SliderWidth = value;
        UpdateSplitter();

        SliderChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Keeps the width at least large enough for both minimum columns plus the slider. With the
    /// defaults that is 10 + 6 + 10 = 26 px.
    /// </summary>
    public override Size MinimumSize
    {
      get
      {
        Size s = base.MinimumSize;
        s.Width = Math.Max(s.Width, SliderMinimumValue + SliderWidth + SliderMaximumResidualValue);
        return s;
      }
      set
      {
        base.MinimumSize = value;
      }
    }

    /// <summary>
    /// Ein RowHeight wird mit 4 Pixel mehr berechnet, vermutlich ein Puffer für Purtzel und Unterlängen
    /// </summary>
    public int RowHeight => this.Font.Height + 4;

    /// <summary>
    /// Width equals RowHeight and height is 15/19 of it, with integer division. RowHeight 19 gives
    /// 19x15, and RowHeight 17 gives 17x13.
    /// </summary>
    public Size ImageScalingSize => new Size(RowHeight, RowHeight * 15 / 19);

    /// <summary>
    /// The number of pixels that nested properties and their expander buttons will be indented when they are drawn in this PropertyTableView.
    /// </summary>
    public int Indent
    {
      // Setting Indent does not invalidate; the change shows on the next paint.
      get { return _Indent; }
      set { _Indent = value; }
    }

    /// <summary>
    /// The splitter height always follows the client height. Its position is only pushed while the
    /// control is visible and differs, so a SliderValue set while hidden is applied on a later
    /// call.
    /// </summary>
    private void UpdateSplitter()
    {
      splitter1.Height = ClientSize.Height;

      if (splitter1.SplitPosition == SliderValue || !Visible)
      {
        return;
      }

      splitter1.SplitPosition = SliderValue;
    }


    /// <summary>
    /// When the view first gets a parent and no slider position exists yet, a default is derived
    /// from the current width.
    /// </summary>
    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged(e);
      if (SliderValue == 0)
      {
        ResetSliderValue();
      }
    }

    /// <summary>
    /// The default is 240/520 of the width with integer division, so 520 px gives 240 and 1000 px
    /// gives 461. The LtTeam style uses a third instead, so 600 px gives 200. The local SliderValue
    /// shadows the property, and this.SliderValue writes it. The 25 px splitter margins are only
    /// set on this path and only when the value lies within the width.
    /// </summary>
    private void ResetSliderValue()
    {
      int SliderValue = this.ClientSize.Width * 240 / 520;

      if (PropertyTableStyle == PropertyTableStyles.LtTeam)
      {
        SliderValue = this.ClientSize.Width / 3;
      }

      if (SliderValue >= 0 && SliderValue <= this.ClientSize.Width)
      {
        splitter1.MinimumMarginBefore = 25;
        splitter1.MinimumMarginBehind = 25;
        this.SliderValue = SliderValue;
      }
    }

    /// <summary>
    /// Does nothing until IsInControlHierarchy returns true. With a ratio of 0.4615 and a new width
    /// of 800, the slider becomes round(369.2) = 369. UpdateSplitter is still called afterwards, so
    /// the splitter height follows the resize even when the slider did not move.
    /// </summary>
    protected override void OnResize(EventArgs eventargs)
    {
      base.OnResize(eventargs);

      if (this.IsInControlHierarchy() == false)
      {
        return;
      }

      if (SliderValue > 0 && MaintainRelativeSliderValue)
      {
        if (this.ClientSize.Width > 0)
        {
          SliderValue = (int)Math.Round(this.ClientSize.Width * _SliderValueAnteil);
        }
      }

      UpdateSplitter();
      Invalidate();
    }

    /// <summary>
    /// Fixed 2 px padding between a column's background rectangle and its text rectangle.
    /// </summary>
    private int GetInnerRectHorizontalIndent()
    {
      return 2;
    }

    /// <summary>
    /// Background spans Indent to SliderValue. TextArea moves the left edge in by 2 and pulls the
    /// right edge back by half the slider plus 2. With SliderValue 200, SliderWidth 6 and Indent
    /// 16, the background is 16..200 (width 184) and the text is 18..195 (width 177).
    /// </summary>
    private int GetCaptionAreaWidth(RectTypes rt)
    {
      int result = SliderValue;
      if (rt == RectTypes.TextArea)
      {
        result -= SliderWidth / 2;
        result -= GetInnerRectHorizontalIndent();
      }

      var left = GetCaptionAreaLeft(rt);
      int x = result - left;
      return x;
    }

    private int GetCaptionAreaLeft(RectTypes rt)
    {
      int x = Indent;
      if (rt == RectTypes.TextArea)
      {
        x += GetInnerRectHorizontalIndent();
      }

      return x;
    }

    /// <summary>
    /// Measured from the control's Width. Background spans SliderValue to Width. TextArea starts
    /// half the slider plus 2 further right and ends 2 short. With Width 500 and the numbers above,
    /// the background starts at 200 with width 300 and the text starts at 205 with width 293.
    /// </summary>
    private int GetValuesAreaWidth(RectTypes rt)
    {
      int result = this.Width;
      if (rt == RectTypes.TextArea)
      {
        result -= GetInnerRectHorizontalIndent();
      }

      int x = result - GetValuesAreaLeft(rt);
      return x;
    }

    private int GetValuesAreaLeft(RectTypes rt)
    {
      int x = SliderValue;
      if (rt == RectTypes.TextArea)
      {
        x += SliderWidth / 2;
        x += GetInnerRectHorizontalIndent();
      }

      return x;
    }


    /// <summary>
    /// Any change calls OnPropertyTableStyleChanged, which recomputes the default slider position
    /// and replaces the current one.
    /// </summary>
    [DefaultValue(PropertyTableStyles.WinformsPropertyGrid)]
    public PropertyTableStyles PropertyTableStyle
    {
      get { return _propertyTableStyles; }
      set
      {
        if (PropertyTableStyle == value)
        {
          return;
        }

        _propertyTableStyles = value;
        OnPropertyTableStyleChanged();
      }
    }

    private PropertyTableStyles _propertyTableStyles;

    private const TextFormatFlags TextFormatCentered =
      TextFormatFlags.VerticalCenter
      | TextFormatFlags.EndEllipsis
      | TextFormatFlags.NoPrefix
      | TextFormatFlags.SingleLine;


    /// <summary>
    /// The base implementation resets the slider to the default fraction of the new style.
    /// </summary>
    protected virtual void OnPropertyTableStyleChanged()
    {
      ResetSliderValue();
    }

    /// <summary>
    /// While this event has subscribers, hover changes invalidate the affected rows so that
    /// handlers can draw a hover state.
    /// </summary>
    public event PaintEntryEventHandler PaintEntry;

    /// <summary>
    /// With no subscribers it returns true and default drawing proceeds. Otherwise the bounds are
    /// recomputed through GetItemBounds, which walks the entries before the index. The handler gets
    /// a hover flag and may replace layoutRect, which is copied back to the caller.
    /// ContinueDefaultPaint decides whether the default text is drawn.
    /// </summary>
    private bool RaiseEventPaintEntry(Graphics g, int entryIndex, DisplayParts displayPart, ref Rectangle layoutRect)
    {
      if (PaintEntry == null)
      {
        return true;
      }

      ItemBounds b = GetItemBounds(entryIndex, displayPart);
      PaintEntryEventArgs e = new PaintEntryEventArgs(g, entryIndex, b, (entryIndex == _hoveredItemIndex), displayPart);
      e.LayoutRect = layoutRect;
      PaintEntry(this, e);
      layoutRect = e.LayoutRect;
      return e.ContinueDefaultPaint;
    }


    /// <summary>
    /// Paints one row at the Y offsets currently stored in drawState. The row is skipped when, even
    /// inflated by 10 px, it lies outside the clip region. Drawing order is category background,
    /// expander glyph, focus background, text, and finally grid lines, so the lines stay on top.
    /// </summary>
    private void OnPaintEntry(PropertyTableEntry entry, int nEntryIndex, DrawState drawState)
    {
      Graphics g = drawState.graphics;
      Rectangle rtRounded = drawState.rtRowAll;
      rtRounded.Inflate(10, 10);
      if (g.IsVisible(rtRounded) == false)
      {
        return;
      }

      Rectangle rtCaption = drawState.rtCaptions;
      // A nested entry's caption starts IndentCount * Indent further right, for example 2 * 16 =
      // 32 px.
      if (entry.IndentCount > 0)
      {
        rtCaption = rtCaption.InflateLeft(-entry.IndentCount * Indent);
      }

      Color textColor = this.ForeColor;

      // The disabled color is only used in the WinformsPropertyGrid style. It is fetched once per
      // paint and cached in drawState, which is shared by all rows.
      bool isDisabled = entry.DisplayStyle.IsFlagSet(DisplayStyles.Disabled);
      isDisabled &= this.PropertyTableStyle == PropertyTableStyles.WinformsPropertyGrid;
      if (isDisabled)
      {
        if (drawState.disabledColor == null)
        {
          drawState.disabledColor = PropertyTable.GetDisabledTextColor();
        }

        textColor = drawState.disabledColor.Value;
      }


      // A category caption spans categoryWidth, from caption left to value right, so its name can
      // run over the value column. The whole row is filled with the category back color.
      if (entry.Type == PropertyTableEntryTypes.Category)
      {
        rtCaption.Width = drawState.categoryWidth;
        textColor = this.PropertyTable.CategoryForeColor;
        using (SolidBrush backBrush = new SolidBrush(this.PropertyTable.CategoryBackColor))
        {
          g.FillRectangle(backBrush, drawState.rtRowAll);
        }
      }

      bool isExpandable = this.PropertyTable.IsItemExpandable(nEntryIndex);
      if (isExpandable)
      {
        int size = this.GetDpiAware(16);

        // The expander is a RowHeight square at x = -1 in the indent strip. DisplayState selects
        // the collapsed or expanded glyph.
        Rectangle expanderRectangle = new Rectangle(-1, rtCaption.Y, RowHeight, RowHeight);
        if (entry.DisplayState == DisplayStates.Collapsed)
        {
          StockImages.RenderCollapsedSystem(g, expanderRectangle);
        }
        else
        {
          StockImages.RenderExpandedSystem(g, expanderRectangle);
        }
      }

      // Eintrag mit Fokus wird hervorgehoben:
      bool isFocused = entry.DisplayStyle.IsFlagSet(DisplayStyles.Focussed);
      bool bUseFocusMarker = false;
      // Focus is shown only while the control contains focus and never on categories. LtTeam marks
      // the focused entry with a bold caption font, and other styles fill the caption with the
      // focus colors.
      if (isFocused && this.ContainsFocus && (entry.Type != PropertyTableEntryTypes.Category))
      {
        if (PropertyTableStyle == PropertyTableStyles.LtTeam)
        {
          bUseFocusMarker = true;
        }
        else
        {
          textColor = this.PropertyTable.FocusedItemForeColor;
          using (SolidBrush backBrush = new SolidBrush(this.PropertyTable.FocusedItemBackColor))
          {
            g.FillRectangle(backBrush, drawState.rtCaptions);
          }
        }
      }

      if (entry.Type == PropertyTableEntryTypes.Category)
      {
        if (RaiseEventPaintEntry(g, nEntryIndex, DisplayParts.PropertyNames, ref rtCaption))
        {
          TextRenderer.DrawText(g, entry.Property, PropertyTable.BoldFont, rtCaption, textColor,
            TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
        }
      }
      else
      {
        if (RaiseEventPaintEntry(g, nEntryIndex, DisplayParts.PropertyNames, ref rtCaption))
        {
          Font textFont = bUseFocusMarker ? PropertyTable.BoldFont : PropertyTable.Font;
          TextRenderer.DrawText(g, entry.Property, textFont, rtCaption, textColor,
            TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
        }

        // A value is bold only when ShowModifications is on and the entry is not disabled.
        // Disabled only counts in the WinformsPropertyGrid style.
        bool isModified = this.PropertyTable.ShowModifications() && (entry.DisplayStyle.IsFlagSet(DisplayStyles.Modified)) && (isDisabled == false);
        Font divergentFont = isModified ? PropertyTable.BoldFont : PropertyTable.Font;

        // The handler may replace drawState.rtValues through ref. The original is saved here and
        // restored after drawing, so the grid lines and the Y offset of the next row use the
        // unmodified rectangle.
        Rectangle rtValues2 = drawState.rtValues;
        if (RaiseEventPaintEntry(g, nEntryIndex, DisplayParts.PropertyValues, ref drawState.rtValues))
        {
          Rectangle textRect = drawState.rtValues;

          // The image sits at the left of the value text and is centered vertically. With
          // RowHeight 19 and an image height of 15, it is offset by 2. The text is shifted right
          // by the image width, and the border is drawn 1 px inside the image rectangle.
          if (entry.Image != null)
          {
            Rectangle rtImage = textRect;
            rtImage.Size = ImageScalingSize;
            rtImage.Y += (RowHeight - ImageScalingSize.Height) / 2;

            textRect.X += rtImage.Width;
            textRect.Width -= rtImage.Width;
            g.DrawImage(entry.Image, rtImage);
            g.DrawRectangle(drawState.penBildRahmen, rtImage.Left, rtImage.Top, rtImage.Width - 1, rtImage.Height - 1);
          }

          TextRenderer.DrawText(g, entry.Value, divergentFont, textRect, textColor,
            TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
        }

        drawState.rtValues = rtValues2;
        // The bottom line starts at rtCaption.Left, which includes indentation and any handler
        // change. The vertical line marks the splitter X captured when painting began.
        g.DrawLine(drawState.linePen, rtCaption.Left, drawState.rtValues.Bottom, drawState.rtValues.Right, drawState.rtValues.Bottom);
        g.DrawLine(drawState.linePen, drawState.splitterVertLine, drawState.rtValues.Top, drawState.splitterVertLine, drawState.rtValues.Bottom);
      }
    }

    /// <summary>
    /// Builds the row-0 rectangles once and fills the indent strip with LineColor. In LtTeam,
    /// everything left of the splitter is filled instead. It then walks the entries, and n also
    /// counts hidden entries so that indices match PropertyTable.Entries.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      if (PropertyTable == null)
      {
        EditorServiceHelper.PaintError(e.Graphics.FromGDI(), ClientRectangle.FromGDI());
        return;
      }

      Graphics g = e.Graphics;
      if (g == null)
      {
        throw new ArgumentNullException();
      }

      // All rectangle arithmetic below is in pixels.
      g.PageUnit = GraphicsUnit.Pixel;

      DrawState drawState = new DrawState
      {
        graphics = g,
        splitterVertLine = SliderValue,
      };

      Rectangle rtValues = new Rectangle(GetValuesAreaLeft(RectTypes.Background), 0, GetValuesAreaWidth(RectTypes.Background), RowHeight);
      Rectangle rtCaptions = new Rectangle(GetCaptionAreaLeft(RectTypes.Background), 0, GetCaptionAreaWidth(RectTypes.Background), RowHeight);

      // Covers the whole row, from the caption background's left edge to the value background's
      // right edge.
      drawState.rtRowAll = new Rectangle(rtCaptions.Left, 0, rtValues.Right - rtCaptions.Left, RowHeight);

      drawState.rtCaptions = new Rectangle(GetCaptionAreaLeft(RectTypes.TextArea), 0, GetCaptionAreaWidth(RectTypes.TextArea), RowHeight);
      drawState.rtValues = new Rectangle(GetValuesAreaLeft(RectTypes.TextArea), 0, GetValuesAreaWidth(RectTypes.TextArea), RowHeight);
      // With the text rectangles from the examples above, this is 498 - 18 = 480.
      drawState.categoryWidth = drawState.rtValues.Right - drawState.rtCaptions.Left;

      // Width-0 pens draw single-pixel lines. Both pens are disposed at the end of OnPaint.
      drawState.penBildRahmen = new Pen(PropertyTable.ImageBorderColor, 0);


      Rectangle rtEinzug = this.ClientRectangle;
      rtEinzug.Width = Indent;
      if (PropertyTableStyle == PropertyTableStyles.LtTeam)
      {
        rtEinzug.Width = drawState.splitterVertLine - rtEinzug.Left;
      }

      using (SolidBrush penLines = new SolidBrush(PropertyTable.LineColor))
      {
        g.FillRectangle(penLines, rtEinzug);
      }

      drawState.linePen = new Pen(PropertyTable.LineColor, 0);

      int n = -1;
      foreach (var entry in PropertyTable.Entries)
      {
        n++;

        bool bIsVisible = entry.IsEffectiveVisible();
        if (bIsVisible)
        {
          OnPaintEntry(entry, n, drawState);

          drawState.rtCaptions.Y += RowHeight;
          drawState.rtValues.Y += RowHeight;
          drawState.rtRowAll.Y += RowHeight;
        }
      }

      // In LtTeam, the space below the last visible row, measured against Height, is filled with
      // LineColor.
      if (PropertyTableStyle == PropertyTableStyles.LtTeam)
      {
        int nBottomInvisibleHeight = this.Height - drawState.rtRowAll.Y;

        if (nBottomInvisibleHeight > 0)
        {
          Rectangle rtBottomInvisibleArea = new Rectangle(0, drawState.rtRowAll.Y, this.Width, nBottomInvisibleHeight);
          using (SolidBrush penLines = new SolidBrush(PropertyTable.LineColor))
          {
            g.FillRectangle(penLines, rtBottomInvisibleArea);
          }
        }
      }

      drawState.linePen.Dispose();
      drawState.penBildRahmen.Dispose();
    }

    /// <summary>
    /// The splitter is a child control lying over part of the rows, and Invalidate(Rectangle) on
    /// the panel does not reach children. So the same area is mapped through screen coordinates
    /// into the splitter's client space and invalidated there. During teardown the call asserts and
    /// returns, and any exception is reported instead of thrown.
    /// </summary>
    private void InvalidateSplitterBackground(Rectangle invalidationArea)
    {
      if (Disposing || IsDisposed || IsDisposing)
      {
        TraceHelper.Assert(false, "Dies ist ein Zeichen, dass Events nicht korrekt vom disposten Objekt abgehängt wurden.", false);
        return;
      }

      try
      {
        Rectangle clintItemArea = RectangleToScreen(invalidationArea);
        clintItemArea = splitter1.RectangleToClient(clintItemArea);
        splitter1.Invalidate(clintItemArea);
      }
      catch (Exception exc)
      {
        TraceHelper.TraceAndReportError(exc, true, true);
      }
    }

    /// <summary>
    /// Invalidates the value column of one row on the panel and on the splitter. Only the upper
    /// bound is checked here.
    /// </summary>
    public void InvalidateItemValue(int index)
    {
      if (index >= PropertyTable.Entries.Count)
      {
        throw new ArgumentOutOfRangeException(nameof(index));
      }

      ItemBounds value = GetItemBounds(index, DisplayParts.PropertyValues);
      Invalidate(value.Background);
      InvalidateSplitterBackground(value.Background);
    }

    public void InvalidateItemName(int index)
    {
      if (index >= PropertyTable.Entries.Count)
      {
        throw new ArgumentOutOfRangeException(nameof(index));
      }

      ItemBounds value = GetItemBounds(index, DisplayParts.PropertyNames);

      Invalidate(value.Background);
      InvalidateSplitterBackground(value.Background);
    }

    /// <summary>
    /// Repeats OnPaint's stacking, and the X coordinate is ignored. Because n is incremented before
    /// the visibility test, n - 1 is the entry's index including hidden entries. With RowHeight 19,
    /// hidden entry 0 and visible entries 1 and 2, Y 0..18 returns 1 and Y 19..37 returns 2. Points
    /// above or below all rows return -1.
    /// </summary>
    public int GetEntryIndexFromPoint(Point pt)
    {
      if (PropertyTable == null)
      {
        return -1;
      }

      int n = 0;
      int y = 0;
      foreach (var entry in PropertyTable.Entries)
      {
        n++;

        bool bIsVisible = entry.IsEffectiveVisible();
        if (bIsVisible)
        {
          // The test excludes the bottom edge, so a point exactly on a row boundary hits the
          // lower row.
          if ((pt.Y >= y) && (pt.Y < y + RowHeight))
          {
            return n - 1;
          }

          y += RowHeight;
        }
      }

      return -1;
    }

    /// <summary>
    /// Y is RowHeight times the number of visible entries before n. The visibility of entry n
    /// itself is not tested. Both rectangles come from the same column helpers that OnPaint uses.
    /// </summary>
    public ItemBounds GetItemBounds(int n, DisplayParts dp)
    {
      if (PropertyTable == null)
      {
        return new ItemBounds(Rectangle.Empty, Rectangle.Empty);
      }

      if (n >= PropertyTable.Entries.Count)
      {
        throw new ArgumentOutOfRangeException(nameof(n));
      }

      int y = 0;
      for (int i = 0; i < n; i++)
      {
        if (PropertyTable.Entries[i].IsEffectiveVisible())
        {
          y += RowHeight;
        }
      }

      Rectangle rtBackground = Rectangle.Empty;
      Rectangle rtTextArea = Rectangle.Empty;
      if (dp == DisplayParts.PropertyNames)
      {
        rtBackground = new Rectangle(GetCaptionAreaLeft(RectTypes.Background), y, GetCaptionAreaWidth(RectTypes.Background), RowHeight);
        rtTextArea = new Rectangle(GetCaptionAreaLeft(RectTypes.TextArea), y, GetCaptionAreaWidth(RectTypes.TextArea), RowHeight);
      }
      else
      {
        rtBackground = new Rectangle(GetValuesAreaLeft(RectTypes.Background), y, GetValuesAreaWidth(RectTypes.Background), RowHeight);
        rtTextArea = new Rectangle(GetValuesAreaLeft(RectTypes.TextArea), y, GetValuesAreaWidth(RectTypes.TextArea), RowHeight);
      }

      return new ItemBounds(rtBackground, rtTextArea);
    }

    /// <summary>
    /// Returns early unless PaintEntry or ItemHover has a subscriber. Rows are invalidated only for
    /// PaintEntry, since only then can hover change what is drawn. ItemHover fires once per row
    /// change and gets null arguments when the pointer leaves all rows.
    /// </summary>
    private void HandleItemHighlight(MouseEventArgs e)
    {
      if (PropertyTable == null)
      {
        return;
      }

      if ((PaintEntry == null) && (ItemHover == null))
      {
        return;
      }

      int index = GetEntryIndexFromPoint(e.Location);
      if ((index < 0) || (index >= PropertyTable.Entries.Count))
      {
        index = -1;
      }

      if (index == HoveredEntryIndex)
      {
        return;
      }

      if ((HoveredEntryIndex >= 0) && (PaintEntry != null))
      {
        InvalidateItemValue(HoveredEntryIndex);
        InvalidateItemName(HoveredEntryIndex);
      }

      _hoveredItemIndex = index;
      if ((index >= 0) && (PaintEntry != null))
      {
        InvalidateItemValue(index);
        InvalidateItemName(index);
      }

      ItemHover?.Invoke(this, GetItemMouseEventArgs(e));
    }

    /// <summary>
    /// Only points strictly left of SliderValue count as names; the splitter column itself counts
    /// as values.
    /// </summary>
    private DisplayParts GetDisplayPart(Point pt)
    {
      DisplayParts dp = (pt.X < SliderValue) ? DisplayParts.PropertyNames : DisplayParts.PropertyValues;
      return dp;
    }

    /// <summary>
    /// this string has impact to the performance of the tooltip algorithm, because MeasureString will called every time, when the mouse goes over a text
    /// </summary>
    public static int MaxTooltipTextLength { get; set; } = 500;

    /// <summary>
    /// Strips tab characters only at both ends. The result is then passed to the Left extension
    /// with MaxTooltipTextLength and an ellipsis.
    /// </summary>
    private static string PrepareTooltipText(string s)
    {
      if (s == null)
      {
        return null;
      }

      string result = s.Trim(new char[] { '\t' });

      result = result.Left(MaxTooltipTextLength, "…");

      return result;
    }

    /// <summary>
    /// Cache of the last prepared text and of its outcome. The outcome is null when the text fits
    /// and the text itself when a tooltip is due. HandleToolip reads the outcome before
    /// GetTooltipText overwrites it.
    /// </summary>
    private string _LastTooltipText;
    private string _LastTooltipTextResult;

    /// <summary>
    /// Returns text only when it would not fit its column. Repeating the same text returns the
    /// cached outcome. A cheap estimate, length times font size, comes first: 10 characters at 9 pt
    /// give 90. If that is below the visible width, MeasureString is skipped. The name width is
    /// SliderValue - Indent - 2, for example 200 - 16 - 2 = 182. The value width is client width -
    /// SliderWidth - SliderValue - 2, for example 500 - 6 - 200 - 2 = 292.
    /// </summary>
    private string GetTooltipText(Point pt)
    {
      if (PropertyTable == null)
      {
        return null;
      }

      int n = GetEntryIndexFromPoint(pt);
      if ((n < 0) || (n >= PropertyTable.Entries.Count))
      {
        _LastTooltipText = null;
        _LastTooltipTextResult = null;
        return null;
      }

      DisplayParts dp = GetDisplayPart(pt);

      var entry = PropertyTable.Entries[n];

      string text = (dp == DisplayParts.PropertyNames) ? entry.Property : entry.Value;
      if (text == null)
      {
        _LastTooltipText = null;
        _LastTooltipTextResult = null;
        return null;
      }

      text = PrepareTooltipText(text);

      if (Equals(text, _LastTooltipText))
      {
        // der nächste Text stimmt mit dem ersten überein, wir liefern also das letzte Resultat:
        return _LastTooltipTextResult;
      }

      _LastTooltipText = text;
      _LastTooltipTextResult = null;

      int visibleWidth = SliderValue - Indent - 2;
      if (dp == DisplayParts.PropertyValues)
      {
        visibleWidth = this.ClientSize.Width - SliderWidth - SliderValue - 2;
      }

      int estimatedWidth = (int)(text.Length * Font.Size);
      bool hasImage = (dp == DisplayParts.PropertyValues) && (entry.Image != null);

      if (hasImage)
      {
        estimatedWidth += 4;
      }

      if (estimatedWidth < visibleWidth)
      {
        return _LastTooltipTextResult;
      }

      SizeF size = SizeF.Empty;

      using (var graphics = CreateGraphics())
      {
        size = graphics.MeasureString(text, Font);
      }

      if (hasImage)
      {
        // An image adds 5/4 of its width, so 19 px becomes 23.
        size.Width = size.Width + (ImageScalingSize.Width * 5 / 4);
      }

      if (size.Width < visibleWidth)
      {
        // kein ToolTip
        return _LastTooltipTextResult;
      }

      _LastTooltipTextResult = text;
      return _LastTooltipTextResult;
    }

    /// <summary>
    /// Tracks whether Show was called without a later Hide.
    /// </summary>
    private bool _tooltipVisible;

    /// <summary>
    /// s1 is the outcome from before this move. The tooltip is hidden when one was pending or
    /// visible and the new point yields none. It is shown for 3000 ms only when the outcome changes
    /// to a non-null text, so moving within the same overflowing text does not re-show it.
    /// </summary>
    private void HandleToolip(MouseEventArgs e)
    {
      string s1 = _LastTooltipTextResult;
      string s2 = GetTooltipText(e.Location);

      if (s1 != null || _tooltipVisible)
      {
        if (s2 == null)
        {
          toolTip1.Hide(this);
          _tooltipVisible = false;
          TraceHelper.TraceVerbose("PropertyTabelTooltip HIDE");
        }
      }

      if (s1 != s2 && s2 != null)
      {
        toolTip1.Show(s2, this, 3000);
        _tooltipVisible = true;
        TraceHelper.TraceVerbose("PropertyTabelTooltip SHOW");
      }
    }

    /// <summary>
    /// Returns null when the point is on no row, so ItemClick and ItemHover handlers can receive
    /// null. The bounds are computed lazily by a lambda that captures n and dp, and they reflect
    /// the layout at the time they are requested.
    /// </summary>
    private ItemMouseEventArgs GetItemMouseEventArgs(MouseEventArgs e)
    {
      if (PropertyTable == null) return null;
      int n = GetEntryIndexFromPoint(e.Location);
      if ((n < 0) || (n >= PropertyTable.Entries.Count))
      {
        return null;
      }

      DisplayParts dp = GetDisplayPart(e.Location);

      ItemMouseEventArgs args = new ItemMouseEventArgs(
          e
          , n
          , () => GetItemBounds(n, dp).Background
          , dp);
      return args;
    }


    public event ItemMouseEventHandler ItemHover;

    /// <summary>
    /// Captured on right click and read later when the copy item is clicked.
    /// </summary>
    private int _contextMenuEntry;
    private DisplayParts _contextMenuDisplayPart;

    /// <summary>
    /// The getter resets an index that is out of range after the entries shrank. The setter
    /// repaints the whole control and raises no ItemHover.
    /// </summary>
    public int HoveredEntryIndex
    {
      get
      {
        if (_hoveredItemIndex >= PropertyTable.Entries.Count)
        {
          _hoveredItemIndex = -1;
        }

        return _hoveredItemIndex;
      }

      set
      {
        _hoveredItemIndex = value;
        Invalidate();
      }
    }

    /// <summary>
    /// MouseLeave also fires when the pointer moves onto the child splitter. If the pointer is
    /// still within the client area inflated by 2 px, it counts as inside. Otherwise the
    /// coordinates are set to int.MinValue, so no row matches, the tooltip is hidden and the hover
    /// is cleared.
    /// </summary>
    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);

      Point mousePos = PointToClient(Control.MousePosition);
      Rectangle rt = this.ClientRectangle;
      rt.Inflate(2, 2);
      if (rt.Contains(mousePos))
      {
        return;
      }

      MouseEventArgs e2 = new MouseEventArgs(MouseButtons.None, 0, int.MinValue, int.MinValue, 0);
      HandleMouseMove(e2);
    }


    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      HandleMouseMove(e);
    }

    private void HandleMouseMove(MouseEventArgs e)
    {
      HandleToolip(e);
      HandleItemHighlight(e);
    }

    public event ItemMouseEventHandler ItemClick;

    /// <summary>
    /// ItemClick fires for every button. A right click records the row and column, and the menu
    /// opens only when a row was hit.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      ItemClick?.Invoke(this, GetItemMouseEventArgs(e));

      if (e.Button == MouseButtons.Right)
      {
        _contextMenuEntry = GetEntryIndexFromPoint(e.Location);
        _contextMenuDisplayPart = (e.X < SliderValue) ? DisplayParts.PropertyNames : DisplayParts.PropertyValues;
        if (_contextMenuEntry >= 0)
        {
          contextMenuStripLabel.Show(this, e.Location);
        }
      }
    }

    /// <summary>
    /// A user drag writes the backing field instead of the property, so UpdateSplitter does not
    /// push the position back into the splitter that just moved. The ratio is refreshed so later
    /// resizes keep the new proportion, and SliderChanged is raised.
    /// </summary>
    private void splitter1_SplitterMoved(object sender, SplitterEventArgs e)
    {
      int value = e.X;
      if (SliderValue == value)
      {
        return;
      }

      this._SliderValue = value;
      UpdateSliderValuePercent();
      this.Invalidate();

      SliderChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Category rows always copy their name, whichever column was clicked. Null or empty text
    /// leaves the clipboard unchanged.
    /// </summary>
    private void kopierenToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (_contextMenuEntry < 0)
      {
        return;
      }

      var entry = PropertyTable.Entries[_contextMenuEntry];
      string s;
      if ((_contextMenuDisplayPart == DisplayParts.PropertyNames) || (entry.Type == PropertyTableEntryTypes.Category))
      {
        s = entry.Property;
      }
      else
      {
        s = entry.Value;
      }

      if (string.IsNullOrEmpty(s))
      {
        return;
      }

      Clipboard.SetText(s);
    }


    private ToolTip toolTip1;
    private SimpleSplitter splitter1;
    private ContextMenuStrip contextMenuStripLabel;
    private System.Windows.Forms.ToolStripMenuItem kopierenToolStripMenuItem;
    private System.ComponentModel.IContainer components;

    #region [ Windows Form Designer generated code ]

    /// <summary>
    /// The tooltip and the context menu are created in components and are freed through Dispose.
    /// The splitter is owned through Controls after the constructor adds it. Show later passes its
    /// own 3000 ms duration, and the menu text is replaced in the constructor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      toolTip1 = new System.Windows.Forms.ToolTip(components);
      splitter1 = new SimpleSplitter();
      contextMenuStripLabel = new System.Windows.Forms.ContextMenuStrip(components);
      kopierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      SuspendLayout();

      // 
      // toolTip1
      // 
      toolTip1.AutoPopDelay = 5000;
      toolTip1.InitialDelay = 100;
      toolTip1.ReshowDelay = 100;

      //
      // splitter1
      //
      splitter1.BackColor = Color.Red;
      splitter1.Location = new Point(0, 0);
      splitter1.Name = "splitter1";
      splitter1.Size = new Size(3, 3);
      splitter1.TabIndex = 0;
      splitter1.TabStop = false;
      splitter1.SplitterMoved += splitter1_SplitterMoved;

      //
      // contextMenuStripLabel
      //
      contextMenuStripLabel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { kopierenToolStripMenuItem });
      contextMenuStripLabel.Name = "contextMenuStripLabel";

      //
      // kopierenToolStripMenuItem
      //
      kopierenToolStripMenuItem.Name = "kopierenToolStripMenuItem";
      kopierenToolStripMenuItem.Text = "Kopieren";
      kopierenToolStripMenuItem.Click += kopierenToolStripMenuItem_Click;
      ResumeLayout(false);
    }

    #endregion

    /// <summary>
    /// Background is the full column area. TextArea is inset by the 2 px padding and, next to the
    /// splitter, by half the slider width.
    /// </summary>
    private enum RectTypes
    {
      Background,
      TextArea,
    }

    /// <summary>
    /// Created once per OnPaint and passed as a reference to every OnPaintEntry call. Row
    /// rectangles therefore advance across rows, and the cached disabled color persists between
    /// them.
    /// </summary>
    private class DrawState
    {
      public Graphics graphics;
      public Rectangle rtCaptions;
      public Rectangle rtValues;
      public Rectangle rtRowAll;
      public Color? disabledColor;
      public Pen linePen;
      public Pen penBildRahmen;
      public int categoryWidth;
      /// <summary>
      /// SliderValue as captured at the start of the paint, where the vertical grid line is drawn.
      /// </summary>
      public int splitterVertLine;
    }
  }
}
