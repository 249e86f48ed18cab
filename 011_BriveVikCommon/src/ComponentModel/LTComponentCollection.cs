/*
 * Keeps an ordered list of ILTComponent children for a container object and turns each structural
 * change into notifications. Add, InsertAt, Remove, RemoveAt and MoveTo change the inner
 * SerializableList, then call AttachItem or DetachItem and a Fire method that raises ItemAdded,
 * ItemRemoved or ItemMoved and calls RaiseChangedExternal on the component and on the owning
 * container. When AttachChildEvents is set, the collection subscribes to the collections of nested
 * containers, so their structural events are raised again at this level. A BeginInit/EndInit
 * counter holds most notifications back unless AlwaysFireStructuralChanges is set. Beside it sit a
 * listener that passes Changed notifications on, a name comparer, change event args with category
 * helpers, and a swap-by-order extension.
 */
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Logging;
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Common.ComponentModel
{
    /// <summary>
    /// Subscribes to one component's Changed event and fires each notification again, with the same
    /// sender and args, through its own Changed field.
    /// </summary>
    public class WeakChangedListener
    {
        ILTComponent m_component = null;

        public WeakEvent<LTComponentChangedEventHandler> Changed = new WeakEvent<LTComponentChangedEventHandler>();

        public WeakChangedListener(ILTComponent c)
        {
            // With a null component nothing is subscribed, Component stays null and Changed never
            // fires.
            if (c != null)
            {
                c.Changed += c_Changed;
                m_component = c;
            }
        }

        void c_Changed(object sender, LTComponentChangedEventArgs e)
        {
            // Changed is a public field, so callers can set it to null; the check skips the relay
            // in that case.
            if (Changed != null)
            {
                Changed.Fire(sender, e);
            }
        }

        public ILTComponent Component
        {
            get
            {
                return m_component;
            }
        }
    }

    /// <summary>
    /// Treats components as equal by Name alone; a null component and a component with a null Name
    /// count as equal to each other.
    /// </summary>
    public class LTComponentByNameComparer : IEqualityComparer<ILTComponent>
    {

        public static LTComponentByNameComparer Instance =
            new LTComponentByNameComparer();

        public bool Equals(ILTComponent x, ILTComponent y)
        {
            // True when exactly one side has no usable name, e.g. x named "A" and y null, so they
            // differ.
            if ((x == null || x.Name == null) ^ (y == null || y.Name == null))
                return false;
            else if (x == null || x.Name == null && (y == null || y.Name == null))
                return true;
            else
                return x.Name.Equals(y.Name);
        }

        public int GetHashCode(ILTComponent obj)
        {
            // Every nameless component hashes to 0, which matches Equals treating all of them as
            // equal.
            if (obj == null || obj.Name == null)
                return 0;
            else
                return obj.Name.GetHashCode();
        }
    }

    public class LTComponentChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Empty and AllChanged are shared instances, and Category has a setter, so setting it on
        /// one of them changes it for every holder.
        /// </summary>
        public static LTComponentChangedEventArgs Empty =
            new LTComponentChangedEventArgs(ChangeCategory.NothingChanged);
        public static LTComponentChangedEventArgs AllChanged =
            new LTComponentChangedEventArgs(ChangeCategory.AllChanged);

        private ChangeCategory m_category;

        public ChangeCategory Category
        {
            get { return m_category; }
            set { m_category = value; }
        }

        public LTComponentChangedEventArgs(ChangeCategory category)
        {
            m_category = category;
        }

        /// <summary>
        /// The older names of the change categories, for testing Category.
        /// </summary>
        public static class LTComponentChanges
        {
            public const ChangeCategory Caption = ChangeCategory.CaptionChanged;
            public const ChangeCategory Visible = ChangeCategory.VisibilityChanged;
            public const ChangeCategory Selected = ChangeCategory.SelectionChanged;
            public const ChangeCategory Icon = ChangeCategory.IconChanged;
        }
    }

    public static class LTComponentChangedEventArgsExtensions
    {
        /// <summary>
        /// Asserts that every ChildInsertChange bit is set in Category, then returns the Tag of the
        /// insert-child args; args of any other type give null.
        /// </summary>
        public static object GetInsertedChild(this LTComponentChangedEventArgs args)
        {
            TraceHelper.Assert((args.Category & ChangeCategory.ChildInsertChange) ==
                ChangeCategory.ChildInsertChange);
            LTComponentInsertChildEventArgs a = args as LTComponentInsertChildEventArgs;
            return a?.Tag;
        }

        public static string GetChangedProperty(this LTComponentChangedEventArgs args)
        {
            // Category is a flag set, so all PropertyChanged bits must be present; args of any
            // other category return null without a cast.
            if ((args.Category & ChangeCategory.PropertyChanged) !=
                ChangeCategory.PropertyChanged)
            {
                return null;
            }
            LTComponentPropertyChangedEventArgs a = args as LTComponentPropertyChangedEventArgs;
            return a?.PropertyName;
        }
    }

    public class LTComponentCollection : System.Collections.IEnumerable,
         IXmlSerializable, ISupportInitialize, IDisposable, ICloneable, IEnumerable<ILTComponent>
    {
        /// <summary>
        /// Carries one removal from BeforeRemove to AfterRemove; LastIndex is the position before
        /// removal, and Removed is set between the two hooks.
        /// </summary>
        protected class RemoveArgs
        {
            public RemoveArgs(ILTComponent component, int nLastIndex)
            {
                Component = component;
                LastIndex = nLastIndex;
            }

            public ILTComponent Component { get; set; }
            public int LastIndex { get; set; }
            public bool Removed { get; set; }
        }

        /// <summary>
        /// Holds the container only if it implements ILTComponent, otherwise null; Dispose also
        /// sets it to null, after which FindByType and Clone throw.
        /// </summary>
        protected ILTComponent m_Container;
        /// <summary>
        /// Decides whether AttachItem and DetachItem subscribe to the collections of nested
        /// containers.
        /// </summary>
        protected bool AttachChildEvents;
        /// <summary>
        /// When true, the ItemAdded, ItemRemoved and ItemMoved events still fire while BeginInit is
        /// in effect.
        /// </summary>
        public bool AlwaysFireStructuralChanges;
        /// <summary>
        /// Nesting depth of BeginInit calls; any value above zero means Initializing.
        /// </summary>
        protected int m_Init;

        public LTComponentCollection(object container) : this(container, true)
        { }

        public LTComponentCollection(object container, bool attachChildEvents)
        {
            AttachChildEvents = attachChildEvents;
            m_Container = container as ILTComponent;
        }

        protected SerializableList<ILTComponent> m_liste =
            new SerializableList<ILTComponent>();

        public event ItemAddedEventHandler ItemAdded;
        public event ItemRemovedEventHandler ItemRemoved;
        public event ItemMovedEventHandler ItemMoved;

        public virtual ILTComponent this[int index]
        {
            get
            {
                return m_liste[index];
            }
        }

        /// <summary>
        /// Linear search that returns the first exact, case-sensitive Name match, including
        /// components marked Deleted; returns null when none matches.
        /// </summary>
        public virtual ILTComponent this[string Name]
        {
            get
            {
                foreach (ILTComponent c in m_liste)
                {
                    if (c.Name == Name)
                        return c;
                }

                return null;
            }
        }

        /// <summary>
        /// AttachItem runs before FireItemAdded, so handlers for nested containers are already
        /// hooked up when listeners react; the index reported is the new last position.
        /// </summary>
        public virtual void Add(ILTComponent node)
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));
            if (node.IsDisposed)
                throw new ObjectDisposedException(nameof(node));

            m_liste.Add(node);
            AttachItem(node);
            FireItemAdded(node, m_liste.Count - 1);
        }

        public virtual void InsertAt(int index, ILTComponent node)
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));
            if (node.IsDisposed)
                throw new ObjectDisposedException(nameof(node));

            m_liste.Insert(index, node);
            AttachItem(node);
            FireItemAdded(node, index);
        }

        protected virtual void BeforeRemove(RemoveArgs e)
        { }

        /// <summary>
        /// Nothing is detached or reported unless the list really dropped the component.
        /// </summary>
        protected virtual void AfterRemove(RemoveArgs e)
        {
            if (!e.Removed)
                return;
            DetachItem(e.Component);
            FireItemRemoved(e.Component, e.LastIndex);
        }

        protected virtual RemoveArgs InternalCreateRemoveArgs(ILTComponent node, int lastIndex)
        {
            return new RemoveArgs(node, lastIndex);
        }

        /// <summary>
        /// The index is read before removal so that ItemRemoved can report where the component was;
        /// Removed comes from the list's own Remove result, so a component that was not found
        /// yields false and raises no events.
        /// </summary>
        public bool Remove(ILTComponent node)
        {
            if (node == null)
                return false;

            int nIndex = IndexOf(node);
            RemoveArgs e = InternalCreateRemoveArgs(node, nIndex);
            BeforeRemove(e);
            e.Removed = m_liste.Remove(node);
            AfterRemove(e);
            return e.Removed;
        }

        /// <summary>
        /// A null entry at a valid index is left in place and raises no events; otherwise Removed
        /// is set to true because RemoveAt either succeeds or throws.
        /// </summary>
        public void RemoveAt(int n)
        {
            if (n < 0 || n >= m_liste.Count)
                throw new ArgumentOutOfRangeException(nameof(n));

            ILTComponent node = m_liste[n];
            if (node == null)
                return;
            RemoveArgs e = InternalCreateRemoveArgs(node, n);
            BeforeRemove(e);
            m_liste.RemoveAt(n);
            e.Removed = true;
            AfterRemove(e);
        }

        /// <summary>
        /// Looks up both positions and hands them to the index overload, whose negative check turns
        /// a missing component into false.
        /// </summary>
        public bool Swap(ILTComponent node1, ILTComponent node2)
        {
            int nItem1 = m_liste.IndexOf(node1);
            int nItem2 = m_liste.IndexOf(node2);
            return Swap(nItem1, nItem2);
        }

        /// <summary>
        /// Swaps silently: no ItemMoved event and no RaiseChangedExternal call.
        /// </summary>
        public bool Swap(int index1, int index2)
        {
            if (index1 < 0 || index2 < 0)
                return false;
            ILTComponent temp = m_liste[index1];
            m_liste[index1] = m_liste[index2];
            m_liste[index2] = temp;
            return true;
        }

        /// <summary>
        /// Index arithmetic, e.g. [A,B,C,D] moving A (0) to 3: removal gives [B,C,D], 3 &gt; 0
        /// makes the target 2, result [B,C,A,D]; moving D (3) to 1 gives [A,D,B,C].
        /// </summary>
        public bool MoveTo(ILTComponent node, int nMoveToIndex)
        {
            int nItem = IndexOf(node);
            if (nItem < 0)
                return false;

            // The remove and insert run inside BeginInit, and EndInit runs before FireItemMoved,
            // so a single move event fires unless an outer BeginInit is still active.
            BeginInit();
            try
            {
                m_liste.RemoveAt(nItem);
                if (nMoveToIndex > nItem)
                    --nMoveToIndex;
                m_liste.Insert(nMoveToIndex, node);
            }
            finally
            {
                EndInit();
                FireItemMoved(node, nItem, nMoveToIndex);
            }
            return true;
        }

        /// <summary>
        /// Reorders the list without raising any events.
        /// </summary>
        public void Sort(System.Comparison<ILTComponent> comparison)
        {
            m_liste.Sort(comparison);
        }

        public void Sort(IComparer<ILTComponent> comparer)
        {
            m_liste.Sort(comparer);
        }

        public bool Contains(ILTComponent node)
        {
            return m_liste.Contains(node);
        }

        public int IndexOf(ILTComponent node)
        {
            return m_liste.IndexOf(node);
        }

        public int Count
        {
            get
            {
                return m_liste.Count;
            }
        }

        public int Capacity
        {
            get { return m_liste.Capacity; }
            // Capacity can only grow; e.g. with capacity 16, setting 8 leaves it at 16.
            set { m_liste.Capacity = Math.Max(value, m_liste.Capacity); }
        }

        /// <summary>
        /// Works from the end so the remaining indexes stay valid, and each removal raises its
        /// events; RemoveAt skips null entries, which the final Clear then drops without any
        /// notification.
        /// </summary>
        public void Clear()
        {
            for (int n = Count - 1; n >= 0; n--)
                RemoveAt(n);

            TraceHelper.Assert(m_liste.Count == 0);
            m_liste.Clear();
        }

        /// <summary>
        /// Hooks this collection's handlers onto a nested container's Items, so changes deeper in
        /// the tree are reported here too; a container with null Items raises
        /// InvalidOperationException naming its type.
        /// </summary>
        protected void AttachItem(ILTComponent c)
        {
            if (!AttachChildEvents)
                return;

            ILTContainer cc = c as ILTContainer;
            if (cc != null)
            {
                if (cc.Items == null)
                {
                    String strMsg = String.Format("Fehler: 3798, {0}", c.GetType());
                    throw new InvalidOperationException(strMsg);
                }

                cc.Items.ItemAdded += OnItemAdded;
                cc.Items.ItemRemoved += OnItemRemoved;
                cc.Items.ItemMoved += OnItemMoved;
            }
        }

        /// <summary>
        /// Unlike AttachItem, a container whose Items is null is simply skipped.
        /// </summary>
        protected void DetachItem(ILTComponent c)
        {
            if (!AttachChildEvents)
                return;

            ILTContainer cc = c as ILTContainer;
            if (cc != null && cc.Items != null)
            {
                cc.Items.ItemAdded -= OnItemAdded;
                cc.Items.ItemRemoved -= OnItemRemoved;
                cc.Items.ItemMoved -= OnItemMoved;
            }
        }

        protected void OnItemRemoved(object sender, ItemRemovedEventArgs e)
        {
            FireItemRemoved(sender as ILTComponent, e.Index);
        }

        /// <summary>
        /// The ItemRemoved event is held back during initialization unless
        /// AlwaysFireStructuralChanges is set, but the component always gets RemoveChange.
        /// </summary>
        protected void FireItemRemoved(ILTComponent component, int lastIndex)
        {
            if (ItemRemoved != null)
            {
                if (!Initializing || AlwaysFireStructuralChanges)
                    ItemRemoved(component, new ItemRemovedEventArgs(component, lastIndex));
            }
            LTComponent c = component as LTComponent;
            if (c != null)
            {
                c.RaiseChangedExternal(ChangeCategory.RemoveChange);
            }
        }

        protected void OnItemAdded(object sender, ItemAddedEventArgs e)
        {
            FireItemAdded(sender as ILTComponent, e.Index);
        }

        /// <summary>
        /// Unlike removal and move, the component's InsertChange is held back together with
        /// ItemAdded during initialization.
        /// </summary>
        protected void FireItemAdded(ILTComponent component, int nIndex)
        {
            LTComponent c = component as LTComponent;
            if (!Initializing || AlwaysFireStructuralChanges)
            {
                if (ItemAdded != null)
                    ItemAdded(component, new ItemAddedEventArgs(component, nIndex));

                if (c != null)
                    c.RaiseChangedExternal(ChangeCategory.InsertChange);
            }
            // The container receives insert-child args carrying the component only outside
            // initialization, whatever AlwaysFireStructuralChanges says.
            c = m_Container as LTComponent;
            if (c != null && !Initializing)
            {
                LTComponentInsertChildEventArgs args =
                    new LTComponentInsertChildEventArgs(component);
                c.RaiseChangedExternal(args);
            }
        }

        protected void OnItemMoved(object sender, ItemMovedEventArgs e)
        {
            FireItemMoved(sender as ILTComponent, e.IndexFrom, e.IndexTo);
        }

        /// <summary>
        /// Follows the same pattern as FireItemRemoved: the event can be held back, but the
        /// component always gets MovedChange.
        /// </summary>
        protected void FireItemMoved(ILTComponent component, int oldIndex, int newIndex)
        {
            if (ItemMoved != null)
            {
                if (!Initializing || AlwaysFireStructuralChanges)
                    ItemMoved(component, new ItemMovedEventArgs(component, oldIndex, newIndex));
            }
            LTComponent c = component as LTComponent;
            if (c != null)
            {
                c.RaiseChangedExternal(ChangeCategory.MovedChange);
            }
        }

        /// <summary>
        /// Depth-first, pre-order search that skips Deleted components and does not descend into
        /// components reporting HasVirtualChilds(); the first match found wins.
        /// </summary>
        public ILTComponent Find(string name)
        {
            foreach (ILTComponent c in this)
            {
                if (c.Deleted)
                    continue;

                if (c.Name == name)
                    return c;

                if (c is ILTContainer && !c.HasVirtualChilds())
                {
                    ILTContainer cc = (ILTContainer)c;
                    ILTComponent c1 = cc.Items.Find(name);
                    if (c1 != null)
                        return c1;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches this level only; because the indexer returns the first name match, a Deleted
        /// first match yields null even when a later component has the same name.
        /// </summary>
        public ILTComponent FindLocal(string name)
        {
            ILTComponent c = this[name];
            return c != null && c.Deleted ? null : c;
        }

        public ILTComponent FindByCaption(string caption)
        {
            return FindByCaption(caption, null);
        }

        /// <summary>
        /// Captions are compared case-insensitively with the invariant culture; a caption match of
        /// the wrong type does not stop the search, and its children are still searched.
        /// </summary>
        public ILTComponent FindByCaption(string caption, Type filterType)
        {
            foreach (ILTComponent c in this)
            {
                if (c.Deleted)
                    continue;

                if (String.Equals(c.Caption, caption, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (filterType == null || LTComponentHelper.MatchType(c.GetType(), filterType))
                        return c;
                }

                if (c is ILTContainer && !c.HasVirtualChilds())
                {
                    ILTContainer cc = (ILTContainer)c;
                    ILTComponent c1 = cc.Items.FindByCaption(caption, filterType);
                    if (c1 != null)
                        return c1;
                }
            }
            return null;
        }

        public ILTComponent FindByCaptionLocal(string caption)
        {
            return this.EnumerateChilds(false).FindByCaptionLocal(caption);
        }

        /// <summary>
        /// Searches this level only, skips Deleted components, and lets LTComponentHelper.MatchType
        /// decide which types match.
        /// </summary>
        public ILTComponent[] FindByTypeLocal(Type t)
        {
            List<ILTComponent> result = new List<ILTComponent>();
            foreach (ILTComponent c in this)
            {
                if (!c.Deleted && LTComponentHelper.MatchType(c.GetType(), t))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Needs a live container, which is cast to ILTContainer; a null result from the helper is
        /// passed on as null rather than an empty array.
        /// </summary>
        public ILTComponent[] FindByType(Type t)
        {
            if (m_Container == null)
                throw new ObjectDisposedException(nameof(LTComponentCollection));

            List<ILTComponent> results = LTComponentHelper.FindByType((ILTContainer)m_Container, t, false);
            if (results == null)
                return null;

            return results.ToArray();
        }

        public virtual ILTComponent[] ToArray()
        {
            if (m_liste == null)
                throw new ObjectDisposedException(nameof(LTComponentCollection));
            return m_liste.ToArray();
        }

        /// <summary>
        /// Returns the inner list itself, so changes made through it bypass AttachItem, DetachItem
        /// and every notification.
        /// </summary>
        public virtual IList<ILTComponent> ToList()
        {
            if (m_liste == null)
                throw new ObjectDisposedException(nameof(LTComponentCollection));
            return m_liste;
        }

        /// <summary>
        /// Lazy pre-order walk; a Deleted component and its whole subtree are skipped, and it does
        /// not descend into components that implement ILTHasVirtualChilds.
        /// </summary>
        public IEnumerable<ILTComponent> Recursive
        {
            get
            {
                foreach (ILTComponent c in this)
                {
                    if (c.Deleted)
                        continue;

                    yield return c;

                    if (c is ILTContainer && !(c is ILTHasVirtualChilds))
                    {
                        ILTContainer bc = (ILTContainer)c;
                        foreach (ILTComponent bcc in bc.Items.Recursive)
                        {
                            yield return bcc;
                        }
                    }
                }
            }
        }

        public IEnumerable<ILTComponent> Local
        {
            get
            {
                foreach (ILTComponent c in this)
                {
                    if (c.Deleted)
                        continue;

                    yield return c;
                }
            }
        }

        /// <summary>
        /// Enumerates every entry, Deleted ones included, unlike Local and Recursive.
        /// </summary>
        public IEnumerator<ILTComponent> GetEnumerator()
        {
            return m_liste.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper readerHelper = new LTXmlReaderHelper(reader);
            readerHelper.AddCustomHandler("Items", m_liste.ReadXml);
            m_liste.ReadXml(reader);

            // After loading, each item is attached and announced in list order, so listeners see
            // the same events they would get from a series of Add calls.
            for (int n = 0; n < m_liste.Count; ++n)
            {
                ILTComponent c = m_liste[n];
                AttachItem(c);
                FireItemAdded(c, n);
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper writerHelper = new LTXmlWriterHelper(writer);
            m_liste.WriteXml(writer);
        }

        /// <summary>
        /// Calls nest: every BeginInit needs a matching EndInit before notifications resume.
        /// </summary>
        public void BeginInit()
        {
            ++m_Init;
        }

        public void EndInit()
        {
            --m_Init;
            TraceHelper.Assert(m_Init >= 0);
        }

        protected bool Initializing
        {
            get { return (m_Init > 0); }
        }

        /// <summary>
        /// Runs from the end; each child is detached and reported as removed while subscribers are
        /// still attached, then disposed, and a failing Dispose is traced without stopping the
        /// loop.
        /// </summary>
        public virtual void Dispose()
        {
            for (int n = m_liste.Count - 1; n >= 0; n--)
            {
                ILTComponent c = m_liste[n];
                DetachItem(c);
                FireItemRemoved(c, n);

                try
                {
                    c.Dispose();
                }
                catch (Exception e)
                {
                    TraceHelper.TraceError(e, true);
                }
            }
            m_liste.Clear();

            // Events and the container are cleared only after all children are gone, so a disposed
            // collection notifies nobody.
            ItemAdded = null;
            ItemRemoved = null;
            ItemMoved = null;
            m_Container = null;
        }

        /// <summary>
        /// Makes a shallow copy that shares the same component instances; AddRange bypasses
        /// AttachItem, so the copy has no subscriptions to nested collections and raises no events
        /// for the copied items.
        /// </summary>
        public virtual object Clone()
        {
            if (m_Container == null)
                throw new ObjectDisposedException(nameof(LTComponentCollection));

            LTComponentCollection collection = new LTComponentCollection(m_Container);
            collection.m_liste.AddRange(m_liste);
            return collection;
        }

        IEnumerator<ILTComponent> IEnumerable<ILTComponent>.GetEnumerator()
        {
            foreach (ILTComponent c in this)
            {
                yield return c;
            }
        }
    }

    public static class LTComponentCollectionExtensions
    {
        /// <summary>
        /// Makes sure cmpFirst comes before cmpSecond; e.g. first at 3 and second at 1 are swapped
        /// and true is returned. A missing component triggers an assert and returns false, and
        /// components already in order (or the same component twice) return false.
        /// </summary>
        public static bool SwapIfWrongOrder(this LTComponentCollection coll,
            ILTComponent cmpFirst, ILTComponent cmpSecond)
        {
            int nIndex1 = coll.IndexOf(cmpFirst);
            int nIndex2 = coll.IndexOf(cmpSecond);
            if (nIndex1 < 0 || nIndex2 < 0)
            {
                TraceHelper.Assert(false);
                return false;
            }
            if (nIndex1 <= nIndex2)
                return false;

            return coll.Swap(cmpFirst, cmpSecond);
        }
    }
}
