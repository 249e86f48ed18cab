/*
 * Presents one Crownwood docking Content through the IDockingContent interface. Every property and
 * BringToFront forward straight to the wrapped object, which is fixed at construction and never
 * null. Wrappers are created afresh wherever a Content is handed out, so Equals and GetHashCode
 * delegate to the wrapped Content. That makes two wrappers of the same Content count as one in
 * comparisons and hash sets.
 */
using System;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;

namespace BriveVik.Easymap.Controls.Docking {
    public class CrownwoodDockingContent : IDockingContent {
        /// <summary>
        /// Set once by the constructor; every member reads through it, so it must not be null.
        /// </summary>
        private Content m_content = null;
        public CrownwoodDockingContent(Content content) {
            if (content == null) {
                throw new ArgumentNullException();
            }
            m_content = content;
        }

        public Content ContentObject { get { return m_content; } }

        public bool Visible { get { return m_content.Visible; } }
        public string UniqueName {
            get {
                return m_content.UniqueName;
            }
            set {
                m_content.UniqueName = value;
            }
        }

        public string Title {
            get {
                return m_content.Title;
            }
            set {
                m_content.Title = value;
            }
        }

        public string FullTitle {
            get {
                return m_content.FullTitle;
            }
            set {
                m_content.FullTitle = value;
            }
        }

        public System.Drawing.Size FloatingSize {
            get {
                return m_content.FloatingSize;
            }
            set {
                m_content.FloatingSize = value;
            }
        }

        public System.Drawing.Size DisplaySize {
            get {
                return m_content.DisplaySize;
            }
            set {
                m_content.DisplaySize = value;
            }
        }

        public System.Drawing.Size AutoHideSize {
            get {
                return m_content.AutoHideSize;
            }
            set {
                m_content.AutoHideSize = value;
            }
        }

        public bool IsAutoHidden {
            get {
                return m_content.IsAutoHidden;
            }
        }

        public bool IsDocked {
            get {
                return m_content.IsDocked;
            }
        }

        public Control Control {
            get {
                // Yields null when the library's value is not a Windows Forms Control, rather than
                // throwing.
                return m_content.Control as Control;
            }
            set {
                m_content.Control = value;
            }
        }

        public System.Drawing.Icon Icon {
            get {
                return m_content.Icon;
            }
            set {
                m_content.Icon = value;
            }
        }

        public IDockingContentWindow ParentWindowContent {
            // The cast runs through CrownwoodDockingWindow's implicit conversion, so a null parent
            // gives null rather than a wrapper.
            get { return (CrownwoodDockingWindow)m_content.ParentWindowContent; }
        }

        public void BringToFront() {
            m_content.BringToFront();
        }

        /// <summary>
        /// Lets library calls that return a Content be cast straight to the wrapper; null maps to
        /// null, so absent content needs no check before the cast.
        /// </summary>
        public static implicit operator CrownwoodDockingContent(Content content) {
            if (content != null) {
                return new CrownwoodDockingContent(content);
            }
            return null;
        }

        /// <summary>
        /// Equality is by wrapped Content, so a wrapper made for an event equals one taken from the
        /// collection for the same pane; null and non-wrapper objects are never equal.
        /// </summary>
        public override bool Equals(object obj) {
            var content = obj as CrownwoodDockingContent;
            if (content == null) {
                return false;
            }
            return m_content.Equals(content.ContentObject);
        }

        public override int GetHashCode() {
            return m_content.GetHashCode();
        }
    }
}
