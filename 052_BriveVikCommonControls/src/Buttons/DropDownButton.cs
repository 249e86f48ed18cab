/*
 * Presents one ToolStripDropDownButton, hosted in a ToolStrip, as a single UserControl. Image,
 * text, tooltip, display style and alignment read and write the inner button, and its click,
 * item-clicked and opening events are re-raised with this control as sender. Values captured right
 * after InitializeComponent act as the baselines for the designer's ShouldSerialize and Reset
 * pairs. With FillArea on, resizing or reparenting stretches the strip and button to cover the
 * control; with it off, the control's Region is clipped to the button's bounds. Attaching to a
 * parent queues OnLoad through Deferrer, and Dispose removes that queued call.
 */
namespace BriveVik.Common.Controls.Buttons;

using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Resources.Images;
using BriveVik.Theming.Winforms;

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

public partial class DropDownButton : UserControl, FlatStyleSupport.IFlatAppearanceSupport
{
    /// <summary>
    /// Runs once per type, before any instance exists, and registers DropDownButton with
    /// AmbientColorTheming so that its child controls are excepted from ambient theming.
    /// </summary>
    static DropDownButton()
    {
        AmbientColorTheming.ExceptChildsFromTheming(typeof(DropDownButton));
    }

    public DropDownButton()
    {
        _FlatStyle = FlatStyle.Standard;
        InitializeComponent();
        // Must follow InitializeComponent so that the baselines are the designer values (resource
        // image, Image display style, Magenta transparency) rather than the inner button's bare
        // defaults.
        SaveDefaults();
        // When this changes the stored flag, the setter turns off AutoSize on the strip and the
        // button and undocks the strip, so SetButtonSize can set their sizes by hand.
        FillArea = true;
        UseDefaultButtonDisplayStyle = true;
        toolStrip1.RendererChanged += ToolStrip1_RendererChanged;
    }

    protected override void Dispose(bool disposing)
    {
        // Drops a CallOnLoad that OnParentChanged queued but that has not run yet, so OnLoad is
        // not called on a disposed control.
        Deferrer.RemoveDeferredAction(CallOnLoad);

        // Setting the event fields to null releases the subscriber delegates held by this control.
        ButtonClick = null;
        DropDownItemClicked = null;
        DropDownOpening = null;
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void SaveDefaults()
    {
        DefaultButtonText = ButtonText;
        DefaultDisplayStyle = DisplayStyle;
        DefaultImage = Image;
        DefaultImageTransparentColor = ImageTransparentColor;
        DefaultToolTipText = ToolTipText;
    }

    public override Size GetPreferredSize(Size proposedSize)
    {
        var ps = toolStripDropDownButton1.GetPreferredSize(proposedSize);
        // Width is the button's preferred width plus the horizontal padding of the button and of
        // the strip plus GetDpiAware(15); for example, 31 + 2 + strip padding + that margin. Only
        // the height is taken from the fixed 100×23 calculation.
        var width = ps.Width + toolStripDropDownButton1.Padding.Horizontal + toolStrip1.Padding.Horizontal + this.GetDpiAware(15);
        var fixedSize = Containers.PreferredSizeCalculations.CalcPreferredSizeFixed(this, 100, 23, proposedSize);
        var finalSize = new Size(width, fixedSize.Height);
        return finalSize;
    }

    protected override void OnAutoSizeChanged(EventArgs e)
    {
        base.OnAutoSizeChanged(e);
    }

    private void ToolStrip1_RendererChanged(object? sender, EventArgs e)
    {
    }

    protected override void OnBackColorChanged(EventArgs e)
    {
        base.OnBackColorChanged(e);

        toolStrip1.BackColor = BackColor;
        toolStripDropDownButton1.BackColor = BackColor;
    }

    private void CallOnLoad()
    {
        OnLoad(EventArgs.Empty);
    }

    protected override void OnParentChanged(EventArgs e)
    {
        base.OnParentChanged(e);
        if (Parent != null)
        {
            // Each time the control gains a parent, a call to OnLoad is enqueued; nothing is
            // queued when the parent is removed.
            Deferrer.EnqueueDeferredAction(CallOnLoad);
        }
    }

    /// <summary>
    /// Wired to Resize and ParentChanged in InitializeComponent, and also called from the FillArea
    /// setter and from OnResize.
    /// </summary>
    private void CalcRegionRequired(object? sender, EventArgs e)
    {
        if (FillArea)
        {
            SetButtonSize();
            // A null Region leaves the whole control area visible, because the stretched button
            // already covers it.
            this.Region = null;
        }
        else
        {

            // The button's Bounds are reported by the strip that hosts it; the visible area
            // becomes exactly that rectangle.
            var rc = toolStripDropDownButton1.Bounds;

            this.Region = new Region(rc);
        }
    }

    public ToolStripDropDownButton Button => toolStripDropDownButton1;

    protected virtual Boolean ShouldSerializeButton()
    {
        // The inner button is created in InitializeComponent, so this returns true for every
        // constructed instance.
        return Button != null;
    }

    protected virtual void ResetButton()
    {
    }

    [Category("CatData")]
    [Description("ToolStripDropDownItemsDescr")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Editor("System.Windows.Forms.Design.ToolStripCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
    public ToolStripItemCollection DropDownItems => toolStripDropDownButton1.DropDownItems;

    protected virtual Boolean ShouldSerializeDropDownItems()
    {
        // Always true, so the designer writes the item collection as content even when it is
        // empty.
        return true;
    }

    protected virtual void ResetDropDownItems()
    {
    }

    protected virtual Boolean ShouldSerializeImage()
    {
        // Compares by reference against the image captured in SaveDefaults, so an equal but
        // distinct bitmap still counts as changed.
        return Image != DefaultImage;
    }

    protected virtual void ResetImage()
    {
        Image = DefaultImage;
    }

    [Category("CatAppearance")]
    [Description("ToolStripItemImageDescr")]
    [Localizable(true)]
    public virtual Image Image
    {
        get => toolStripDropDownButton1.Image;
        set => toolStripDropDownButton1.Image = value;
    }

    protected Size GetImageSize()
    {
        // Subclasses use this size to render their own images; XamlDropDownButton rasterises its
        // XAML at the strip's ImageScalingSize.
        return toolStrip1.ImageScalingSize;
    }

    protected Boolean ShouldSerializeImageTransparentColor()
    {
        return ImageTransparentColor != DefaultImageTransparentColor;
    }

    protected void ResetImageTransparentColor()
    {
        ImageTransparentColor = DefaultImageTransparentColor;
    }

    [Category("CatAppearance")]
    [Description("ToolStripItemImageTransparentColorDescr")]
    [Localizable(true)]
    public Color ImageTransparentColor
    {
        get => toolStripDropDownButton1.ImageTransparentColor;
        set => toolStripDropDownButton1.ImageTransparentColor = value;
    }

    protected Boolean ShouldSerializeDisplayStyle()
    {
        return DisplayStyle != DefaultDisplayStyle;
    }

    protected void ResetDisplayStyle()
    {
        DisplayStyle = DefaultDisplayStyle;
    }

    [Category("CatAppearance")]
    [Description("ToolStripItemDisplayStyleDescr")]
    public virtual ToolStripItemDisplayStyle DisplayStyle
    {
        get => toolStripDropDownButton1.DisplayStyle;
        set => toolStripDropDownButton1.DisplayStyle = value;
    }

    private Boolean ShouldSerializeToolTipText()
    {
        return ToolTipText != DefaultToolTipText;
    }

    private void ResetToolTipText()
    {
        ToolTipText = DefaultToolTipText;
    }

    [Category("CatBehavior")]
    [Localizable(true)]
    [Description("ToolStripItemToolTipTextDescr")]
    [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
    public string? ToolTipText
    {
        get => toolStripDropDownButton1.ToolTipText;
        set => toolStripDropDownButton1.ToolTipText = value;
    }

    private Boolean ShouldSerializeButtonText()
    {
        return ButtonText != DefaultButtonText;
    }

    private void ResetButtonText()
    {
        ButtonText = DefaultButtonText;
    }

    [Category("CatAppearance")]
    [Description("ToolStripItemTextDescr")]
    [Localizable(true)]
    [DefaultValue("")]
    public string? ButtonText
    {
        get => toolStripDropDownButton1.Text;
        set => toolStripDropDownButton1.Text = value;
    }

    private Boolean ShouldSerializeTextAlign()
    {
        return TextAlign != ContentAlignment.MiddleCenter;
    }

    private void ResetTextAlign()
    {
        TextAlign = ContentAlignment.MiddleCenter;
    }

    [Category("CatAppearance")]
    [Description("TextAlignDescr")]
    [Localizable(true)]
    [DefaultValue(ContentAlignment.MiddleCenter)]
    public ContentAlignment TextAlign
    {
        get => toolStripDropDownButton1.TextAlign;
        set => toolStripDropDownButton1.TextAlign = value;
    }

    public event EventHandler? ButtonClick;

    private void toolStripDropDownButton1_Click(object sender, EventArgs e)
    {
        // Re-raises the inner button's Click with this control as sender, so handlers receive the
        // DropDownButton and not the ToolStripItem.
        if (ButtonClick != null)
        {
            ButtonClick(this, e);
        }
    }

    public event ToolStripItemClickedEventHandler? DropDownItemClicked;

    private void toolStripDropDownButton1_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        if (DropDownItemClicked != null)
        {
            DropDownItemClicked(this, e);
        }
    }

    public event EventHandler? DropDownOpening;

    private void toolStripDropDownButton1_DropDownOpening(object sender, EventArgs e)
    {
        if (DropDownOpening != null)
        {
            DropDownOpening(this, e);
        }
    }

    [DefaultValue(true)]
    public Boolean UseDefaultButtonDisplayStyle
    {
        get => m_bUseDefaultButtonDisplayStyle;
        set
        {
            // Returns early when the value is unchanged, so a repeated assignment does not stack
            // renderers.
            if (value == UseDefaultButtonDisplayStyle)
            {
                return;
            }

            m_bUseDefaultButtonDisplayStyle = value;
            if (value)
            {
                // The button-style renderer is substituted only when the current renderer is a
                // ToolStripProfessionalRenderer, and the replaced renderer is kept so that
                // switching off can restore it.
                if (toolStrip1.Renderer is ToolStripProfessionalRenderer)
                {
                    m_prevRenderer = toolStrip1.Renderer;
                    toolStrip1.Renderer = new ToolStripProfessionalRendererButtonStyle(this);
                }
            }
            else
            {
                // m_prevRenderer is never cleared, so later toggles restore the same saved
                // renderer; if none was ever saved, the current renderer stays.
                if (m_prevRenderer != null)
                {
                    toolStrip1.Renderer = m_prevRenderer;
                }
            }
        }
    }

    [DefaultValue(true)]
    public Boolean FillArea
    {
        get => m_bFillArea;
        set
        {
            if (value == FillArea)
            {
                return;
            }

            m_bFillArea = value;
            // With FillArea on, AutoSize is off on both and the strip is undocked, so the explicit
            // sizes and negative location from SetButtonSize are kept. Turning it off re-enables
            // AutoSize and docks the strip to Fill, but the Region is not recomputed until the
            // next Resize or ParentChanged.
            toolStripDropDownButton1.AutoSize = !m_bFillArea;
            toolStrip1.AutoSize = !m_bFillArea;
            toolStrip1.Dock = m_bFillArea ? DockStyle.None : DockStyle.Fill;

            if (value)
            {
                CalcRegionRequired(this, EventArgs.Empty);
            }
        }
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        if (FillArea)
        {
            CalcRegionRequired(this, EventArgs.Empty);
        }
    }

    private void SetButtonSize()
    {
        // Makes the strip 10 px larger than the control in each direction and the button exactly
        // the control's size, then moves the strip by the negative button offset so the button's
        // top-left lands at (0,0). Example: a 100×23 control with the button at (2,1) gives a
        // 110×33 strip at (-2,-1).
        toolStrip1.Height = this.Height + 10;
        toolStrip1.Width = this.Width + 10;

        toolStripDropDownButton1.Height = this.Height;
        toolStripDropDownButton1.Width = this.Width;

        toolStrip1.Location = new Point(-toolStripDropDownButton1.Bounds.Left,
                                        -toolStripDropDownButton1.Bounds.Top);
    }

    public void HideDropDown()
    {
        toolStripDropDownButton1.HideDropDown();
    }

    [DefaultValue(FlatStyle.Standard)]
    public FlatStyle FlatStyle
    {
        get => _FlatStyle;
        set
        {
            if (_FlatStyle == value)
            {
                return;
            }

            _FlatStyle = value;
            // Repaints so that the new flat style is drawn.
            Invalidate();
        }
    }

    public Theming.Winforms.FlatStyleSupport.IFlatAppearance FlatAppearance
    {
        get
        {
            // Created lazily on first access; because the stub is created only once, the
            // Invalidate handler is attached only once.
            if (_FlatAppearance == null)
            {
                _FlatAppearance = new Theming.Winforms.FlatStyleSupport.FlatAppearanceStub();
                _FlatAppearance.PropertyChanged += (s, e) => Invalidate();
            }

            return _FlatAppearance;
        }
    }

    /// <summary>
    /// Builds the strip and the button, subscribes the three forwarding handlers and, last, hooks
    /// Resize and ParentChanged to CalcRegionRequired; layout is suspended throughout and resumed
    /// at the end.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new ComponentResourceManager(typeof(DropDownButton));
        toolStrip1 = new DefaultSizeToolStrip();
        toolStripDropDownButton1 = new ToolStripDropDownButton();
        toolStrip1.SuspendLayout();
        SuspendLayout();

        toolStrip1.BackColor = SystemColors.Control;
        toolStrip1.Dock = DockStyle.Fill;
        toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
        toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripDropDownButton1 });
        toolStrip1.LayoutStyle = ToolStripLayoutStyle.Flow;
        toolStrip1.Location = new Point(0, 0);
        toolStrip1.MinimumSize = new Size(30, 20);
        toolStrip1.Name = "toolStrip1";
        toolStrip1.Size = new Size(34, 25);
        toolStrip1.TabIndex = 0;
        toolStrip1.Text = "toolStrip1";

        toolStripDropDownButton1.DisplayStyle = ToolStripItemDisplayStyle.Image;
        toolStripDropDownButton1.Image = (Image)resources.GetObject("toolStripDropDownButton1.Image");
        toolStripDropDownButton1.ImageTransparentColor = Color.Magenta;
        toolStripDropDownButton1.Name = "toolStripDropDownButton1";
        toolStripDropDownButton1.Padding = new Padding(1);
        toolStripDropDownButton1.Size = new Size(31, 22);
        toolStripDropDownButton1.TextAlign = ContentAlignment.MiddleLeft;
        toolStripDropDownButton1.DropDownOpening += toolStripDropDownButton1_DropDownOpening;
        toolStripDropDownButton1.DropDownItemClicked += toolStripDropDownButton1_DropDownItemClicked;
        toolStripDropDownButton1.Click += toolStripDropDownButton1_Click;

        AutoScaleMode = AutoScaleMode.Inherit;
        Controls.Add(toolStrip1);
        Name = "DropDownButton";
        Size = new Size(34, 25);
        Resize += CalcRegionRequired;
        ParentChanged += CalcRegionRequired;
        toolStrip1.ResumeLayout(false);
        toolStrip1.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
