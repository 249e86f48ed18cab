/*
 * Stacks PanelContent children docked to the top and sizes them like an accordion: closed items
 * shrink to their header's preferred height, and opened items share the height left over unless
 * ShowAsStack lets them grow freely. Every resize reruns AdaptContentSizes, which also keeps each
 * item's AutoSize in step with its open state. A layout pass can be vetoed through BeforeLayout.
 * Otherwise it keeps the panel's location unchanged and raises PreferredSizeChanged when base
 * layout alters the preferred size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Logging;

namespace BriveVik.Common.Controls.Containers.AccordionClasses
{
    internal class AccordeonContentStack : Panel, IMinimumSizeEx
    {
        /// <summary>
        /// A public delegate field rather than an event; any handler that sets Cancel skips the
        /// whole layout pass, including the PreferredSizeChanged check.
        /// </summary>
        public CancelEventHandler BeforeLayout;

        public override Size GetPreferredSize(Size proposedSize)
        {
            // When auto-sizing, proposedSize is ignored and the result is the scroll-free minimum
            // combined by Max with AutoSizeMinimumSize.
            if (AutoSize)
            {
                var preferredSize = GetScrollFreeMinimumSize();
                preferredSize = preferredSize.Max(AutoSizeMinimumSize);
                return preferredSize;
            }

            return PreferredSizeCalculations.CalcPreferredSizeFromChilds(this, proposedSize);
        }

        public Size AutoSizeMinimumSize { get; set; }

        public Size GetScrollFreeMinimumSize()
        {
            var innerSize = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);

            // The same DPI-scaled offset is added to both dimensions, e.g. with an offset of 10,
            // children needing 200 x 150 yield 210 x 160.
            var offset = this.GetDpiAware(10);

            innerSize.Width += offset;
            innerSize.Height += offset;

            return innerSize;
        }

        public event EventHandler PreferredSizeChanged;

        private bool HasValidLocation()
        {
            if (Parent != null)
            {
                return Location == Parent.DisplayRectangle.Location;
            }
            return true;
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);

            // Checks that the stack sits at its parent's display-rectangle origin; without a
            // parent the check passes.
            TraceHelper.Assert(HasValidLocation(), false);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);

            AdaptContentSizes();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            var watch = DebugWatch.StartPerformanceWatch($"{nameof(AccordeonContentStack)}.{nameof(OnLayout)}()");

            if (BeforeLayout != null)
            {
                var e = new CancelEventArgs();
                BeforeLayout(this, e);
                if (e.Cancel)
                {
                    DebugWatch.EndPerformanceWatch(watch);
                    return;
                }
            }

            // Base layout may move the panel, so location and preferred size are captured first;
            // afterwards the location is put back and the sizes are compared.
            var oldLocation = this.Location;
            var oldPreferredSize = this.PreferredSize;
             
            base.OnLayout(levent);

            var newPreferredSize = this.PreferredSize;
            if (oldLocation != this.Location)
            {
                this.Location = oldLocation;
            }

            if (oldPreferredSize != newPreferredSize && PreferredSizeChanged != null)
            {
                PreferredSizeChanged(this, EventArgs.Empty);
            }

            DebugWatch.EndPerformanceWatch(watch);
        }

        /// <summary>
        /// With top docking, the front-most control is docked last, so BringToFront places each new
        /// item below the existing ones.
        /// </summary>
        public void AddContent(PanelContent pc)
        {
            pc.Dock = DockStyle.Top;
            Controls.Add(pc);
            pc.BringToFront();
        }

        public void Clear()
        {
            var watch = DebugWatch.StartPerformanceWatch($"{nameof(AccordeonContentStack)}.{nameof(Clear)}()");

            Control[] all;
            // Children are hidden before removal, and the collection is copied to an array because
            // Controls.Clear empties it before the contents reach DisposeDetachContent.
            foreach (Control c in Controls)
            {
                c.Visible = false;
            }

            all = Controls.Cast<Control>().ToArray();

            Controls.Clear();

            foreach (Control c in all)
            {
                var content = c as PanelContent;
                TraceHelper.Assert(content != null);
                if (content != null)
                {
                    content.DisposeDetachContent();
                }
            }

            DebugWatch.EndPerformanceWatch(watch);
        }

        public Boolean ShowAsStack { get; set; }

        public void SetContentAutoSize(PanelContent pc)
        {
            bool opened = false;

            opened = pc.IsOpened;

            // Keeps AutoSize equal to IsOpened; nothing changes when they already match, and
            // GrowAndShrink is set only when switching to opened.
            if (opened == pc.AutoSize)
            {
                return;
            }

            if (opened)
            {
                pc.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            }

            pc.AutoSize = opened;
        }

        public void AdaptContentSizes()
        {
            // The first pass counts items and subtracts each closed header's preferred height from
            // the client height, and the second pass applies sizes. E.g. client height 600, two
            // closed headers of 30 and two opened items give (600 - 60) / 2 = 270 as each opened
            // item's height cap.
            int numberOfOpenedControls = 0;
            int numberOfClosedControls = 0;

            int heightOfOpendControls;

            int numberOfControls = 0;


            heightOfOpendControls = ClientSize.Height;

            if (Controls.Count == 0)
            {
                return;
            }

            var watch = DebugWatch.StartPerformanceWatch($"{nameof(AccordeonContentStack)}.{nameof(AdaptContentSizes)}()");

            foreach (Control c in Controls)
            {
                PanelContent content = c as PanelContent;

                if (content != null)
                {
                    numberOfControls++;

                    if (content.IsOpened)
                    {
                        numberOfOpenedControls++;
                    }
                    else
                    {
                        numberOfClosedControls++;
                        heightOfOpendControls -= content.Header.PreferredHeight;
                    }
                }
            }

            // Zero when nothing is opened, which avoids dividing by zero; integer division drops
            // the remainder.
            int averageHeightOfOpenedContent = numberOfOpenedControls != 0 ? heightOfOpendControls / numberOfOpenedControls : 0;


            foreach (Control c in Controls)
            {
                PanelContent content = c as PanelContent;

                if (content == null)
                {
                    TraceHelper.Assert(false);
                    continue;
                }

                // PanelContent within the AccordeonContentStack must always been docked to top
                if (content.Dock != DockStyle.Top)
                {
                    throw new InvalidOperationException();
                }

                // Layout is suspended while MaximumSize, AutoSize and Height change, and
                // ResumeLayout(true) then lays the item out once.
                content.SuspendLayout();
                // The cap is cleared on every pass so an earlier limit does not outlive a change
                // in open items. It is set again only without ShowAsStack and when the average
                // exceeds the header height.
                content.MaximumSize = Size.Empty;
                SetContentAutoSize(content);

                if (content.IsOpened)
                {
                    if (!ShowAsStack)
                    {
                        int ch = content.Header.PreferredHeight;
                        if (averageHeightOfOpenedContent > ch)
                        {
                            content.MaximumSize = new Size(Int32.MaxValue, averageHeightOfOpenedContent);
                        }
                    }
                }
                else
                {
                    content.Height = content.Header.PreferredHeight;
                }

                content.ResumeLayout(true);
            }

            DebugWatch.EndPerformanceWatch(watch);
        }
    }
}
