/*
 * Exposes the library manager's content collection as a list of IDockingContent. Reads wrap each
 * Content in a new CrownwoodDockingContent. Writes accept only those wrappers and pass their
 * Content to the library. Add, Remove and RemoveAt change the underlying collection, while Clear,
 * Insert and the indexer setter throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;

namespace BriveVik.Easymap.Controls.Docking {
    public class CrownwoodDockingManagerContentCollection : IDockingContentCollection, IList<IDockingContent> {
        private ManagerContentCollection m_contents;
        public CrownwoodDockingManagerContentCollection(ManagerContentCollection contents) {
            if (contents == null) {
                throw new ArgumentNullException();
            }
            m_contents = contents;
        }

        public IDockingContent this[int index] {
            // The library collection checks the index range; the cast wraps the Content found
            // there.
            get { return (CrownwoodDockingContent)m_contents[index]; }
            set { throw new NotSupportedException(); }
        }
        public int Count { get { return m_contents.Count; } }

        public bool IsReadOnly { get { return true; } }

        /// <summary>
        /// This is an iterator, so the library's Copy is taken on the first MoveNext and then
        /// wrapped item by item.
        /// </summary>
        public IEnumerable<IDockingContent> Copy() {
            var c = m_contents.Copy();
            foreach (Content cc in c) {
                yield return (CrownwoodDockingContent)cc;
            }
        }

        public void Add(IDockingContent item) {
            var ccc = item as CrownwoodDockingContent;
            if (ccc == null) {
                throw new ArgumentException();
            }
            m_contents.Add(ccc.ContentObject);
        }

        /// <summary>
        /// The library creates the Content for the given control, and the result comes back
        /// wrapped.
        /// </summary>
        public IDockingContent Add(Control c) {
            return (CrownwoodDockingContent)m_contents.Add(c);
        }

        public void Clear() {
            throw new NotSupportedException();
        }

        public bool Contains(IDockingContent item) {
            var ccc = item as CrownwoodDockingContent;
            if (ccc == null) {
                return false;
            }
            return m_contents.Contains(ccc.ContentObject);
        }

        /// <summary>
        /// Walks the snapshot enumerator; if the array lacks room for Count items after arrayIndex,
        /// the write past its end throws.
        /// </summary>
        public void CopyTo(IDockingContent[] array, int arrayIndex) {
            foreach (var item in this) {
                array[arrayIndex++] = item;
            }
        }

        public IEnumerator<IDockingContent> GetEnumerator() {
            // ToArray snapshots the contents on the first MoveNext, so callers can show, hide or
            // remove content while looping without disturbing the enumeration.
            foreach (Content c in m_contents.Cast<Content>().ToArray()) {
                yield return new CrownwoodDockingContent(c);
            }
        }

        public int IndexOf(IDockingContent item) {
            var ccc = item as CrownwoodDockingContent;
            if (ccc != null) {
                return m_contents.IndexOf(ccc.ContentObject);
            }
            return -1;
        }

        public void Insert(int index, IDockingContent item) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The Contains check lets Remove report false for absent or foreign items instead of
        /// calling the library.
        /// </summary>
        public bool Remove(IDockingContent item) {
            var ccc = item as CrownwoodDockingContent;
            if (ccc == null) {
                return false;
            }
            if (!m_contents.Contains(ccc.ContentObject)) {
                return false;
            }
            m_contents.Remove(ccc.ContentObject);
            return true;
        }

        public void RemoveAt(int index) {
            m_contents.RemoveAt(index);
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
