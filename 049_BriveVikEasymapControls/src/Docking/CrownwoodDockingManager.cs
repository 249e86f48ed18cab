/*
 * Adapts a Crownwood DockingManager to IDockingManager so callers work only with wrapper types.
 * The constructor subscribes to six library events and Dispose removes the same six. Each private
 * handler wraps the library's Content or window in a new wrapper and raises the matching public
 * event, with this adapter as sender. Operations that take wrappers unwrap them, call the manager
 * and wrap the returned window. Any implementation other than the Crownwood wrappers is rejected
 * with ArgumentException.
 */
using System;
using Crownwood.DotNetMagic.Docking;
using System.ComponentModel;
using System.Xml;

namespace BriveVik.Easymap.Controls.Docking {
    public class CrownwoodDockingManager : IDockingManager, IDisposable {
        /// <summary>
        /// Shared by every wrapper operation and event handler; set once and never replaced.
        /// </summary>
        private DockingManager m_dockingMgr;
        /// <summary>
        /// Built lazily by Contents and then reused, so every caller sees the same collection
        /// wrapper.
        /// </summary>
        private CrownwoodDockingManagerContentCollection m_coll;
        public CrownwoodDockingManager(DockingManager dockingMgr) {
            m_dockingMgr = dockingMgr;
            // These subscriptions give the library manager a reference to this adapter. Dispose
            // must be called to detach them, and the public events keep firing until it is.
            m_dockingMgr.ContentHiding += dockingMgr_ContentHiding;
            m_dockingMgr.ContentHidden += dockingMgr_ContentHidden;
            m_dockingMgr.ContentShown += dockingMgr_ContentShown;
            m_dockingMgr.ContentAutoHideClosed += dockingMgr_ContentAutoHideClosed;
            m_dockingMgr.ContentAutoHideOpening += dockingMgr_ContentAutoHideOpening;
            m_dockingMgr.WindowActivated += dockingMgr_WindowActivated;
        }

        public void Dispose() {
            m_dockingMgr.ContentHiding -= dockingMgr_ContentHiding;
            m_dockingMgr.ContentHidden -= dockingMgr_ContentHidden;
            m_dockingMgr.ContentShown -= dockingMgr_ContentShown;
            m_dockingMgr.ContentAutoHideClosed -= dockingMgr_ContentAutoHideClosed;
            m_dockingMgr.ContentAutoHideOpening -= dockingMgr_ContentAutoHideOpening;
            m_dockingMgr.WindowActivated -= dockingMgr_WindowActivated;
        }


        public DockingManager DockingManager { get { return m_dockingMgr; } }
        public IDockingContentCollection Contents {
            get {
                if (m_coll == null) {
                    m_coll = new CrownwoodDockingManagerContentCollection(m_dockingMgr.Contents);
                }
                return m_coll;
            }
        }

        public void SaveConfigToXml(XmlTextWriter xmlOut) {
            m_dockingMgr.SaveConfigToXml(xmlOut);
        }

        public void LoadConfigFromXml(XmlTextReader xmlIn) {
            m_dockingMgr.LoadConfigFromXml(xmlIn);
        }

        /// <summary>
        /// A null argument, or an IDockingContent not built by this layer, fails the cast and
        /// raises ArgumentException; the three flags go to the library unchanged.
        /// </summary>
        public void HideContent(IDockingContent c, bool record, bool reorder, bool closeOnHide) {
            var content = c as CrownwoodDockingContent;
            if (content == null) {
                throw new ArgumentException();
            }
            m_dockingMgr.HideContent(content.ContentObject, record, reorder, closeOnHide);
        }

        public void ShowContent(IDockingContent c) {
            var content = c as CrownwoodDockingContent;
            if (content == null) {
                throw new ArgumentException();
            }
            m_dockingMgr.ShowContent(content.ContentObject);
        }

        public void ToggleContentAutoHide(IDockingContent c) {
            var content = c as CrownwoodDockingContent;
            if (content == null) {
                throw new ArgumentException();
            }
            m_dockingMgr.ToggleContentAutoHide(content.ContentObject);
        }

        public IDockingContentWindow AddContentToWindowContent(IDockingContent c, IDockingContentWindow w) {
            var content = c as CrownwoodDockingContent;
            if (content == null) {
                throw new ArgumentException();
            }
            var window = w as CrownwoodDockingWindow;
            if (window == null) {
                throw new ArgumentException();
            }
            // The library returns its window, which the cast wraps through
            // CrownwoodDockingWindow's conversion, leaving null as null.
            var co = m_dockingMgr.AddContentToWindowContent(content.ContentObject, window.WindowObject);
            return (CrownwoodDockingWindow)co;
        }

        public IDockingContentWindow AddContentWithState(IDockingContent c, State newState) {
            var content = c as CrownwoodDockingContent;
            if (content == null) {
                throw new ArgumentException();
            }
            var co = m_dockingMgr.AddContentWithState(content.ContentObject, newState);
            return (CrownwoodDockingWindow)co;
        }

        public IDockingContentWindow AddContentToZone(IDockingContent c, IDockingZone z, int index) {
            var content = c as CrownwoodDockingContent;
            if (content == null) {
                throw new ArgumentException();
            }
            var zone = z as CrownwoodDockingZone;
            if (zone == null) {
                throw new ArgumentException();
            }
            var win = m_dockingMgr.AddContentToZone(content.ContentObject, zone.ZoneObject, index);
            // The inner cast requires the returned window to be a WindowContent before it can be
            // wrapped; a null result stays null through both casts.
            return (CrownwoodDockingWindow)(WindowContent)win;
        }

        public event EventHandler<DockingContentCancelEventArgs> ContentHiding;

        /// <summary>
        /// Merges the subscribers' answer into the library's, and the OR lets a handler add
        /// cancellation but never clear it. If the library arrives with Cancel false and a handler
        /// sets args.Cancel true, hiding is cancelled. If it arrives true, it stays true whatever
        /// the handlers do.
        /// </summary>
        private void dockingMgr_ContentHiding(Content c, CancelEventArgs cea) {
            var args = new DockingContentCancelEventArgs(new CrownwoodDockingContent(c));
            if (ContentHiding != null) {
                ContentHiding(this, args);
            }
            cea.Cancel = cea.Cancel || args.Cancel;
        }

        public event EventHandler<DockingContentEventArgs> ContentHidden;

        /// <summary>
        /// Only windows that are WindowContent are passed on; other activated windows are dropped
        /// without raising WindowActivated.
        /// </summary>
        private void dockingMgr_WindowActivated(DockingManager dm, Window wd) {
            var cw = wd as WindowContent;
            if (cw == null) {
                return;
            }
            var args = new DockingWindowEventArgs(new CrownwoodDockingWindow(cw));
            if (WindowActivated != null) {
                WindowActivated(this, args);
            }
        }

        public event EventHandler<DockingWindowEventArgs> WindowActivated;

        /// <summary>
        /// Like the other plain forwarders, this creates a fresh wrapper per call, so subscribers
        /// should compare contents with Equals rather than by reference.
        /// </summary>
        private void dockingMgr_ContentHidden(Content c, EventArgs cea) {
            var args = new DockingContentEventArgs(new CrownwoodDockingContent(c));
            if (ContentHidden != null) {
                ContentHidden(this, args);
            }
        }

        public event EventHandler<DockingContentEventArgs> ContentShown;

        private void dockingMgr_ContentShown(Content c, EventArgs cea) {
            var args = new DockingContentEventArgs(new CrownwoodDockingContent(c));
            if (ContentShown != null) {
                ContentShown(this, args);
            }
        }

        public event EventHandler<DockingContentEventArgs> ContentAutoHideOpening;

        private void dockingMgr_ContentAutoHideOpening(Content c, EventArgs cea) {
            var args = new DockingContentEventArgs(new CrownwoodDockingContent(c));
            if (ContentAutoHideOpening != null) {
                ContentAutoHideOpening(this, args);
            }
        }

        public event EventHandler<DockingContentEventArgs> ContentAutoHideClosed;

        private void dockingMgr_ContentAutoHideClosed(Content c, EventArgs cea) {
            var args = new DockingContentEventArgs(new CrownwoodDockingContent(c));
            if (ContentAutoHideClosed != null) {
                ContentAutoHideClosed(this, args);
            }
        }

        /// <summary>
        /// Two adapters are equal when they wrap the same library manager, even if they were
        /// created separately.
        /// </summary>
        public override bool Equals(object obj) {
            var dm = obj as CrownwoodDockingManager;
            if (dm == null) {
                return false;
            }
            return m_dockingMgr.Equals(dm.m_dockingMgr);
        }
        public override int GetHashCode() {
            return m_dockingMgr.GetHashCode();
        }
    }
}
