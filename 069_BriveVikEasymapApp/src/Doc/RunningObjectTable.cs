using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// All components of a document (data sources, views, nodes with their children, control UIs,
    /// bindings, analyses, reports, structures), looked up by name. The document hangs AddItem and
    /// RemoveItem on the item events of its managers; the collections pass nested additions on with
    /// the nested component as sender. Deleted components stay in the table until they are removed.
    /// Begin/EndUpdate of the registered components are passed on (SerializationUndoManager).
    /// </summary>
    public class RunningObjectTable : IEnumerable<ILTComponent>, IUpdateSupport, IDisposable
    {
        #region Fields
        private EMDocument m_Document;
        private readonly List<ILTComponent> m_Items = new List<ILTComponent>();
        private readonly Dictionary<string, ILTComponent> m_ByName = new Dictionary<string, ILTComponent>();
        #endregion

        public RunningObjectTable(EMDocument doc)
        {
            m_Document = doc;
        }

        public event BeginUpdateEventHandler BeginUpdate;

        public event EventHandler EndUpdate;

        public EMDocument Document
        {
            get { return m_Document; }
        }

        public int Count
        {
            get { return m_Items.Count; }
        }

        /// <summary>
        /// The component with this name, or null.
        /// </summary>
        public ILTComponent this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }
                // The cache may hold a component that was renamed since; it is checked and, when
                // stale, rebuilt from the list.
                if (m_ByName.TryGetValue(name, out ILTComponent c) && c != null && c.Name == name)
                {
                    return c;
                }
                RebuildNameIndex();
                m_ByName.TryGetValue(name, out c);
                return c;
            }
        }

        /// <summary>
        /// The component itself when it is registered here, else null.
        /// </summary>
        public ILTComponent this[ILTComponent c]
        {
            get { return Contains(c) ? c : null; }
        }

        public bool Contains(ILTComponent c)
        {
            return c != null && m_Items.Contains(c);
        }

        #region Registration
        /// <summary>
        /// Handler for ItemAdded: registers the sender (or the component in the args) and all its
        /// children.
        /// </summary>
        public void AddItem(object sender, EventArgs e)
        {
            ILTComponent c = sender as ILTComponent ?? (e as ItemAddedEventArgs)?.Component;
            if (c == null)
            {
                return;
            }
            foreach (ILTComponent item in GetObjectTree(c))
            {
                Register(item);
            }
        }

        /// <summary>
        /// Handler for ItemRemoved: takes the sender (or the component in the args) and all its
        /// children out of the table.
        /// </summary>
        public void RemoveItem(object sender, EventArgs e)
        {
            ILTComponent c = sender as ILTComponent ?? (e as ItemRemovedEventArgs)?.Component;
            if (c == null)
            {
                return;
            }
            foreach (ILTComponent item in GetObjectTree(c).ToList())
            {
                Unregister(item);
            }
        }

        private void Register(ILTComponent c)
        {
            if (m_Items.Contains(c))
            {
                return;
            }
            m_Items.Add(c);
            if (!string.IsNullOrEmpty(c.Name))
            {
                m_ByName[c.Name] = c;
            }
            if (c is IUpdateSupport us)
            {
                us.BeginUpdate += Item_BeginUpdate;
                us.EndUpdate += Item_EndUpdate;
            }
        }

        private void Unregister(ILTComponent c)
        {
            if (!m_Items.Remove(c))
            {
                return;
            }
            if (!string.IsNullOrEmpty(c.Name) && m_ByName.TryGetValue(c.Name, out ILTComponent known) && ReferenceEquals(known, c))
            {
                m_ByName.Remove(c.Name);
            }
            if (c is IUpdateSupport us)
            {
                us.BeginUpdate -= Item_BeginUpdate;
                us.EndUpdate -= Item_EndUpdate;
            }
        }

        private void RebuildNameIndex()
        {
            m_ByName.Clear();
            foreach (ILTComponent c in m_Items)
            {
                if (c != null && !string.IsNullOrEmpty(c.Name) && !m_ByName.ContainsKey(c.Name))
                {
                    m_ByName.Add(c.Name, c);
                }
            }
        }

        private void Item_BeginUpdate(object sender, BeginUpdateEventArgs e)
        {
            BeginUpdate?.Invoke(sender, e);
        }

        private void Item_EndUpdate(object sender, EventArgs e)
        {
            EndUpdate?.Invoke(sender, e);
        }
        #endregion

        #region Trees
        /// <summary>
        /// The component and all components below it (deleted ones included); containers with
        /// virtual children are not entered.
        /// </summary>
        public IEnumerable<ILTComponent> GetObjectTree(ILTComponent c)
        {
            if (c == null)
            {
                yield break;
            }
            yield return c;
            ILTContainer container = c as ILTContainer;
            if (container == null || container.Items == null || container.HasVirtualChilds())
            {
                yield break;
            }
            foreach (ILTComponent child in container.Items.ToArray())
            {
                foreach (ILTComponent item in GetObjectTree(child))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Everything that goes when the component is deleted: the component with its children,
        /// the bindings (and control UIs) that bind any of them, and what those bindings bind with
        /// forceDeletion; repeated until nothing is added. args decides which links and components
        /// are followed.
        /// </summary>
        public List<ILTComponent> GetDependencyTree(ILTComponent root, DependencyTreeArgs args)
        {
            List<ILTComponent> result = new List<ILTComponent>();
            if (root == null)
            {
                return result;
            }
            if (args == null)
            {
                args = new DependencyTreeArgs(this);
            }
            BoundPropertyReferences references = args.BoundPropertyReferences;
            HashSet<ILTComponent> known = new HashSet<ILTComponent>();
            Queue<ILTComponent> queue = new Queue<ILTComponent>();

            void Add(ILTComponent c, bool isRoot)
            {
                if (c == null || known.Contains(c))
                {
                    return;
                }
                if (!isRoot && args.FollowCmp != null && !args.FollowCmp(c))
                {
                    return;
                }
                foreach (ILTComponent item in GetObjectTree(c))
                {
                    if (known.Add(item))
                    {
                        result.Add(item);
                        queue.Enqueue(item);
                    }
                }
            }

            Add(root, true);
            while (queue.Count > 0)
            {
                ILTComponent c = queue.Dequeue();
                // A compound layer whose layers all go (a point level's, with its points and labels) goes with them.
                if (c is BriveVik.WindowlessComponents.WindowlessComponent wc && wc.Parent is BriveVik.WindowlessComponents.Special.Predefined.CompoundLayer compound && compound.Childs.Cast<ILTComponent>().All(known.Contains))
                {
                    Add(compound, false);
                }
                foreach (BoundPropertyNode node in references.GetBindingObjects(c))
                {
                    if (args.FollowBindingPropertyNode == null || args.FollowBindingPropertyNode(node))
                    {
                        Add(this[node.FromName], false);
                    }
                }
                foreach (BoundPropertyNode node in references.GetBoundedObjects(c))
                {
                    if (args.FollowBoundPropertyNode == null || args.FollowBoundPropertyNode(node))
                    {
                        Add(this[node.ToName], false);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Settings of GetDependencyTree. The binding references are read once from the table.
        /// </summary>
        public class DependencyTreeArgs
        {
            public DependencyTreeArgs(RunningObjectTable rot)
            {
                BoundPropertyReferences = new BoundPropertyReferences(rot);
                FollowBindingPropertyNode = node => true;
                FollowBoundPropertyNode = node => node.BindingType == BindingType.forceDeletion;
                FollowCmp = c => true;
            }

            public BoundPropertyReferences BoundPropertyReferences { get; private set; }

            /// <summary>
            /// Whether a binding that binds a component of the tree goes with it.
            /// </summary>
            public Func<BoundPropertyNode, bool> FollowBindingPropertyNode { get; set; }

            /// <summary>
            /// Whether a component bound by a binding of the tree goes with it (by default only
            /// ends marked forceDeletion).
            /// </summary>
            public Func<BoundPropertyNode, bool> FollowBoundPropertyNode { get; set; }

            /// <summary>
            /// Whether a reached component is taken in (the root always is).
            /// </summary>
            public Func<ILTComponent, bool> FollowCmp { get; set; }
        }
        #endregion

        #region IEnumerable
        public IEnumerator<ILTComponent> GetEnumerator()
        {
            return m_Items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        public void Dispose()
        {
            foreach (ILTComponent c in m_Items.ToList())
            {
                Unregister(c);
            }
            m_Items.Clear();
            m_ByName.Clear();
            m_Document = null;
        }
    }
}
