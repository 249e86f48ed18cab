/*
 * Keeps an ordered list of components owned by a container and raises ItemAdded and ItemRemoved
 * when items are added, inserted, removed, read from XML or disposed. Items that are containers
 * have their own collection's events subscribed, so a structural change anywhere below bubbles up
 * through every level, with the nested item as sender. BeginInit and EndInit nest a counter; while
 * it is above zero these events are held back unless AlwaysFireStructuralChanges is set, and the
 * owning container gets no child-insert notice. Indexers and the Local lookups see only direct
 * items, while Find and FindByCaption descend into nested containers.
 */
namespace BriveVik.Common.ComponentModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using BriveVik.Common.Logging;
    using BriveVik.Common.Serialization;

    public class LTComponentCollectionGeneric<T> : IEnumerable<T>, IXmlSerializable, ISupportInitialize, IDisposable, ICloneable
              where T : class, ILTComponent
    {
        /// <summary>
        /// Owner of the collection; it is handed to clones, and when it is an LTComponent it
        /// receives a ChildInsertChange notice for every item added outside initialization.
        /// </summary>
        protected ILTComponent m_Container;
        /// <summary>
        /// When true, ItemAdded and ItemRemoved fire even between BeginInit and EndInit.
        /// </summary>
        public bool AlwaysFireStructuralChanges;
        /// <summary>
        /// Nesting depth of BeginInit calls; Initializing is true only while it is above zero.
        /// </summary>
        protected int m_Init;

        protected SerializableList<T> m_liste = new SerializableList<T>();

        public LTComponentCollectionGeneric(ILTComponent container)
        {
            m_Container = container;
        }

        public event ItemAddedEventHandler ItemAdded;

        public event ItemRemovedEventHandler ItemRemoved;

        public virtual T this[int index]
        {
            get
            {
                return this.m_liste[index];
            }
        }

        /// <summary>
        /// Linear scan returning the first item whose Name equals name by ordinal comparison;
        /// deleted items are not skipped, and null or empty names give null.
        /// </summary>
        public virtual T this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }

                foreach (var t in m_liste)
                {
                    if (t.Name == name)
                    {
                        return t;
                    }
                }

                return null;
            }
        }

        // Update data structure
        public virtual void Add(T node)
        {
            this.m_liste.Add(node);
            this.AttachItem(node);
            // The reported index is the new last position, read after the add.
            this.FireItemAdded(node, this.m_liste.Count - 1);
        }

        // inserting a node into the list at the position affected.
        public virtual void InsertAt(int index, T node)
        {
            this.m_liste.Insert(index, node);
            this.AttachItem(node);
            this.FireItemAdded(node, index);
        }

        public virtual bool Remove(T node)
        {
            // The index must be read before removal, because afterwards the item is no longer
            // found; it is reported as the item's former position. Only the first occurrence is
            // removed.
            var nLastIndex = this.m_liste.IndexOf(node);
            var success = this.m_liste.Remove(node);
            if (success)
            {
                this.DetachItem(node);
                this.FireItemRemoved(node, nLastIndex);
            }

            return success;
        }

        /// <summary>
        /// Only positions are exchanged, so no attach, detach or events happen. Passing the same
        /// node twice leaves the list as it is and returns true.
        /// </summary>
        public bool Swap(T node1, T node2)
        {
            var i1 = this.m_liste.IndexOf(node1);
            var i2 = this.m_liste.IndexOf(node2);
            if (i1 < 0 || i2 < 0)
            {
                return false;
            }

            var o = this.m_liste[i1];
            this.m_liste[i1] = this.m_liste[i2];
            this.m_liste[i2] = o;

            return true;
        }

        public bool Contains(T node)
        {
            return this.m_liste.Contains(node);
        }

        public virtual bool Contains(string name)
        {
            return this[name] != null;
        }

        public int IndexOf(T node)
        {
            return this.m_liste.IndexOf(node);
        }

        public virtual int IndexOf(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return -1;
            }

            var item = this[name];
            if (item != null)
            {
                return this.m_liste.IndexOf(item);
            }

            return -1;
        }

        public int Count => this.m_liste.Count;

        public int Capacity
        {
            get
            {
                return this.m_liste.Capacity;
            }

            set
            {
                this.m_liste.Capacity = value;
            }
        }

        public virtual void Clear()
        {
            // Removing from the end keeps the indices of the items still to visit unchanged, and
            // going through Remove detaches each item and raises ItemRemoved.
            for (var j = this.Count - 1; j >= 0; j--)
            {
                var x = this[j];
                this.Remove(x);
            }

            this.m_liste.Clear();
        }

        /// <summary>
        /// Only items that are containers are wired up, so that adds and removes in their own
        /// collections are re-raised here.
        /// </summary>
        protected virtual void AttachItem(T c)
        {
            var container = c as ILTContainer;
            if (container != null)
            {
                container.Items.ItemAdded += this.OnItemAdded;
                container.Items.ItemRemoved += this.OnItemRemoved;
            }
        }

        protected virtual void DetachItem(T c)
        {
            var container = c as ILTContainer;
            if (container != null && container.Items != null)
            {
                container.Items.ItemAdded -= this.OnItemAdded;
                container.Items.ItemRemoved -= this.OnItemRemoved;
            }
        }

        /// <summary>
        /// The sender is the nested item, and the cast gives null if it is not a T. The index is
        /// its position in the nested collection, not in this one.
        /// </summary>
        protected void OnItemRemoved(object sender, ItemRemovedEventArgs e)
        {
            this.FireItemRemoved(sender as T, e.Index);
        }

        protected void FireItemRemoved(T component, int nLastIndex)
        {
            // ItemRemoved is gated by initialization, but the component's RemoveChange below is
            // raised in every case.
            if (this.ItemRemoved != null)
            {
                if (!this.Initializing || this.AlwaysFireStructuralChanges)
                {
                    this.ItemRemoved(
                        component,
                        new ItemRemovedEventArgs(component, nLastIndex));
                }
            }

            (component as LTComponent)?.RaiseChangedExternal(ChangeCategory.RemoveChange);
        }

        protected void OnItemAdded(object sender, ItemAddedEventArgs e)
        {
            this.FireItemAdded(sender as T, e.Index);
        }

        /// <summary>
        /// Example: during BeginInit with AlwaysFireStructuralChanges set, ItemAdded and
        /// InsertChange still fire, but the container's ChildInsertChange does not, because that
        /// check ignores the flag.
        /// </summary>
        protected void FireItemAdded(T component, int nIndex)
        {
            var lTComponent = component as LTComponent;
            if (!this.Initializing || this.AlwaysFireStructuralChanges)
            {
                if (this.ItemAdded != null)
                {
                    this.ItemAdded(
                        component,
                        new ItemAddedEventArgs(lTComponent, nIndex));
                }

                lTComponent?.RaiseChangedExternal(ChangeCategory.InsertChange);
            }

            lTComponent = this.m_Container as LTComponent;
            if (lTComponent != null && !this.Initializing)
            {
                var args = new LTComponentInsertChildEventArgs(component);
                lTComponent.RaiseChangedExternal(args);
            }
        }

        /// <summary>
        /// Depth-first search that tests an item's name before searching inside it. Deleted items
        /// and their whole subtrees are skipped. The return type is ILTComponent because a nested
        /// match need not be a T.
        /// </summary>
        public ILTComponent Find(string name)
        {
            foreach (ILTComponent t in this)
            {
                if (!t.Deleted)
                {
                    if (t.Name == name)
                    {
                        return t;
                    }

                    if (t is ILTContainer)
                    {
                        var container = (ILTContainer)t;
                        var found = container.Items.Find(name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }

            return null;
        }

        public T FindLocal(string name)
        {
            return this[name];
        }

        /// <summary>
        /// Same walk as Find, but captions are compared ignoring case under the invariant culture.
        /// </summary>
        public ILTComponent FindByCaption(string caption)
        {
            foreach (ILTComponent t in this)
            {
                if (!t.Deleted)
                {
                    if (string.Compare(t.Caption, caption, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        return t;
                    }

                    if (t is ILTContainer)
                    {
                        var container = (ILTContainer)t;
                        var found = container.Items.FindByCaption(caption);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }

            return null;
        }

        public T FindByCaptionLocal(string caption)
        {
            foreach (T t in this)
            {
                if (!t.Deleted && string.Compare(t.Caption, caption, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return t;
                }
            }

            return null;
        }

        // does a search against the entire collection and returns all elements derived from base type.
        public T[] FindByTypeLocal(Type t)
        {
            // Only direct items are examined. Matching goes through MatchType, so subclasses and
            // implemented interfaces count.
            var list = new List<T>();
            foreach (T o in this)
            {
                if (!o.Deleted && LTComponentHelper.MatchType(o.GetType(), t))
                {
                    list.Add(o);
                }
            }

            return list.ToArray();
        }

        // return the data as an array:
        public virtual T[] ToArray()
        {
            return this.m_liste.ToArray();
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return this.m_liste.GetEnumerator();
        }

        public IEnumerator GetEnumerator()
        {
            return this.m_liste.GetEnumerator();
        }

        // Implement IXmlSerializable interface methods
        public XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            this.m_liste.ReadXml(reader);
            // After the list is filled, every item is attached and reported in list order with its
            // index, just as Add would do.
            for (var j = 0; j < this.m_liste.Count; j++)
            {
                var node = this.m_liste[j];
                this.AttachItem(node);
                this.FireItemAdded(node, j);
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            this.m_liste.WriteXml(writer);
        }

        public void BeginInit()
        {
            // Calls may nest and must be balanced by EndInit.
            this.m_Init++;
        }

        public void EndInit()
        {
            this.m_Init--;
            // An unbalanced EndInit drives the counter below zero; Initializing then stays false.
            TraceHelper.Assert(this.m_Init >= 0, false);
        }

        protected bool Initializing => this.m_Init > 0;

        public virtual void Dispose()
        {
            // Items go in reverse order. ItemRemoved is raised before the node is disposed, so
            // handlers still see a live component.
            for (var j = this.m_liste.Count - 1; j >= 0; j--)
            {
                var node = this.m_liste[j];
                this.DetachItem(node);
                this.FireItemRemoved(node, j);
                node.Dispose();
            }

            this.m_liste.Clear();

            // Dropping the handlers after the removals lets subscribers see every removal, but
            // nothing after Dispose.
            this.ItemAdded = null;
            this.ItemRemoved = null;

            this.m_Container = null;
        }

        public virtual object Clone()
        {
            // Shallow copy: it holds the same item instances and owner. Items are not attached, so
            // nested events are not wired, and neither the init depth nor
            // AlwaysFireStructuralChanges is copied.
            var ret = new LTComponentCollectionGeneric<T>(this.m_Container);
            ret.m_liste.AddRange(this.m_liste);
            return ret;
        }
    }
}
