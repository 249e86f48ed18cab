/*
 * Adapts a tab control from the DotNetMagic library to the ITabControl interface. Its pages are
 * wrapped in CrownwoodTabPageWrapper and its page collection in CrownwoodTabCollectionWrapper.
 * Selection, index and tab display settings pass straight through to the wrapped control. Each
 * event hooks the underlying control once, on its first subscription, and then re-raises with this
 * wrapper as sender. The hook stays in place even after every handler has been removed.
 */
using System;
using Crownwood.DotNetMagic.Controls;


namespace BriveVik.Easymap.Controls.Controls
{
    public class CrownwoodTabControlWrapper : ITabControl
    {
        private TabControl m_ctc;
        private CrownwoodTabCollectionWrapper m_collWrapper;
        private TabControlSelectionChangedHandler m_selectionChanged;
        private bool m_selectionHooked;
        private EventHandler m_addTabRequested;
        private bool m_addTabHooked;

        #region Construction and Destruction
        /// <summary>
        /// Every member works on this control, so it must not be null.
        /// </summary>
        public CrownwoodTabControlWrapper(TabControl ctc)
        {
            m_ctc = ctc;
        }

        #endregion

        public TabControl CrownwoodTabControl { get { return m_ctc; } }

        #region ITabControlWrapper Members

        public System.Windows.Forms.Control Control
        {
            get { return this.CrownwoodTabControl; }
        }
        public ITabPage SelectedTab
        {
            get
            {
                // Each read builds a new wrapper around the page that is currently selected.
                if (m_ctc.SelectedTab != null)
                    return new CrownwoodTabPageWrapper(m_ctc.SelectedTab);
                else
                    return null;
            }
            set
            {
                if (value == null)
                {
                    m_ctc.SelectedTab = null;
                    return;
                }
                // Only pages that come from this wrapper type can be selected; any other ITabPage
                // implementation raises ArgumentException.
                CrownwoodTabPageWrapper ctpw = value as CrownwoodTabPageWrapper;

                if (ctpw == null)
                    throw new ArgumentException();

                m_ctc.SelectedTab = ctpw.CrownwoodTabPage;
            }
        }

        public int SelectedIndex { get { return m_ctc.SelectedIndex; } 
            set { m_ctc.SelectedIndex = value; } }

        public ITabPageCollection TabPages
        {
            get
            {
                // The collection wrapper is created on first access and reused after that.
                if (m_collWrapper == null)
                    m_collWrapper = new CrownwoodTabCollectionWrapper(m_ctc.TabPages);
                return m_collWrapper;
            }
        }

        /// <summary>
        /// The new page is not added to the control here; it has to be added through TabPages.
        /// </summary>
        public ITabPage CreatePage()
        {
            return new CrownwoodTabPageWrapper(new TabPage());
        }

        public bool ShowTabs
        {
            // Any mode other than HideAlways counts as showing tabs, so a true result does not
            // mean ShowAlways is set.
            get { return m_ctc.HideTabsMode != HideTabsModes.HideAlways; }
            set
            {
                // Writing maps true to ShowAlways and false to HideAlways, which replaces any
                // other mode that was set earlier.
                if (value)
                    m_ctc.HideTabsMode = HideTabsModes.ShowAlways;
                else
                    m_ctc.HideTabsMode = HideTabsModes.HideAlways;
            }
        }

        public bool ShowAddTab
        {
            get { return m_ctc.ShowAddTab; }
            set { m_ctc.ShowAddTab = value; }
        }

        public event TabControlSelectionChangedHandler SelectionChanged
        {
            add
            {
                // A single handler on the control wraps the old and new pages and passes
                // this wrapper as sender to every added handler.
                if (!m_selectionHooked)
                {
                    m_ctc.SelectionChanged += delegate(TabControl s, TabPage _o, TabPage _n)
                    {
                        // Copying the delegate to a local before the null test stops a concurrent
                        // remove from clearing it between the test and the call.
                        TabControlSelectionChangedHandler handler = m_selectionChanged;
                        if (handler != null)
                            handler(this, new TabControlSelectionChangedArgs(
                                new CrownwoodTabPageWrapper(_o),
                                new CrownwoodTabPageWrapper(_n)));
                    };
                    // The flag stops later subscriptions from attaching a second underlying
                    // handler, which would raise each change twice.
                    m_selectionHooked = true;
                }
                m_selectionChanged += value;
            }
            remove
            {
                m_selectionChanged -= value;
            }
        }

        public event EventHandler AddTabRequested
        {
            add
            {
                // Uses the same once-only hook as SelectionChanged: AddTabPressed is bridged to
                // AddTabRequested with this wrapper as sender, and the control's own event
                // arguments are dropped.
                if (!m_addTabHooked)
                {
                    m_ctc.AddTabPressed += delegate(object s, EventArgs a)
                    {
                        EventHandler handler = m_addTabRequested;
                        if (handler != null)
                            handler(this, EventArgs.Empty);
                    };
                    m_addTabHooked = true;
                }
                m_addTabRequested += value;
            }
            remove
            {
                m_addTabRequested -= value;
            }
        }

        #endregion
    }

}
