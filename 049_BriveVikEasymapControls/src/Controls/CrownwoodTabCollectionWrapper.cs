/*
 * Adapts a Crownwood DotNetMagic tab page collection and its pages to ITabPageCollection and
 * ITabPage by forwarding every call to the wrapped objects. Reads, meaning the indexers,
 * enumeration and CopyTo, wrap each page in a new CrownwoodTabPageWrapper. Writes and lookups
 * unwrap the page through CrownwoodTabPage, so they work only with wrappers from this file. The
 * file also holds the immutable selection-change event arguments and an extension that finds a tab
 * page by its hosted control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Easymap.Controls.Controls;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Easymap.Controls.Controls
{
    class CrownwoodTabCollectionWrapper : ITabPageCollection
    {
        /// <summary>
        /// The wrapped collection, which holds all state; this class keeps no copy of the pages.
        /// </summary>
        private Crownwood.DotNetMagic.Controls.TabPageCollection m_ctpc;

        public CrownwoodTabCollectionWrapper(Crownwood.DotNetMagic.Controls.TabPageCollection ctpc)
        {
            this.m_ctpc = ctpc;
        }

        public ITabPage this[int index]
        {
            get
            {
                // Every read builds a new wrapper, so two reads of one index give different
                // objects. Compare pages through Contains, IndexOf or CrownwoodTabPage, not by
                // reference.
                return new CrownwoodTabPageWrapper(m_ctpc[index]);
            }
            set
            {
                // Replacing a page by index is refused; use RemoveAt followed by Insert.
                throw new NotSupportedException();
            }
        }

        public ITabPage this[string name]
        {
            get
            {
                Crownwood.DotNetMagic.Controls.TabPage p = m_ctpc[name];
                // An unknown name yields null rather than a wrapper around null.
                if (p == null)
                    return null;
                return new CrownwoodTabPageWrapper(p);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public int Count
        {
            get { return m_ctpc.Count; }
        }

        /// <summary>
        /// Reports false because Add, Insert, Remove and Clear change the wrapped
        /// collection. Only the indexer setters reject writes.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(ITabPage item)
        {
            // Any other ITabPage implementation, and null, throws ArgumentException, because only
            // a wrapper can give the underlying Crownwood page.
            CrownwoodTabPageWrapper ctpw = item as CrownwoodTabPageWrapper;
            if (ctpw == null)
                throw new ArgumentException();
            m_ctpc.Add(ctpw.CrownwoodTabPage);
        }

        public void Clear()
        {
            m_ctpc.Clear();
        }

        public bool Contains(ITabPage item)
        {
            // Unlike Add, a foreign or null item answers false instead of throwing.
            CrownwoodTabPageWrapper ctpw = item as CrownwoodTabPageWrapper;
            if (ctpw == null)
                return false;
            return m_ctpc.Contains(ctpw.CrownwoodTabPage);
        }

        public void CopyTo(ITabPage[] array, int arrayIndex)
        {
            // Fills Count consecutive slots from arrayIndex onward. If the array is too short,
            // IndexOutOfRangeException is thrown after the earlier slots are already written.
            foreach (Crownwood.DotNetMagic.Controls.TabPage p in m_ctpc)
            {
                array[arrayIndex++] = new CrownwoodTabPageWrapper(p);
            }
        }

        public IEnumerator<ITabPage> GetEnumerator()
        {
            foreach (Crownwood.DotNetMagic.Controls.TabPage p in m_ctpc)
            {
                yield return new CrownwoodTabPageWrapper(p);
            }
        }

        public int IndexOf(ITabPage item)
        {
            CrownwoodTabPageWrapper ctpw = item as CrownwoodTabPageWrapper;
            // A foreign or null item gives -1, the IList value for "not found".
            if (ctpw == null)
                return -1;
            return m_ctpc.IndexOf(ctpw.CrownwoodTabPage);
        }

        public void Insert(int index, ITabPage item)
        {
            CrownwoodTabPageWrapper ctpw = item as CrownwoodTabPageWrapper;
            if (ctpw == null)
                throw new ArgumentException();
            m_ctpc.Insert(index, ctpw.CrownwoodTabPage);
        }

        public bool Remove(ITabPage item)
        {
            CrownwoodTabPageWrapper ctpw = item as CrownwoodTabPageWrapper;
            // Remove throws for a foreign item where Contains returns false. The Contains check
            // makes an absent page return false.
            if (ctpw == null)
                throw new ArgumentException();
            if (!m_ctpc.Contains(ctpw.CrownwoodTabPage))
                return false;
            m_ctpc.Remove(ctpw.CrownwoodTabPage);
            return true;
        }

        public void RemoveAt(int index)
        {
            m_ctpc.RemoveAt(index);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator forwards to the generic one, so both wrap pages the same
            // way.
            return ((IEnumerable<ITabPage>)this).GetEnumerator();
        }

    }

    /// <summary>
    /// A thin pass-through around one Crownwood page. CrownwoodTabPage exposes that page so the
    /// collection wrapper can unwrap items.
    /// </summary>
    public class CrownwoodTabPageWrapper : ITabPage
    {
        private Crownwood.DotNetMagic.Controls.TabPage m_ctp;

        public Crownwood.DotNetMagic.Controls.TabPage CrownwoodTabPage
        {
            get { return m_ctp; }
        }

        public CrownwoodTabPageWrapper(Crownwood.DotNetMagic.Controls.TabPage ctp)
        {
            this.m_ctp = ctp;
        }

        public System.Windows.Forms.Control Control
        {
            get { return m_ctp.Control; }
            set { m_ctp.Control = value; }
        }

        public string Name
        {
            get
            {
                return m_ctp.Name;
            }
            set
            {
                m_ctp.Name = value;
            }
        }

        public string Title
        {
            get { return m_ctp.Title; }
            set { m_ctp.Title = value; }
        }

        public BriveVik.Drawing.IImage Image
        {
            // Each get and set converts between GDI and IImage through the FromGDI and ToGDI
            // extensions.
            get { return m_ctp.Image.FromGDI(); }
            set { m_ctp.Image = value.ToGDI(); }
        }

        public bool Selected
        {
            get { return m_ctp.Selected; }
            set { m_ctp.Selected = value; }
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (m_ctp == null)
                return;
            // Removing the child controls first keeps them out of the page's disposal, so the
            // hosted control outlives the page.
            m_ctp.Controls.Clear();
            m_ctp.Dispose();
        }

        #endregion
    }

    /// <summary>
    /// Both pages are set only in the constructor, because the setters are private.
    /// </summary>
    public class TabControlSelectionChangedArgs
    {
        public TabControlSelectionChangedArgs(ITabPage oldPage, ITabPage newPage)
        {
            OldPage = oldPage;
            NewPage = newPage;
        }

        public ITabPage OldPage { get; private set; }

        public ITabPage NewPage { get; private set; }
    }

    public static class CrownwoodTabControlWrapperExtensions
    {
        public static ITabPage TabPageFromControl(this ITabControl tabControl, System.Windows.Forms.Control c)
        {
            // Returns the first page whose Control is the same instance as c, or null if none
            // matches. It scans the pages in order.
            return tabControl.TabPages.Where(_tp => _tp.Control == c).FirstOrDefault();
        }
    }
}
