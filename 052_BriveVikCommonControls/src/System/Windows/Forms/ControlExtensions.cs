using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    using Point = System.Drawing.Point;
    /// <summary>
    /// Provides extension functions for System.Windows.Forms.Control
    /// </summary>
    public static class ControlExtensions
    {
        private static IEnumerable<Control> GetRecursive(Control.ControlCollection controls)
        {
            // Depth-first pre-order: each control is yielded before its descendants.
            foreach (Control ctrl in controls)
            {
                yield return ctrl;
                foreach(Control c in GetRecursive(ctrl.Controls))
                    yield return c;
            }
        }

        /// <summary>
        /// Enumerates not only the controls in the collection, but all controls contained within.
        /// </summary>
        public static IEnumerable<Control> GetControlsRecursive(this Control control)
        {
            if(control == null)
                throw new System.ArgumentNullException("control");

            return GetRecursive(control.Controls);
        }

        /// <summary>
        /// The object shown by the property grid of a page: the control itself when it is a grid,
        /// else the first grid among its children; null when there is none.
        /// </summary>
        public static object GetPropertyGridSelectedObject(this Control c)
        {
            if (c == null)
                return null;
            foreach (Control ctrl in new[] { c }.Concat(c.GetControlsRecursive()))
            {
                var ownGrid = ctrl as BriveVik.Common.Controls.PropertyEditors.IPropertyGrid;
                if (ownGrid != null)
                    return ownGrid.SelectedObject;
                var grid = ctrl as PropertyGrid;
                if (grid != null)
                    return grid.SelectedObject;
            }
            return null;
        }

        /// <summary>
        /// Retrieves the innermost child control that is located at the specified coordinate.
        /// </summary>
        /// <returns>The innermost child at pt, or null if there is none.</returns>
        public static Control GetChildAtPointRecursive(this Control control, Point pt)
        {
            Control c = control;
            while (true)
            {
                // Each step converts pt into the child's coordinates by subtracting the child's
                // location before going one level deeper.
                Control target = c == null ? null : c.GetChildAtPoint(pt);
                if (target == null)
                {
                    // If the starting control has no child at pt, the result is null and never the
                    // control itself.
                    if (c != control)
                        return c;
                    return null;
                }
                pt.Offset(-target.Location.X, -target.Location.Y);
                c = target;
            }
        }



        /// <summary>
        /// Returns the Control that is currently focused with the keyboard.
        /// 
        /// This is needed since a control can contain container controls which focused controls are displaced from
        /// the main control focus, they won't be visibly indicated (the default focus), and controls like listbox don't draw a focus
        /// rectangle if they have no focus directly.
        /// </summary>
        public static Control FindFocusedControl(this Control control)
        {
            IContainerControl container = control as IContainerControl;
            // Follows ActiveControl through nested containers to the innermost focused control. A
            // container without an active control gives null.
            while (container != null)
            {
                control = container.ActiveControl;
                container = control as IContainerControl;
            }

            return control;
        }

        /// <summary>
        /// Retrieve the on-screen set-visible status of a control.
        /// </summary>
        /// <returns>
        /// True to indicate that c.Visible is set to true, or that c.Visible is set to false but any parent is hidden.
        /// False to indicate that c.Visible and just c.Visible is set to false.
        /// </returns>
        /// <remarks>
        /// Control.Visible is the Visible value required by the programmer; Control.GetVisibleCore can be overridden/overloaded to determine if the control is actually visible.
        /// 
        /// An example would be a ContainerControl: For ContainerControl, GetVisibleCore is overloaded; ContainerControl.Visible is set independant of the parents Visible;
        /// the ContainerControl.GetVisibleCore is implemented as the combined result of this.Visible and this.Parent.GetVisibleCore [which means whether if Visible is on for both.]
        /// 
        /// This function returns the set Visible value, that is what Control.GetVisibleCore does not do.
        /// </remarks>
        public static bool IsSetVisible(this Control c)
        {
            if (c == null)
                throw new System.ArgumentNullException();

            if (c.Visible)
                return true;

            // A control whose visible parent is showing can only be hidden by its own setting, so
            // the internal flag does not need to be read.
            if (c.Parent != null && c.Parent.Visible && !c.Visible)
                return false;

            return GetVisibleStateFlag(c);
        }

        private static System.Reflection.MethodInfo s_GetStateMethod;
        private static bool s_GetStateMethodValid;
        private static System.Reflection.MethodInfo GetMethodInfoGetState()
        {
            // The lookup result is cached even when it is null, so a failed reflection lookup is
            // not retried.
            if (s_GetStateMethodValid)
                return s_GetStateMethod;
            s_GetStateMethodValid = true;
            s_GetStateMethod
                = typeof(Control).GetMethod("GetState", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            return s_GetStateMethod;
        }

        private static bool GetVisibleStateFlag(Control c)
        {
            var mi = GetMethodInfoGetState();
            if (mi == null)
            {
                BriveVik.Common.Logging.TraceHelper.Assert(false);
                return true;
            }
            // This reads the control's internal state bit for its own Visible setting, which
            // Control.Visible does not report when a parent is hidden.
            bool falsePositive = (bool)mi.Invoke(c, new object[] { 2 });
            return falsePositive;
        }

        /// <summary>
        /// Gets whether c is resetting its font
        /// </summary>
        public static bool IsResettingFont(this Control c)
        {
            // This is treated as a font reset when the control is outside a form hierarchy and
            // reports the default font.
            return !c.IsInControlHierarchy() && c.Font == Control.DefaultFont;
        }

        /// <summary>
        /// Returns if a control has been added to a control collection in the system.
        /// </summary>
        /// <returns>True when the nearest container control of c, or c itself if it is one, has a parent form.</returns>
        public static bool IsInControlHierarchy(this Control c)
        {
            if (c == null)
                return false;

            var container = c as ContainerControl;
            if (container != null)
                return container.ParentForm != null;

            return IsInControlHierarchy(c.Parent);
        }

        /// <summary>
        /// Refer to the platform SDK 2008 uxtheme.h C++ system header file to understand the parameters being passed.
        /// 
        /// You can't directly use the platform SDK since it is C++ based and .NET languages can't parse it, that is
        /// why you have to consult the system header file uxtheme.h to find the required parameter strings.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("uxtheme.dll", EntryPoint = "SetWindowTheme", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        static extern int SetWindowTheme(
            /* HWND */ IntPtr hWnd, /* LPCWSTR  */ string appname,
            /* LPCWSTR */ string idlist);

        /// <summary>
        /// Refer to the platform SDK 2008 uxtheme.h C++ system header file to understand the parameters being passed.
        /// 
        /// You can't directly use the platform SDK since it is C++ based and .NET languages can't parse it, that is
        /// why you have to consult the system header file uxtheme.h to find the required parameter strings.
        /// </summary>
        public static void SetWindowTheme(this Control c, string theme, string idList)
        {
            // Without a created handle there is no window to theme, so the call is skipped rather
            // than creating the handle early; a system without uxtheme.dll keeps its own look.
            if (c == null || !c.IsHandleCreated || c.Handle == IntPtr.Zero || Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            SetWindowTheme(c.Handle, theme, idList);
        }

        /// <summary>
        /// Refer to the platform SDK 2008 uxtheme.h C++ system header file to understand the parameters being passed.
        /// 
        /// You can't directly use the platform SDK since it is C++ based and .NET languages can't parse it, that is
        /// why you have to consult the system header file uxtheme.h to find the required parameter strings.
        /// </summary>
        public static void SetWindowTheme(this Control c, string theme)
        {
            c.SetWindowTheme(theme, string.Empty);
        }

        /// <summary>
        /// Place this over window if this window has a known broken Vista theme.
        /// End up using traditional theme for that control.
        /// 
        /// This is required for Label and GroupBox.
        /// </summary>
        public static void DisableWindowTheme(this Control c)
        {
            c.SetWindowTheme(null);
        }

        /// <summary>
        /// Sets the protected DoubleBuffered property of any control, so drawing does not
        /// flicker.
        /// </summary>
        public static void SetDoubleBuffered(this Control c, bool value = true)
        {
            typeof(Control).GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(c, value, null);
        }

        /// <summary>
        /// Changes <paramref name="c"/> appearance to vista style
        /// </summary>
        public static void SetExplorerTheme(this Control c)
        {
            c.SetWindowTheme("explorer");
        }

        private static System.Reflection.FieldInfo s_RequiredScalingFlagsField;
        private static bool s_RequiredScalingFlagsValid;
        private static System.Reflection.FieldInfo GetRequiredScalingFlags()
        {
            if (s_RequiredScalingFlagsValid)
                return s_RequiredScalingFlagsField;
            s_RequiredScalingFlagsValid = true;
            s_RequiredScalingFlagsField = typeof(Control).GetField("requiredScaling",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            return s_RequiredScalingFlagsField;
        }

        /// <summary>
        /// Reads the control's internal requiredScaling flags, for diagnostic purposes.
        /// </summary>
        public static byte DebugGetRequiredScalingFlags(this Control c)
        {
            var requiredScaling = GetRequiredScalingFlags();
            if (requiredScaling == null)
            {
                BriveVik.Common.Logging.TraceHelper.Assert(false);
                return 0;
            }

            // Unboxing requires the field to be stored as a byte. Another field type throws here.
            object o = requiredScaling.GetValue(c);
            return (byte)o;
        }

        public static void SetRequiredScalingFlags(this Control c, byte b)
        {
            var requiredScaling = GetRequiredScalingFlags();
            if (requiredScaling == null)
            {
                BriveVik.Common.Logging.TraceHelper.Assert(false);
                return;
            }
            requiredScaling.SetValue(c, b);
        }
    }
}
