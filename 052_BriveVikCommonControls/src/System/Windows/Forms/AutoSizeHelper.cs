using System;

using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Logging;

namespace System.Windows.Forms
{
    /// <summary>
    /// Handles auto size calculations.
    /// </summary>
    /// <remarks>
    /// This could have been an extension method.
    /// </remarks>
    public static class AutoSizeHelper
    {
        /// <summary>
        /// Nesting depth of GetPreferredAutoSize; a value above zero means a preferred-size
        /// calculation is already in progress.
        /// </summary>
        private static int InPreferredAutoSize;

        /// <summary>
        /// Update the size of c if necessary.
        /// </summary>
        /// <param name="c">The control whose size is to be updated.</param>
        /// <remarks>
        /// This method is only effective if c.AutoSize is true.
        /// </remarks>
        public static void NotifyPreferredSizeChanged(Control c)
        {
            // The size change is deferred unless the deferrer is running its actions right now, in
            // which case it is applied at once.
            NotifyPreferredSizeChanged(c, !BriveVik.Common.Deferrer.IsRunningActions());
        }

        private static string GetDeferredActionKey(string action, Control c)
        {
            // The key combines the action, the control name and its hash code, so repeated
            // requests for the same control share one entry. That entry is also what
            // RemoveNotifyPreferredSizeChanged looks up.
            return string.Format("{0}_{1}_{2}", action, c.Name, c.GetHashCode());
        }

        public static void NotifyPreferredSizeChanged(Control c, bool deferred)
        {
            if (!c.AutoSize)
                return;

            if (deferred)
            {
                var key = GetDeferredActionKey("InternalNotifyPreferredSizeChanged", c);
                BriveVik.Common.Deferrer.EnqueueDeferredAction(key, () => InternalNotifyPreferredSizeChanged(c));
                return;
            }
            InternalNotifyPreferredSizeChanged(c);
        }

        public static void RemoveNotifyPreferredSizeChanged(Control c)
        {
            var key = GetDeferredActionKey("InternalNotifyPreferredSizeChanged", c);
            BriveVik.Common.Deferrer.RemoveDeferredAction(key);
        }

        private static void InternalNotifyPreferredSizeChanged(Control c)
        {
            // This check is repeated because the control may have been disposed or have stopped
            // auto-sizing before the deferred action runs.
            if (!c.AutoSize || c.IsDisposed)
                return;

            Control cGrow = c;
            // This walks up through auto-sizing ancestors to the outermost one that may also grow,
            // and drawing is suspended there so the whole resize chain repaints once.
            while (cGrow.Parent != null && cGrow.AutoSize)
                cGrow = cGrow.Parent;
            if (cGrow != null)
                RedrawInterruption.SuspendDrawing(cGrow);
            try
            {
                c.Size = c.PreferredSize;
            }
            finally
            {
                if (cGrow != null)
                {
                    RedrawInterruption.ResumeDrawing(cGrow);
                }
            }
        }

        public static bool DefaultDelegateAutoSize(Control c)
        {
            // Only docked children follow the parent's auto-size setting by default.
            return c.Dock != DockStyle.None;
        }

        /// <summary>
        /// Handle when the user changes AutoSize for a composite control.
        /// </summary>
        /// <param name="c">Composite control for which auto size changed.</param>
        /// <param name="delegateToChild">A delegate that returns whether to invoke auto size for a child control of c. Null means all children.</param>
        public static void HandleAutoSizeChanged(Control c, Predicate<Control> delegateToChild)
        {
            foreach (Control child in c.Controls)
            {
                if (delegateToChild == null || delegateToChild.Invoke(child))
                    SetAutoSizeCore(child, c.AutoSize);
            }
        }

        private static void SetAutoSizeCore(Control c, bool b)
        {
            if (c == null)
                return;
            // The mode is set before AutoSize is turned on, so the control both grows and shrinks
            // from the first layout.
            SetAutoSizeMode(c, AutoSizeMode.GrowAndShrink);
            c.AutoSize = b;
        }

        private static void SetAutoSizeMode(Control c, AutoSizeMode am)
        {
            // AutoSizeMode exists only on certain control types, not on Control, so each one that
            // supports it is checked separately.
            System.Windows.Forms.UserControl ctl = c as System.Windows.Forms.UserControl;
            if (ctl != null)
                ctl.AutoSizeMode = am;
            System.Windows.Forms.Panel pnl = c as System.Windows.Forms.Panel;
            if (pnl != null)
                pnl.AutoSizeMode = am;
            System.Windows.Forms.GroupBox grp = c as System.Windows.Forms.GroupBox;
            if (grp != null)
                grp.AutoSizeMode = am;
            System.Windows.Forms.TabPage tabp = c as System.Windows.Forms.TabPage;
            if (tabp != null)
                tabp.AutoSizeMode = am;
            System.Windows.Forms.SplitterPanel splp = c as System.Windows.Forms.SplitterPanel;
            if (splp != null)
                splp.AutoSizeMode = am;
            System.Windows.Forms.Button btn = c as System.Windows.Forms.Button;
            if (btn != null)
                btn.AutoSizeMode = am;
            System.Windows.Forms.ToolStripContentPanel tscp = c as System.Windows.Forms.ToolStripContentPanel;
            if (tscp != null)
                tscp.AutoSizeMode = am;
        }

        /// <summary>
        /// Handle when the user changes AutoSize for a composite control.
        /// </summary>
        /// <param name="c">Composite control for which auto size changed.</param>
        public static void HandleAutoSizeChanged(Control c)
        {
            HandleAutoSizeChanged(c, DefaultDelegateAutoSize);
        }

        /// <summary>
        /// Handle when the user changes AutoSize for a composite control.
        /// </summary>
        /// <param name="c">Composite control for which auto size changed.</param>
        /// <param name="child">The child to set to autosize.</param>
        public static void HandleAutoSizeChanged(Control c, Control child)
        {
            SetAutoSizeCore(child, c.AutoSize);
        }

        /// <summary>
        /// Handle when the user changes AutoSize for a composite control.
        /// </summary>
        /// <param name="c">Composite control for which auto size changed.</param>
        /// <param name="childs">The children to set to autosize.</param>
        public static void HandleAutoSizeChanged(Control c, System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> childs)
        {
            foreach (Control child in childs)
                SetAutoSizeCore(child, c.AutoSize);
        }

        /// <summary>
        /// Retrieve the preferred size as far as can be determined.
        /// </summary>
        public static System.Drawing.Size GetPreferredAutoSize(Control c)
        {
            // A nested call made while a calculation is running returns MinimumSize instead of
            // recursing again.
            if (InPreferredAutoSize > 0)
                return c.MinimumSize;

            InPreferredAutoSize++;
            try
            {
                IMinimumSizeEx sizeEx = c as IMinimumSizeEx;
                // Controls that can report a minimum size without scrollbars use that size in
                // place of PreferredSize.
                if(sizeEx != null)
                    return sizeEx.GetScrollFreeMinimumSize();

                return c.PreferredSize;
            }
            finally
            {
                InPreferredAutoSize--;
            }
        }
    }
}
