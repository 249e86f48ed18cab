/*
 * A FlowLayoutPanel set up as a single non-wrapping TopDown column that also acts on its
 * children's Dock values. After each layout or size change, children docked across the flow axis
 * are stretched to the client width or height, and visible Fill children share the slack left
 * along the flow axis. MinimumSize and GetPreferredSize are derived from the children so
 * containers can size the panel around them. Horizontal flow directions take the same paths with
 * the axes swapped.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Containers
{
    public class StackPanel : FlowLayoutPanel
    {
        public StackPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the defaults that the DefaultValue attributes below declare; ResumeLayout(false)
        /// defers the layout.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            this.WrapContents = false;

            this.FlowDirection = FlowDirection.TopDown;

            ResumeLayout(false);
        }

        /// <summary>
        /// Hidden from the property browser; the sizing code below sums children along one axis,
        /// which wrapping would not match.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DefaultValue(false)]
        public new bool WrapContents
        {
            get
            {
                return base.WrapContents;
            }
            set
            {
                base.WrapContents = value;
            }
        }

        /// <summary>
        /// The DefaultValue attributes here and below match the constructor, so the designer writes
        /// these properties only when changed.
        /// </summary>
        [DefaultValue(AutoSizeMode.GrowAndShrink)]
        public override AutoSizeMode AutoSizeMode
        {
            get
            {
                return base.AutoSizeMode;
            }
            set
            {
                base.AutoSizeMode = value;
            }
        }

        [DefaultValue(FlowDirection.TopDown)]
        [Localizable(true)]
        [Category("Layout")]
        [Description("Flussrichtung")]
        public new FlowDirection FlowDirection
        {
            get
            {
                return base.FlowDirection;
            }
            set
            {
                base.FlowDirection = value;
            }
        }

        /// <summary>
        /// Stretches docked children and distributes Fill slack on resize; the final ResumeLayout
        /// performs a layout, which repeats the same steps in OnLayout.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            SuspendLayout();

            foreach (Control c in Controls)
            {
                AdaptDockedSize(c);
            }

            HandleDockFill();

            ResumeLayout();
        }

        /// <summary>
        /// Computed from visible children and never stored. Along the flow axis, children docked at
        /// its ends or not docked add their full size plus margin, while Fill children add only
        /// their MinimumSize; across it, the largest child MinimumSize wins. E.g. TopDown with a
        /// None child of height 30 and vertical margin 6 plus a Fill child of minimum height 50
        /// gives height 86.
        /// </summary>
        public override System.Drawing.Size MinimumSize
        {
            get
            {
                Size minsize = new Size();

                if (this.FlowDirection == System.Windows.Forms.FlowDirection.BottomUp ||
                    this.FlowDirection == System.Windows.Forms.FlowDirection.TopDown)
                {
                    foreach (Control c in Controls)
                    {
                        if (c.Visible)
                        {
                            if (c.Dock == DockStyle.Top ||
                                c.Dock == DockStyle.Bottom ||
                                c.Dock == DockStyle.None)
                            {
                                minsize.Height += c.Height + c.Margin.Vertical;
                            }

                            if (c.Dock == DockStyle.Fill)
                            {
                                minsize.Height += c.MinimumSize.Height;
                            }

                            minsize.Width = Math.Max(minsize.Width, c.MinimumSize.Width);
                        }
                    }
                }
                else
                {
                    foreach (Control c in Controls)
                    {
                        if (c.Visible)
                        {
                            if (c.Dock == DockStyle.Left ||
                                c.Dock == DockStyle.Right ||
                                c.Dock == DockStyle.None)
                            {
                                minsize.Width += c.Width + c.Margin.Horizontal;
                            }

                            if (c.Dock == DockStyle.Fill)
                            {
                                minsize.Width += c.MinimumSize.Width;
                            }

                            minsize.Height = Math.Max(minsize.Height, c.MinimumSize.Height);
                        }
                    }
                }

                return minsize;
            }
            // Assigned values are discarded because the getter always derives the size.
            set { }
        }

        /// <summary>
        /// Widens or heightens the base result so each visible docked child fits its own preferred
        /// size plus margin, measured against the proposed size and a nominal 20 pixels. E.g. a
        /// base width of 100 and a Top child preferring 150 with horizontal margin 6 give 156.
        /// </summary>
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            Size preferredSize = base.GetPreferredSize(proposedSize);

            if (this.FlowDirection == System.Windows.Forms.FlowDirection.BottomUp ||
                this.FlowDirection == System.Windows.Forms.FlowDirection.TopDown)
            {
                int maxwidth = preferredSize.Width;

                foreach (Control c in Controls)
                {
                    if (c.Visible)
                    {
                        if (c.Dock == DockStyle.Top ||
                            c.Dock == DockStyle.Bottom ||
                            c.Dock == DockStyle.Fill)
                        {
                            Size cpreferredSize = c.GetPreferredSize(new Size(proposedSize.Width, 20));
                            int w = cpreferredSize.Width + c.Margin.Horizontal;
                            maxwidth = Math.Max(maxwidth, w);
                        }
                    }
                }

                preferredSize.Width = maxwidth;
            }
            else
            {
                int maxheight = preferredSize.Height;

                foreach (Control c in Controls)
                {
                    if (c.Visible)
                    {
                        if (c.Dock == DockStyle.Left ||
                            c.Dock == DockStyle.Right ||
                            c.Dock == DockStyle.Fill)
                        {
                            Size cpreferredSize = c.GetPreferredSize(new Size( 20, proposedSize.Height));
                            int h = cpreferredSize.Height + c.Margin.Vertical;
                            maxheight = Math.Max(maxheight, h);
                        }
                    }
                }

                preferredSize.Height = maxheight;
            }

            return preferredSize;
        }

        /// <summary>
        /// Stretches a child across the flow axis to the client size minus its margins; e.g. client
        /// width 300 and margins of 3 and 3 give width 294. In vertical flow, Left, Right and
        /// undocked children are left alone.
        /// </summary>
        private void AdaptDockedSize(Control control)
        {
            switch (this.FlowDirection)
            {
                case System.Windows.Forms.FlowDirection.TopDown:
                case System.Windows.Forms.FlowDirection.BottomUp:
                    if (control.Dock == DockStyle.Top ||
                        control.Dock == DockStyle.Bottom ||
                        control.Dock == DockStyle.Fill)
                    {
                        control.Width = this.ClientSize.Width - control.Margin.Left - control.Margin.Right;
                    }

                    break;

                case System.Windows.Forms.FlowDirection.LeftToRight:
                case System.Windows.Forms.FlowDirection.RightToLeft:
                    if (control.Dock == DockStyle.Left ||
                        control.Dock == DockStyle.Right ||
                        control.Dock == DockStyle.Fill)
                    {
                        control.Height = this.ClientSize.Height - control.Margin.Top - control.Margin.Bottom;
                    }

                    break;
            }
        }

        /// <summary>
        /// Grows or shrinks a Fill child along the flow axis by its share of the slack, never below
        /// zero.
        /// </summary>
        private void HandleDockFill(Control control, int dx, int dy)
        {
            if (control.Dock != DockStyle.Fill)
            {
                return;
            }

            switch (this.FlowDirection)
            {
                case System.Windows.Forms.FlowDirection.TopDown:
                case System.Windows.Forms.FlowDirection.BottomUp:
                    control.Height = Math.Max(0, control.Height + dy);
                    break;

                case System.Windows.Forms.FlowDirection.LeftToRight:
                case System.Windows.Forms.FlowDirection.RightToLeft:
                    control.Width = Math.Max(0, control.Width + dx);
                    break;
            }
        }

        private void HandleDockFill()
        {
            Point empty = Point.Empty;

            // Finds the farthest right and bottom edges of visible children, margins included;
            // starting from Point.Empty, an empty panel gets its whole client size as slack.
            foreach (Control c in Controls)
            {
                if (c.Visible)
                {
                    empty.X = Math.Max(empty.X, c.Bounds.Right + c.Margin.Right);
                    empty.Y = Math.Max(empty.Y, c.Bounds.Bottom + c.Margin.Bottom);
                }
            }

            // Slack is negative when children overflow the client area, so Fill children shrink.
            var dx = ClientSize.Width - empty.X;
            var dy = ClientSize.Height - empty.Y;

            // The delta is split among the visible Fill children; the last one takes the remainder.
            int fillCount = 0;
            foreach (Control c in Controls)
            {
                if (c.Visible && c.Dock == DockStyle.Fill)
                {
                    fillCount++;
                }
            }

            if (fillCount == 0)
            {
                return;
            }

            int index = 0;
            foreach (Control c in Controls)
            {
                if (c.Visible && c.Dock == DockStyle.Fill)
                {
                    index++;
                    // E.g. dy 100 over three Fill children gives 33, 33 and 34; dy -10 gives -3,
                    // -3 and -4, since integer division truncates toward zero.
                    int shareX = index == fillCount ? dx - (dx / fillCount) * (fillCount - 1) : dx / fillCount;
                    int shareY = index == fillCount ? dy - (dy / fillCount) * (fillCount - 1) : dy / fillCount;
                    HandleDockFill(c, shareX, shareY);
                }
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Runs after the base layout, so HandleDockFill measures the positions FlowLayoutPanel
            // just assigned.
            base.OnLayout(levent);

            foreach (Control c in Controls)
            {
                AdaptDockedSize(c);
            }

            HandleDockFill();
        }
    }
}
