/*
 * Provides a thin bar the user drags with the left mouse button to move a split line along the
 * width or height of its parent control. A left single click records the bar's location and the
 * cursor's screen position. Each mouse move turns the cursor's screen offset into a new location,
 * clamps it to the margins and raises SplitterMoving. Mouse up ends the drag and raises
 * SplitterMoved. When idle, the bar paints its parent's background so it looks see-through; while
 * dragging, it paints a 50% hatch.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

/// <summary>
/// Draws itself in both states, drags with its own mouse handlers and spans its parent on the cross
/// axis.
/// </summary>
internal class SimpleSplitter : Control
{
    const int WS_EX_CLIENTEDGE = 0x200;

    const int WS_BORDER = 0x800000;


    public SimpleSplitter()
    {
        // Clicking the bar should not take focus from other controls, so it is neither selectable
        // nor a tab stop.
        this.SetStyle(ControlStyles.Selectable, false);
        this.TabStop = false;
        MinimumMarginBefore = 0;
        MinimumMarginBehind = 0;

        Width = 5;
        Height = 100;

        // let the framework (Control) know that we can handle the background
        this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

        // Opaque suppresses the default background erase, so OnPaint alone draws the parent's
        // background or the drag hatch.
        this.SetStyle(ControlStyles.Opaque, true);
        this.BackColor = Color.Transparent;
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        // Only the thickness axis scales: a vertical bar uses the width factor, so with factor 1.5
        // a Thickness of 4 becomes (int)6.0 = 6, and a margin of 5 becomes (int)7.5 = 7.
        float scale = Orientation == Orientation.Vertical ? factor.Width : factor.Height;
        Thickness = (int)(Thickness * scale);
        MinimumMarginBefore = (int)(this.MinimumMarginBefore * scale);
        MinimumMarginBehind = (int)(this.MinimumMarginBehind * scale);
    }

    protected override CreateParams CreateParams
    {
        get
        {
            var cp = base.CreateParams;
            // Removes the sunken client edge and the window border, so the bar shows no frame.
            cp.ExStyle &= ~WS_EX_CLIENTEDGE;
            cp.Style &= ~WS_BORDER;
            return cp;
        }
    }

    int thickness = 4;

    [DefaultValue(4)]
    public int Thickness
    {
        get { return thickness; }
        set
        {
            thickness = value;
            UpdateThickness();
        }
    }

    Orientation orientation = Orientation.Vertical;

    [DefaultValue(Orientation.Vertical)]
    public Orientation Orientation
    {
        get { return orientation; }
        set
        {
            // Returning early on an unchanged value means UpdateOrientation runs only on a real
            // change; it does not swap Width and Height.
            if (this.orientation == value)
            {
                return;
            }
            orientation = value;
            UpdateOrientation();
        }
    }

    int _minMarginBefore = 0;

    [DefaultValue(0)]
    public int MinimumMarginBefore
    {
        get { return _minMarginBefore; }
        set
        {
            _minMarginBefore = value;
        }
    }
    int _minMarginBehind = 0;

    [DefaultValue(0)]
    public int MinimumMarginBehind
    {
        get { return _minMarginBehind; }
        set
        {
            _minMarginBehind = value;
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int SplitPosition
    {
        get
        {
            // The position is the bar's leading edge in parent client coordinates, not its centre.
            if (Orientation == Orientation.Vertical)
                return this.Location.X;
            else
                return this.Location.Y;
        }
        set
        {
            if (Orientation == Orientation.Vertical)
                this.Left = value;
            else
                this.Top = value;

            // Setting the position directly is not clamped, and it raises SplitterMoved with the
            // top-left corner and the bar's centre as the split point.
            OnSplitterMoved(new SplitterEventArgs(this.Left, this.Top, this.Left + Bounds.Width / 2, this.Top + Bounds.Height / 2));
        }
    }


    public event SplitterEventHandler SplitterMoved;
    protected virtual void OnSplitterMoved(SplitterEventArgs sevent)
    {
        SplitterMoved?.Invoke(this, sevent);
    }



    public event SplitterEventHandler SplitterMoving;
    protected virtual void OnSplitterMoving(SplitterEventArgs sevent)
    {
        SplitterMoving?.Invoke(this, sevent);
    }


    private int LimitSplitPosition(int value)
    {
        // Without a parent only the lower bound applies. The upper bound is checked first, so the
        // lower bound wins when both conflict. Example: parent width 300, MinimumMarginBehind 20
        // and value 290 gives 280. MinimumMarginBefore 10 and value 5 gives 10. The bar's own
        // thickness is not subtracted.
        if (Parent != null)
        {
            var parentExtent = Orientation == Orientation.Vertical ? Parent.ClientSize.Width : Parent.ClientSize.Height;
            if (value > parentExtent - MinimumMarginBehind)
                value = parentExtent - MinimumMarginBehind;
        }
        if (value < MinimumMarginBefore) value = MinimumMarginBefore;
        return value;
    }


    private void UpdateOrientation()
    {
        // Pins the cross-axis coordinate so the bar starts at its parent's edge.
        if (Orientation == Orientation.Horizontal)
        {
            // set left to 0 to put at edge of parent.
            Left = 0;
        }
        else // vertical
        {
            // set top to 0 to put at edge of parent.
            Top = 0;
        }
    }

    private void UpdateParentSize()
    {
        if (this.Parent == null)
            return;

        // A horizontal bar spans the parent's client width and a vertical one its height. This
        // runs when the parent changes and does not follow later resizes of the parent.
        if (Orientation == Orientation.Horizontal)
            Width = Parent.ClientSize.Width;
        else
            Height = Parent.ClientSize.Height;
    }

    private void UpdateThickness()
    {
        if (Orientation == Orientation.Horizontal)
            Height = Thickness;
        else
            Width = Thickness;
    }


    protected override Cursor DefaultCursor
    {
        get
        {
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    return Cursors.HSplit;
                case Orientation.Vertical:
                    return Cursors.VSplit;
                default:
                    return base.DefaultCursor;
            }
        }
    }

    private void DrawParentBackgroundClassic(PaintEventArgs pevent)
    {
        if (Parent == null)
            return;


        // The container saves the transform, and EndContainer restores it after the parent has
        // painted.
        var state = pevent.Graphics.BeginContainer();
        // Shifts the origin so the parent paints in its own coordinates. The clip rectangle is
        // then moved by the same amount into parent space, so only the strip under the bar is
        // drawn.
        pevent.Graphics.TranslateTransform(-Left, -Top);

        var rect = pevent.ClipRectangle;
        rect.Offset(Left, Top);
        var pea = new PaintEventArgs(pevent.Graphics, rect);

        InvokePaintBackground(Parent, pea);
        InvokePaint(Parent, pea);

        pevent.Graphics.EndContainer(state);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // When idle, the bar imitates transparency by drawing whatever the parent shows beneath
        // it. The themed renderer is used when visual styles are on.
        if (!moveStarted)
        {
            if (Parent != null)
            {
                if (VisualStyleRenderer.IsSupported && VisualStyleInformation.IsEnabledByUser)
                    ButtonRenderer.DrawParentBackground(e.Graphics, this.ClientRectangle, this);
                else
                    DrawParentBackgroundClassic(e);
            }
            return;
        }

        base.OnPaint(e);
        if (Parent == null) return;

        // While dragging, the bar is filled with the parent's back colour, then covered with a 50%
        // hatch of the parent's fore and back colours.
        using (var brush = new SolidBrush(Parent.BackColor))
        {
            e.Graphics.FillRectangle(brush, ClientRectangle);
        }
        using (var brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50,
                                                                    Parent.ForeColor, Parent.BackColor))
        {
            e.Graphics.FillRectangle(brush, ClientRectangle);
        }
    }

    Point ptMoveStartLocation;
    Point ptMausStartPos;
    bool moveStarted;

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        // A double click (Clicks == 2) does not start a drag.
        if (e.Button == MouseButtons.Left && e.Clicks == 1)
        {
            moveStarted = true;
            ptMoveStartLocation = this.Location;
            // The start point is stored in screen coordinates, because the bar moves under the
            // cursor and client coordinates would shift with it.
            ptMausStartPos = this.PointToScreen(e.Location);
            BackColor = Color.Green;
        }
    }

    void HandleMove(MouseEventArgs e, Action<SplitterEventArgs> raiseEvent)
    {
        // These are the mouse coordinates in parent space, taken before Location changes.
        var x = e.X + Left;
        var y = e.Y + Top;

        var offset = this.PointToScreen(e.Location);
        var offsetX = offset.X - ptMausStartPos.X;
        var offsetY = offset.Y - ptMausStartPos.Y;
        var newPos = Location;
        newPos.X = ptMoveStartLocation.X + offsetX;
        newPos.Y = ptMoveStartLocation.Y + offsetY;
        // Only the coordinate along the orientation axis is clamped.
        if (Orientation == Orientation.Vertical)
            newPos.X = LimitSplitPosition(newPos.X);
        else
            newPos.Y = LimitSplitPosition(newPos.Y);
        Location = newPos;
        var newX = 0;
        var newY = 0;
        // The event carries the new position only on the moving axis; the other split coordinate
        // stays 0.
        if (Orientation == Orientation.Vertical)
            newX = Location.X;
        else
            newY = Location.Y;
        raiseEvent?.Invoke(new SplitterEventArgs(x, y, newX, newY));
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (!moveStarted) return;
        HandleMove(e, (args2) => OnSplitterMoving(args2));
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        if (!moveStarted) return;

        // The flag is cleared before the final move, so the next paint shows the idle look again.
        moveStarted = false;
        this.BackColor = Color.Transparent;

        HandleMove(e, (args2) => OnSplitterMoved(args2));
    }

    protected override void OnParentChanged(System.EventArgs e)
    {
        base.OnParentChanged(e);
        UpdateParentSize();
    }
}
