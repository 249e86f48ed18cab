/*
 * Wraps a Crownwood WindowContent for IDockingContentWindow, and that window is itself the Windows
 * Forms control returned by Control. Parent zone, current content and contents come back through
 * the zone and content wrappers' conversions. Equality follows the wrapped window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;

namespace BriveVik.Easymap.Controls.Docking {
    public class CrownwoodDockingWindow : IDockingContentWindow {
        private WindowContent m_windowContent = null;
        public CrownwoodDockingWindow(WindowContent windowContent) {
            if (windowContent == null) {
                throw new ArgumentNullException();
            }
            m_windowContent = windowContent;
        }
        public static implicit operator CrownwoodDockingWindow(WindowContent windowContent) {
            if (windowContent != null) {
                return new CrownwoodDockingWindow(windowContent);
            }
            return null;
        }

        public Control Control { get { return m_windowContent; } }

        public WindowContent WindowObject { get { return m_windowContent; } }

        public System.Collections.ICollection WindowDetails {
            get {
                // Falls back to null when the wrapped object is not a Window, and AutoMaximize
                // below then does nothing.
                var window = m_windowContent as Window;
                return window?.WindowDetails;
            }
        }

        public void AutoMaximize(bool force) {
            var window = m_windowContent as Window;
            window?.AutoMaximize(force);
        }

        public IDockingZone ParentZone {
            // Casts straight to Window, then converts the zone; a null ParentZone gives null.
            get { return (CrownwoodDockingZone)((Window)m_windowContent).ParentZone; }
        }

        public IDockingContent CurrentContent {
            get { return (CrownwoodDockingContent)m_windowContent.CurrentContent; }
        }

        /// <summary>
        /// Yields lazily, creating a new wrapper for each Content in the window's current list.
        /// </summary>
        public IEnumerable<IDockingContent> Contents {
            get {
                foreach (Content c in m_windowContent.Contents) {
                    yield return (CrownwoodDockingContent)c;
                }
            }
        }

        public override bool Equals(object obj) {
            var window = obj as CrownwoodDockingWindow;
            if (window == null) {
                return false;
            }
            return WindowObject.Equals(window.WindowObject);
        }

        public override int GetHashCode() {
            return WindowObject.GetHashCode();
        }
    }
}
