using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// The name references of the document's binding objects: for every component of the running
    /// object table whose type carries BoundProperty attributes (bindings, control UIs) one node
    /// per attribute, from the binding object's name to the component named by that property.
    /// </summary>
    public class BoundPropertyReferences
    {
        private readonly List<BoundPropertyNode> m_Nodes = new List<BoundPropertyNode>();

        public BoundPropertyReferences(RunningObjectTable rot)
        {
            if (rot == null)
            {
                return;
            }
            foreach (ILTComponent c in rot)
            {
                AddNodes(c);
            }
        }

        public IEnumerable<BoundPropertyNode> Nodes
        {
            get { return m_Nodes; }
        }

        private void AddNodes(ILTComponent c)
        {
            if (c == null || string.IsNullOrEmpty(c.Name))
            {
                return;
            }
            Type t = c.GetType();
            foreach (BoundPropertyAttribute bpa in t.GetCustomAttributes(typeof(BoundPropertyAttribute), true))
            {
                PropertyInfo pi = t.GetProperty(bpa.PropertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (pi == null || !pi.CanRead)
                {
                    continue;
                }
                string target = pi.GetValue(c, null) as string;
                if (!string.IsNullOrEmpty(target))
                {
                    m_Nodes.Add(new BoundPropertyNode(c.Name, target, bpa.BindingType));
                }
            }
        }

        /// <summary>
        /// The references held by the binding object c (FromName is c's name).
        /// </summary>
        public IEnumerable<BoundPropertyNode> GetBoundedObjects(ILTComponent c)
        {
            if (c == null || string.IsNullOrEmpty(c.Name))
            {
                return Enumerable.Empty<BoundPropertyNode>();
            }
            return m_Nodes.Where(n => n.FromName == c.Name).ToList();
        }

        /// <summary>
        /// The references that point to c (ToName is c's name); FromName names the binding object.
        /// </summary>
        public IEnumerable<BoundPropertyNode> GetBindingObjects(ILTComponent c)
        {
            if (c == null || string.IsNullOrEmpty(c.Name))
            {
                return Enumerable.Empty<BoundPropertyNode>();
            }
            return m_Nodes.Where(n => n.ToName == c.Name).ToList();
        }
    }
}
