/*
 * Hosts a stack of collapsible PanelContent sections inside a scrollable content panel, with a
 * mode that decides whether several items may be open at once and whether the stack fills the
 * panel or sizes to its content and scrolls. Controls enter through AddControl or AddControls,
 * which wrap each one in a PanelContent, color its header and hand it to the
 * AccordeonContentStack; header open and close events then drive EnsureSingleItemOpen and
 * LayoutItems. BeginInit and EndInit nest through a counter: the outermost BeginInit suspends
 * layout and drawing and switches scrolling off, layout requested meanwhile is only recorded, and
 * the outermost EndInit runs it, restores scrolling and queues a deferred scroll-area fix. Flags
 * keep each deferred action queued at most once until it runs, and Dispose removes whatever is
 * still queued.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Containers.AccordionClasses;
using BriveVik.Common.Logging;
using BriveVik.Theming.Winforms;

namespace BriveVik.Common.Controls.Containers
{
    /// <summary>
    /// Implements ISupportInitialize so callers can bracket bulk changes with BeginInit and
    /// EndInit; the calls must be paired, because layout and drawing resume only when the counter
    /// returns to zero.
    /// </summary>
    public class Accordion : UserControl, ISupportInitialize
    {
        private AccordionItems m_items;

        private AccordeonModes _AccordeonMode;
        /// <summary>
        /// Set when LayoutItems is asked for during initialization, so that the outermost EndInit
        /// runs the layout.
        /// </summary>
        private bool _pendingLayoutItems;
        /// <summary>
        /// True while FixContentPanelScrollArea is queued; every place that queues it checks this
        /// flag first, and the action clears it when it runs.
        /// </summary>
        private bool _enqueuedFixContentPanelScrollArea;
        /// <summary>
        /// Nesting depth of OnLayout calls in progress; while above zero, ContentPanel_BeforeLayout
        /// skips the width recalculation.
        /// </summary>
        private int _PerformingLayout;
        /// <summary>
        /// Above zero while the control opens or closes items itself, so Pc_Closing and Pc_Closed
        /// return early instead of reacting to changes it causes.
        /// </summary>
        private int m_nAutoOpeningItems;
        /// <summary>
        /// True while a scroll-into-view action is queued; the queued lambda clears it when it
        /// runs.
        /// </summary>
        private bool _enqueuedScrollControlIntoView;
        // The Guid keeps this deferred-action key distinct from other keys. Each instance has its
        // own key.
        private readonly string ScrollControlIntoViewActionKey = "Accordeon_ScrollControlIntoView_" + Guid.NewGuid().ToString();
        private System.ComponentModel.IContainer components;
        private Color                                          m_categoryForeColor   = SystemColors.ControlText;
        private Color                                          m_categoryBackColor   = SystemColors.ControlLight;
        private Font                                           m_categoryFont        = DefaultFont;
        private Font                                           m_themeCategoryFont;
        /// <summary>
        /// The stack that holds one PanelContent per item, hosted inside contentPanel.
        /// </summary>
        private AccordeonContentStack tableLayoutPanel1;
        private ScrollablePanelEx contentPanel;

        /// <summary>
        /// The original content controls in insertion order, exposed through InsertedControls and
        /// emptied by ClearContent.
        /// </summary>
        private List<Control> m_controls = new List<Control>();
        private Stack<bool> _AutoScrollContentPanelBefore = new Stack<bool>();

        static Accordion()
        {
            // Routes theme application for Accordion instances to OnApplyTheme.
            AmbientColorTheming.SetCustomTheming(typeof(Accordion), (c, args) =>
                                                                    {
                                                                        ((Accordion)c).OnApplyTheme(args);
                                                                    });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Accordion" /> class.
        /// </summary>
        public Accordion()
        {
            // Must run first, because every later line uses contentPanel or tableLayoutPanel1.
            InitializeComponent();

            // Items is created before the mode is set because SetAccordeonModeCore reads
            // Items.Count. SetAccordeonModeCore is called directly so the layout for MultiItemFill
            // is applied even if the field already holds that value.
            this.m_items = new AccordionItems(this);
            SetAccordeonModeCore(AccordeonModes.MultiItemFill);

            this.contentPanel.AutoScrollToControl += ContentPanel_AutoScrollToControl;

            contentPanel.BeforeLayout += ContentPanel_BeforeLayout;
            contentPanel.AfterLayout += ContentPanel_AfterLayout;

            tableLayoutPanel1.Layout += TableLayoutPanel1_Layout;

            tableLayoutPanel1.BeforeLayout += TableLayoutPanel1_BeforeLayout;
        }

        public bool IsDisposing { get; private set; }

        protected override void Dispose(bool disposing)
        {
            // Set before anything else so that layout code and deferred callbacks reached during
            // teardown return early.
            IsDisposing = true;

            // Drops all ControlCreated subscribers.
            ControlCreated = null;
            RemoveEnqueuedDeferredActions();

            if (disposing)
                if (components != null)
                    components.Dispose();

            base.Dispose(disposing);

            // The theme font is created by OnApplyTheme and owned by this control, so it is
            // disposed here, only on the disposing path.
            if (disposing && m_themeCategoryFont != null)
            {
                m_themeCategoryFont.Dispose();
                m_themeCategoryFont = null;
            }
        }

        private void RemoveEnqueuedDeferredActions()
        {
            // Cancels only actions whose flags show them as queued, then clears both flags, and
            // also removes this control's preferred-size notification registration.
            if (_enqueuedFixContentPanelScrollArea)
            {
                Deferrer.RemoveDeferredAction(FixContentPanelScrollArea);
            }

            _enqueuedFixContentPanelScrollArea = false;

            if (_enqueuedScrollControlIntoView)
            {
                Deferrer.RemoveDeferredAction(ScrollControlIntoViewActionKey);
            }

            _enqueuedScrollControlIntoView = false;

            AutoSizeHelper.RemoveNotifyPreferredSizeChanged(this);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AccordionItems Items
        {
            get
            {
                return this.m_items;
            }
        }

        public AccordeonModes AccordeonMode
        {
            get
            {
                return _AccordeonMode;
            }

            set
            {
                // Assigning the current mode is ignored, so no relayout happens.
                if (value == AccordeonMode)
                {
                    return;
                }

                SetAccordeonModeCore(value);
            }
        }

        private void SetAccordeonModeCore(AccordeonModes am)
        {
            // Stores the mode and mirrors ShowAsStack to the stack, then reconfigures docking and
            // scrolling inside a BeginInit/EndInit pair.
            _AccordeonMode = am;

            tableLayoutPanel1.ShowAsStack = ShowAsStack;

            //keep opened:
            PanelContent prev = PanelContents.Where(_pc => _pc.IsOpened).FirstOrDefault();

            this.BeginInit();

            InitLayoutForMode();

            if (prev != null)
                EnsureSingleItemOpen(prev.Content);

            // Layout is requested only when there are items.
            if (Items.Count > 0)
                LayoutItems();

            this.EndInit();
        }

        private void InitLayoutForMode()
        {
            // The two MultiItem modes dock the stack to fill the panel with scrolling off. Every
            // other mode undocks it at the top-left, lets it grow and shrink with its content but
            // never below the panel's client size, and turns scrolling on so that overflow
            // scrolls.
            if (AccordeonMode == AccordeonModes.MultiItemCompact || AccordeonMode == AccordeonModes.MultiItemFill)
            {
                tableLayoutPanel1.Dock = DockStyle.Fill;
                tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowOnly;
                tableLayoutPanel1.AutoSizeMinimumSize = Size.Empty;
                tableLayoutPanel1.AutoSize = false;

                contentPanel.AutoScrollMinSize = Size.Empty;

                SetContentPanelAutoScroll(false);
            }
            else
            {
                tableLayoutPanel1.Dock = DockStyle.None;
                tableLayoutPanel1.Location = Point.Empty;
                tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left;

                tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                tableLayoutPanel1.AutoSizeMinimumSize = contentPanel.ClientSize;
                tableLayoutPanel1.AutoSize = true;
                tableLayoutPanel1.Size = contentPanel.Size;

                SetContentPanelAutoScroll(true);
            }
        }

        public bool SingleItemOpen
        {
            get
            {
                // True for MultiItemCompact and SingelItemStack; in those modes opening one item
                // closes every other open item.
                return AccordeonMode == AccordeonModes.MultiItemCompact || AccordeonMode == AccordeonModes.SingelItemStack;
            }
        }

        public bool ShowAsStack
        {
            get
            {
                // True for List and SingelItemStack, the modes in which the stack sizes to its
                // content inside a scrolling panel and an opened item is scrolled into view.
                return AccordeonMode == AccordeonModes.List || AccordeonMode == AccordeonModes.SingelItemStack;
            }
        }

        [DefaultValue(typeof(SystemColors), "ControlText")]
        public Color CategoryForeColor
        {
            get
            {
                return m_categoryForeColor;
            }

            set
            {
                // An equal value is ignored; a new one is pushed to the header of every existing
                // panel.
                if (m_categoryForeColor == value)
                {
                    return;
                }

                m_categoryForeColor = value;
                InitPanelContentColors();
            }
        }

        [DefaultValue(typeof(SystemColors), "ControlLight")]
        public Color CategoryBackColor
        {
            get
            {
                return m_categoryBackColor;
            }

            set
            {
                if (m_categoryBackColor == value)
                {
                    return;
                }

                m_categoryBackColor = value;
                InitPanelContentColors();
            }
        }

        private bool ShouldSerializeCategoryFont()
        {
            // The font is serialized only when it is not the very DefaultFont instance, so a
            // distinct font object with the same settings is still written.
            return !ReferenceEquals(CategoryFont, DefaultFont);
        }

        private void ResetCategoryFont()
        {
            CategoryFont = DefaultFont;
        }

        public Font CategoryFont
        {
            get
            {
                return m_categoryFont;
            }

            set
            {
                if (m_categoryFont == value)
                {
                    return;
                }

                // LayoutItems reapplies header colors and the font through InitPanelContentColors,
                // so existing headers pick up the new font.
                m_categoryFont = value;
                LayoutItems();
            }
        }

        protected void OnApplyTheme(ApplyColorSchemeArgs e)
        {
            // Colors change only when the theme asks for them; the category font is applied on
            // every theme pass.
            if (e.ApplyColors)
            {
                this.CategoryForeColor = e.ColorScheme.PropertyGrid.CategoryItem.Foreground;
                this.CategoryBackColor = e.ColorScheme.Control.Default.Background;
            }

            // The theme font is created once and reused on later theme passes; Dispose releases
            // it.
            if (m_themeCategoryFont == null)
                m_themeCategoryFont = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Point);

            this.CategoryFont = m_themeCategoryFont;
        }

        /// <summary>
        /// sets if the specific control is opened.
        /// </summary>
        /// <param name="c"></param>
        /// <param name="opened"></param>
        public void SetItemOpened(Control c, bool opened)
        {
            // Raised so that Pc_Closing and Pc_Closed ignore closes made during this call. Every
            // panel whose content is c by reference is opened or closed, then in single-open modes
            // the others are closed, and layout runs once at the end.
            m_nAutoOpeningItems++;

            foreach (PanelContent pc in PanelContents)
            {
                if (ReferenceEquals(pc.Content, c))
                {
                    if (opened)
                    { pc.Open(); }
                    else { pc.Close(); }
                }
            }

            if (opened)
            {
                EnsureSingleItemOpen(c);
            }

            LayoutItems();

            m_nAutoOpeningItems--;
        }

        /// <summary>
        /// returns a collection of all opened items.
        /// </summary>
        public IEnumerable<Control> OpenedItems
        {
            get
            {
                // A lazy query, evaluated anew on each enumeration against the current panels, in
                // the order they sit in the stack.
                return from _pc
                       in PanelContents
                       where _pc.IsOpened
                       select _pc.Content;
            }
        }

        private IEnumerable<PanelContent> PanelContents
        {
            get
            {
                // Filters the stack's child controls down to PanelContent instances, keeping the
                // control collection order.
                return tableLayoutPanel1.Controls.Cast<Control>().Where(_c => _c is PanelContent).Cast<PanelContent>();
            }
        }

        /// <summary>
        /// The height is the sum of each panel's height. With panels of 30 and 50, the result is
        /// 80. The width is the widest of the proposed width and the panels.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            int iWidth  = proposedSize.Width;
            int iHeight = 0;

            foreach (PanelContent pc in PanelContents)
            {
                // Each panel is measured with the proposed width and its header's preferred height
                // as the height hint.
                Size size = proposedSize;
                size.Height = pc.Header.PreferredHeight;

                Size preferredSize = pc.GetPreferredSize(size);
                iWidth  = Math.Max(preferredSize.Width, iWidth);
                iHeight += preferredSize.Height;
            }

            return new Size(iWidth, iHeight);
        }

        private void LayoutItems()
        {
            LayoutItems(true);
        }

        private void LayoutItems(bool doBeginEndInit)
        {
            // Does nothing once disposal has started. During initialization it only marks the
            // layout as pending.
            if (IsDisposing)
                return;

            if (m_nInitializing > 0)
            {
                _pendingLayoutItems = true;

                return;
            }

            DebugWatch dw = DebugWatch.StartPerformanceWatch("Accordion.LayoutItems()");

            // EndInit passes false because it is already finishing the outer pair and must not
            // open another.
            if (doBeginEndInit)
                this.BeginInit();

            int nopened = PanelContents.Where(_pc => _pc.IsOpened).Count();

            int nClosed = PanelContents.Count() - nopened;

            // The stack recalculates its content sizes, then header colors and font are reapplied
            // to every panel.
            tableLayoutPanel1.AdaptContentSizes();

            InitPanelContentColors();

            if (doBeginEndInit)
                EndInit();

            DebugWatch.EndPerformanceWatch(dw);
        }

        /// <summary>
        /// Gets the preferred size of the <see cref="TableLayoutPanel" /> used for layouting.
        /// </summary>
        /// <returns>An instance of <see cref="Size" /> containing the preferred dimensions.</returns>
        private Size GetTableLayoutPanelPreferredSize()
        {
            // Heights add up with each panel's vertical padding; the width is the widest preferred
            // width plus the first panel's horizontal padding. With panels of 200x30 and 150x50,
            // vertical padding 4 and horizontal padding 6, the result is 206x88.
            Size sizeResult = Size.Empty;

            foreach (PanelContent pc in PanelContents)
            {
                Size si = pc.PreferredSize;
                sizeResult.Height += si.Height;
                sizeResult.Height += pc.Padding.Vertical;
                sizeResult.Width =  Math.Max(sizeResult.Width, si.Width);
            }

            PanelContent pc1 = PanelContents.FirstOrDefault();

            if (pc1 != null)
                sizeResult.Width += pc1.Padding.Horizontal;

            return sizeResult;
        }

        /// <summary>
        /// based on special conditions install specific handling for the contentpanel and the managed <see cref="TableLayoutPanel" />.
        /// </summary>
        private void DoTablePanelSpecialLayout()
        {
            if (IsDisposing)
                return;

            // Only with scrolling on does this set the stack's minimum auto-size width to the
            // space left after this control's and the panel's padding, any expected scroll bar,
            // and the DPI-scaled margin; the minimum height stays 0 so the stack's height follows
            // its content.
            if (contentPanel.AutoScroll)
            {
                //knockout size:
                Size sz = this.Size;
                sz.Width  -= Padding.Horizontal;
                sz.Height -= Padding.Vertical;

                sz.Width  -= contentPanel.Padding.Horizontal;
                sz.Height -= contentPanel.Padding.Vertical;

                // A stack taller than the available height less two horizontal scroll-bar heights
                // means a vertical scroll bar, which takes width; a stack wider than the available
                // width less two vertical scroll-bar widths means a horizontal bar, which takes
                // height.
                bool bScrolledX = tableLayoutPanel1.Height > (sz.Height - 2 * SystemInformation.HorizontalScrollBarHeight);

                bool bScrolledY = tableLayoutPanel1.Width > (sz.Width - 2 * SystemInformation.VerticalScrollBarWidth);

                if (bScrolledX)
                    sz.Width -= SystemInformation.VerticalScrollBarWidth;

                if (bScrolledY)
                    sz.Height -= SystemInformation.HorizontalScrollBarHeight;

                //border offset...
                int f = this.GetDpiAware(10);
                sz.Width  -= f;
                sz.Height -= f;

                tableLayoutPanel1.AutoSizeMinimumSize = new Size(sz.Width, 0); //leave account of our height so it doesn't blow:
            }
        }

        private void FixContentPanelScrollArea()
        {
            // Runs as a deferred action; the flag is cleared first so later layouts can queue it
            // again, even when the method returns early.
            _enqueuedFixContentPanelScrollArea = false;

            if (IsDisposing)
                return;

            // Work is needed only when scrolling is on and the stack no longer sits at the panel's
            // display origin.
            bool bAdaptMinSize = contentPanel.AutoScroll && (contentPanel.DisplayRectangle.Location != tableLayoutPanel1.Location);

            if (!bAdaptMinSize)
                return;

            Point old = contentPanel.AutoScrollPosition;

            TraceHelper.Assert(false, false);

            // Switching scrolling off and on around a forced layout rebuilds the scroll area from
            // the stack's current position and size.
            contentPanel.SuspendLayout();
            contentPanel.AutoScroll = false;
            contentPanel.ResumeLayout();
            contentPanel.PerformLayout();

            contentPanel.AutoScroll = true;

            // AutoScrollPosition reads back negative coordinates, so the saved point is negated
            // before it is assigned, restoring the previous offset.
            contentPanel.AutoScrollPosition = new Point(-old.X, -old.Y);
        }

        private void TableLayoutPanel1_Layout(object sender, LayoutEventArgs e)
        {
            // After the stack lays out, a displaced stack queues the scroll-area fix; the flag is
            // set either way so that later layouts do not queue it again.
            if (contentPanel.AutoScroll)
            {
                if (contentPanel.DisplayRectangle.Location != tableLayoutPanel1.Location)
                {
                    if (!_enqueuedFixContentPanelScrollArea)
                    {
                        Deferrer.EnqueueDeferredAction(FixContentPanelScrollArea);
                    }

                    _enqueuedFixContentPanelScrollArea = true;
                }
            }
        }

        private void PerformLayoutContentPanel()
        {
            contentPanel.PerformLayout();
        }

        private void TableLayoutPanel1_BeforeLayout(object sender, CancelEventArgs e)
        {
        }

        private void ContentPanel_AfterAdjustFormScrollbars(object sender, EventArgs e)
        {
        }

        private void ContentPanel_AutoScrollToControl(object sender, AutoScrollToControlEventArgs e)
        {
            // Hands the panel to PanelContent's shared handler; the panel is null if the sender is
            // not a Panel.
            PanelContent.AutoScrollToControlSpecialHandler(sender as Panel, e);
        }

        private void ContentPanel_AfterLayout(object sender, LayoutEventArgs e)
        {
        }

        private void ContentPanel_BeforeLayout(object sender, LayoutEventArgs e)
        {
            // Skipped while OnLayout is running, so the width is not recalculated in the middle of
            // this control's own layout.
            if (_PerformingLayout == 0)
            {
                DoTablePanelSpecialLayout();
            }
        }

        private void EnsureValidTableLayoutPanelLocation()
        {
            // The display rectangle's origin moves with the scroll offset, so this pins the stack
            // to the visible origin of the scrolled area.
            tableLayoutPanel1.Location = contentPanel.DisplayRectangle.Location;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            EnsureValidTableLayoutPanelLocation();

            // The base layout runs with drawing suspended and scrolling off so that scroll bars do
            // not appear or shift partway through; the finally block restores scrolling, the
            // negated saved offset and drawing even if the base layout throws.
            bool bOrgAutoScroll = contentPanel.AutoScroll;
            Point orgContentScroll = contentPanel.AutoScrollPosition;

            RedrawInterruption.SuspendDrawing(contentPanel);

            contentPanel.AutoScroll = false;

            ++_PerformingLayout;

            try
            {
                base.OnLayout(e);
            }
            finally
            {
                --_PerformingLayout;

                contentPanel.AutoScroll = bOrgAutoScroll;
                contentPanel.AutoScrollPosition = new Point(-orgContentScroll.X, -orgContentScroll.Y);

                RedrawInterruption.ResumeDrawing(contentPanel);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // The stack's minimum width is recalculated before the base resize, and afterwards the
            // scroll-area fix is queued unless the control is being disposed.
            DoTablePanelSpecialLayout();

            base.OnResize(e);

            if (!IsDisposing)
            {
                if (!_enqueuedFixContentPanelScrollArea)
                {
                    Deferrer.EnqueueDeferredAction(FixContentPanelScrollArea);
                }

                _enqueuedFixContentPanelScrollArea = true;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            bool bOld = this.Visible;

            // Only when Visible is true is drawing suspended across the base handler; it is
            // resumed with false and followed by a full Invalidate, so the layout done on showing
            // is painted after it completes.
            if (bOld)
            {
                RedrawInterruption.SuspendDrawing(this); //reduce flickering on "when it becomes visible..." layout job
            }

            try
            {
                base.OnVisibleChanged(e);
            }
            finally
            {
                if (bOld)
                {
                    RedrawInterruption.ResumeDrawing(this, false);
                    this.Invalidate();
                }
            }
        }

        private void EnsureSingleItemOpen(Control openeItem)
        {
            // A no-op in multi-open modes. Otherwise every other open panel is closed, and the
            // counter makes Pc_Closing and Pc_Closed ignore those closes, leaving the single
            // layout to the caller.
            if (!SingleItemOpen)
                return;

            ++m_nAutoOpeningItems;

            foreach (PanelContent pc in PanelContents)
            {
                if (pc.IsOpened && !ReferenceEquals(pc.Content, openeItem))
                {
                    pc.Close();
                }
            }

            --m_nAutoOpeningItems;
        }

        private int GetRowIndex(PanelContent pc)
        {
            return tableLayoutPanel1.Controls.IndexOf(pc);
        }

        internal List<Control> InsertedControls
        {
            get
            {
                // Returns the list itself rather than a copy, so changes made through it affect
                // this control's record of inserted controls.
                return m_controls;
            }
        }

        /// <summary>
        /// Raised with each new PanelContent wrapper before its content is set, so handlers see the
        /// empty wrapper.
        /// </summary>
        public event ControlEventHandler ControlCreated;

        private void RaiseControlCreated(Control c)
        {
            if (ControlCreated == null)
            {
                return;
            }

            ControlEventArgs e = new ControlEventArgs(c);
            ControlCreated(this, e);
        }

        private void InitPanelContentColors(PanelContent pc)
        {
            // Applies the category font as well as the two colors.
            pc.Header.ForeColor = CategoryForeColor;
            pc.Header.BackColor = CategoryBackColor;
            pc.Header.Font      = CategoryFont;
        }

        private void InitPanelContentColors()
        {
            foreach (PanelContent pc in PanelContents)
            {
                InitPanelContentColors(pc);
            }
        }

        internal void AddControl(Control c, bool initialOpened)
        {
            // Wraps c in a new PanelContent inside a BeginInit/EndInit pair, so the LayoutItems
            // call below only marks layout as pending until the outermost EndInit.
            BeginInit();

            PanelContent pc;

            Font font = this.Font;
            // The accordion's font is passed to the panel only when c already uses an equal font;
            // otherwise null is passed.
            if (!Equals(c.Font, this.Font))
                font = null;

            try
            {
                pc = new PanelContent();
                pc.SuspendLayout();

                RaiseControlCreated(pc);

                // SetContent receives the inverse of initialOpened; the panel then fills its cell
                // and starts as wide as the accordion and as tall as its header.
                pc.SetContent(c, font, !initialOpened);
                pc.Dock     = DockStyle.Fill;
                pc.Location = Point.Empty;

                InitPanelContentColors(pc);

                pc.Size = new Size(Width, pc.Header.Height);

                tableLayoutPanel1.SetContentAutoSize(pc);

                pc.ResumeLayout(true);

                tableLayoutPanel1.AddContent(pc);

                this.m_controls.Add(c);

                LayoutItems();
            }
            finally
            {
                EndInit();
            }

            // Handlers are attached only after the panel is in the stack and laid out, so no open
            // or close events reach them during setup.
            pc.Opened  += Pc_Opened;
            pc.Closed  += Pc_Closed;
            pc.Closing += Pc_Closing;
        }

        public Size GetMinimumSizeForNoScroll()
        {
            int ySumRemaining = 0;
            Size size1 = new Size(this.Width, 10);

            bool bfirst = true;
            Size res    = Size.Empty;
            foreach (var pc in PanelContents)
            {
                // Only panels whose content has a non-empty MinimumSize count. The result is the
                // largest minimum size among them, with the height increased by the preferred
                // height, at the accordion's width, of each counted panel after the first. With
                // minimum sizes 100x60 and 120x40 and the second panel preferring 25 pixels of
                // height, the result is 120x85.
                if (pc.Content.MinimumSize == Size.Empty) //content doesn't have specific min size:
                {
                    continue;
                }

                res = SizeOps.Max(res, pc.MinimumSize);

                if (!bfirst)
                {
                    ySumRemaining += pc.CalcPreferredSize(size1, false).Height;
                }

                bfirst                  =  false;
            }

            res.Height += ySumRemaining;

            return res;
        }

        public Size GetRemainingSpace()
        {
            // Client size minus each panel's preferred height at the accordion's width; the width
            // is unchanged and the height can go negative. A 300-pixel-high client with panels
            // preferring 80 and 120 leaves 100.
            Size szFree = this.ClientSize;

            Size size1 = new Size(this.Width, 10);
            foreach (var pc in PanelContents)
            {
                szFree.Height = szFree.Height - pc.CalcPreferredSize(size1, false).Height;
            }

            return szFree;
        }

        public void SuspendDrawing()
        {
            // Must be paired with ResumeDrawing; BeginInit and EndInit use this same pair.
            RedrawInterruption.SuspendDrawing(this);
        }

        public void ResumeDrawing()
        {
            RedrawInterruption.ResumeDrawing(this);
        }

        /// <summary>
        /// Adds several controls at once
        /// </summary>
        /// <param name="ctrls">The controls.</param>
        /// <param name="initialOpened">The open state provider.</param>
        internal void AddControls(IEnumerable<Control> ctrls, Predicate<Control> initialOpened)
        {
            DebugWatch dw = DebugWatch.StartPerformanceWatch("Accordion.AddControls()");

            // One outer BeginInit/EndInit pair around the loop, nesting AddControl's own pairs, so
            // layout, scrolling and drawing are restored once for the whole batch. A null
            // predicate adds every control with initialOpened set to false.
            BeginInit();

            try
            {
                foreach (var ctrl in ctrls)
                {
                    bool bOpened = (initialOpened != null) && initialOpened(ctrl);
                    AddControl(ctrl, bOpened);
                }
            }
            finally
            {
                EndInit();
            }

            DebugWatch.EndPerformanceWatch(dw);
        }

        private void Pc_Closing(object sender, CancelEventArgs e)
        {
            if ((m_nAutoOpeningItems > 0))
                return;

            if (IsDisposing)
                return;
        }

        private void Pc_Closed(object sender, EventArgs e)
        {
            // Re-lays out only after closes the control did not cause itself, and not during
            // disposal.
            if ((m_nAutoOpeningItems > 0))
                return;

            if (IsDisposing)
                return;

            LayoutItems();
        }

        private void Pc_Opened(object sender, EventArgs e)
        {
            PanelContent pc = sender as PanelContent;

            // In single-open modes the other items are closed before the layout.
            if (pc != null)
                EnsureSingleItemOpen(pc.Content);

            LayoutItems();

            // In the stack modes, scrolling the opened panel into view is queued at normal
            // priority. Only one scroll is queued at a time, and a second open before it runs does
            // not change its target, because the lambda keeps the panel from the first call.
            if (ShowAsStack)
            {
                if (!_enqueuedScrollControlIntoView)
                {
                    Deferrer.EnqueueDeferredAction(ScrollControlIntoViewActionKey, () =>
                                                                                   {
                                                                                       _enqueuedScrollControlIntoView = false;
                                                                                       contentPanel.ScrollControlIntoView(pc);
                                                                                   },
                                                   (int)Deferrer.Priority.Normal);
                }

                _enqueuedScrollControlIntoView = true;
            }
        }

        internal void ClearContent()
        {
            // Empties the stack and the list of inserted controls; the scroll minimum size is
            // reset only when scrolling is on.
            tableLayoutPanel1.Clear();

            if (contentPanel.AutoScroll)
            {
                contentPanel.AutoScrollMinSize = Size.Empty;
            }

            m_controls.Clear();
        }

        /// <summary>
        /// The AutoScroll value the content panel gets back at the outermost EndInit.
        /// </summary>
        bool _RestoreContentPanelAutoScrollValue;

        private void SetContentPanelAutoScroll(bool value)
        {
            // Outside initialization the value is applied directly. During initialization, turning
            // scrolling off applies at once and is recorded, while turning it on is only recorded,
            // so scrolling stays off until the outermost EndInit restores it.
            if ((m_nInitializing == 0) || (value == false))
            {
                contentPanel.AutoScroll = value;
            }

            if (m_nInitializing > 0)
            {
                _RestoreContentPanelAutoScrollValue = value;
            }
        }

        /// <summary>
        /// Nesting depth of BeginInit calls that have not yet been matched by EndInit.
        /// </summary>
        int                     m_nInitializing;

        /// <inheritdoc />
        public void BeginInit()
        {
            // Only the outermost call suspends layout on the stack, the panel and this control,
            // suspends drawing, saves the panel's AutoScroll value and switches scrolling off.
            if (m_nInitializing == 0)
            {
                tableLayoutPanel1.SuspendLayout();
                contentPanel.SuspendLayout();
                this.SuspendLayout();

                SuspendDrawing();

                _RestoreContentPanelAutoScrollValue = contentPanel.AutoScroll;
                contentPanel.AutoScroll             = false;
            }

            m_nInitializing++;
        }

        /// <inheritdoc />
        public void EndInit()
        {
            // Only when the count reaches zero is the pending layout run, with false so no new
            // pair is opened. Layout then resumes from the stack outward, with explicit
            // PerformLayout calls for the stack and the panel, the saved AutoScroll value is
            // restored, drawing resumes and the scroll-area fix is queued once.
            --m_nInitializing;

            if (m_nInitializing == 0)
            {
                if (_pendingLayoutItems)
                {
                    LayoutItems(false);
                }

                tableLayoutPanel1.ResumeLayout(false);
                tableLayoutPanel1.PerformLayout();
                contentPanel.ResumeLayout(false);
                contentPanel.PerformLayout();
                this.ResumeLayout(false);

                contentPanel.AutoScroll = _RestoreContentPanelAutoScrollValue;

                ResumeDrawing();

                if (!_enqueuedFixContentPanelScrollArea)
                {
                    Deferrer.EnqueueDeferredAction(FixContentPanelScrollArea);
                }

                _enqueuedFixContentPanelScrollArea = true;
            }
        }

        public void SetItemTooltip(Control c, string tooltip)
        {
            // Uses the first panel whose content is c by reference; a control that is not in the
            // accordion is ignored.
            var pc = PanelContents.Where(_pc => ReferenceEquals(_pc.Content, c)).FirstOrDefault();

            if (pc != null)
                pc.Tooltip = tooltip;
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new AccordeonContentStack();
            this.contentPanel = new ScrollablePanelEx();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // tableLayoutPanel1
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Size = new Size(380, 302);
            this.tableLayoutPanel1.TabIndex = 0;
            // contentPanel
            this.contentPanel.BorderColor = SystemColors.ControlDark;
            this.contentPanel.BorderRequiresScrollbars = true;
            this.contentPanel.Controls.Add(this.tableLayoutPanel1);
            this.contentPanel.Dock = DockStyle.Fill;
            this.contentPanel.Location = new Point(3, 3);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Size = new Size(374, 296);
            this.contentPanel.TabIndex = 0;
            contentPanel.AfterAdjustFormScrollbars += ContentPanel_AfterAdjustFormScrollbars;
            // Accordion
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.contentPanel);
            this.Name = "Accordion";
            this.Size = new Size(380, 302);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
