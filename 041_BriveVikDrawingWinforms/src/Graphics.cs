/*
 * Hands out Graphics objects for the whole screen and keeps a weak reference to a current window.
 * Desktop creates screen graphics from window handle zero. DesktopGraphics wraps one such object
 * set to pixel units. ScreenGraphics keeps a single, lazily made DesktopGraphics and serves it as
 * a measurement source shared by all callers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PointF = BriveVik.Drawing.PointF;
using Rectangle = BriveVik.Drawing.Rectangle;
using SizeF = BriveVik.Drawing.SizeF;

namespace BriveVik.Drawing.Winforms
{
    public static class Desktop
    {
        /// <summary>
        /// A weak reference does not stop the window from being collected; once it has been, the
        /// getter returns null.
        /// </summary>
        private static WeakReference<IWin32Window> m_CurrentWindow;

        [System.ComponentModel.Description("Release the Graphics-object after Use!")]
        public static IGraphics GetGraphics()
        {
            var factory = WinformsFactory.Default;
            // Window handle zero gives the graphics of the whole screen, as the desktop window's
            // handle does; GetDesktopWindow (user32) does not exist under Mono.
            return factory.CreateGraphicsFromHwnd(IntPtr.Zero);
        }

        /// <summary>
        /// Each call makes a new System.Drawing.Graphics for the screen, and the caller is the one
        /// to dispose it.
        /// </summary>
        public static Graphics GetWFGraphics()
        {
            return Graphics.FromHwnd(IntPtr.Zero);
        }

        public static IWin32Window CurrentWindow
        {
            get
            {
                IWin32Window win = null;
                m_CurrentWindow?.TryGetTarget(out win);
                return win;
            }

            set
            {
                // A hidden control is ignored and the previous window stays current. If reading
                // Visible throws, the exception is swallowed and the value is stored anyway.
                if (value is Control ctrl)
                {
                    try
                    {
                        if (ctrl.Visible == false)
                        {
                            return;
                        }
                    }
                    catch
                    {
                    }
                }

                m_CurrentWindow = new WeakReference<IWin32Window>(value);
            }
        }
    }

    internal class DesktopGraphics
    {
        protected internal IGraphics m_g;

        public DesktopGraphics()
        {
            m_g = Desktop.GetGraphics();

            m_g.PageUnit = GraphicsUnit.Pixel;
        }
    }

    public class ScreenGraphics : IMeasurementGraphicsSource
    {
        private static DesktopGraphics s_dg = null;
        public static ScreenGraphics Instance { get; private set; } = new ScreenGraphics();

        private ScreenGraphics()
        {
        }

        public IGraphics CreateGraphics()
        {
            // Created on the first call; every later call returns the same IGraphics.
            // ReleaseGraphics does nothing, so that one object stays in use for all callers.
            if (s_dg == null)
            {
                s_dg = new DesktopGraphics();
            }

            return s_dg.m_g;
        }

        public void ReleaseGraphics(IGraphics g)
        {
        }
    }
}
