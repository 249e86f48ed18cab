using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories.Kopieren
{
    /// <summary>
    /// Helpers for copying components between documents. A copy is the component written to XML
    /// (as the document saves it) and read back in the target document; the copy and all its
    /// children get new names (recorded in the renaming table) and what depends on the copied
    /// components (analyses, content legends, reports, bindings, control UIs) is copied with them and bound
    /// again by name.
    /// </summary>
    public static class CopyHelper
    {
        /// <summary>
        /// The top-level container of the document that holds the object: the page or view among
        /// the node manager's items whose tree contains it, or the node manager or control UI
        /// manager when the object is one of their own items. Null if none holds it.
        /// </summary>
        public static ILTContainer GetRootContainer(ILTComponent o, EMDocument doc)
        {
            if (o == null || doc == null)
                return null;
            foreach (ILTContainer manager in new ILTContainer[] { doc.NodeManager, doc.ControlUIManager })
            {
                if (manager == null || manager.Items == null)
                    continue;
                if (manager.Items.Contains(o))
                    return manager;
                foreach (ILTComponent top in manager.Items.ToArray())
                {
                    if (top is ILTContainer container && doc.RunningObjectTable.GetObjectTree(top).Contains(o))
                        return container;
                }
            }
            return null;
        }

        [ThreadStatic]
        private static int s_CopyDepth;

        /// <summary>
        /// True while a copy is being read: components created then keep the caption they bring
        /// from the copied XML instead of getting a new caption unique in the document.
        /// </summary>
        public static bool ShouldAssignLocalCaption(WindowlessComponent wc)
        {
            return s_CopyDepth > 0;
        }

        /// <summary>
        /// Writes the component to XML with the source document as service provider and reads it
        /// back with the target document as service provider.
        /// </summary>
        internal static ILTComponent CloneByXml(ILTComponent source, EMDocument srcDoc, EMDocument targetDoc)
        {
            string xml = LTXmlWriterHelper.SerializeSerializableObject(source, srcDoc);
            ILTComponent copy;
            s_CopyDepth++;
            try
            {
                copy = LTXmlReaderHelper.DeserializeSerializableObject(xml, targetDoc) as ILTComponent;
            }
            finally
            {
                s_CopyDepth--;
            }
            if (copy == null)
                throw new CopyException("Das Objekt " + source.Caption + " (" + source.Name + ") konnte nicht kopiert werden.", CopyException.CopyExceptionReasons.Unknown);
            return copy;
        }

        /// <summary>
        /// Gives the copy and every component below it a new name; the old names are the names of
        /// the source components, as the copy was read from their XML.
        /// </summary>
        internal static void Rename(ILTComponent copy, EMDocument doc, IDictionary<string, string> renaming)
        {
            foreach (ILTComponent c in doc.RunningObjectTable.GetObjectTree(copy).ToArray())
            {
                string newName = Guid.NewGuid().ToString();
                if (!string.IsNullOrEmpty(c.Name))
                    renaming[c.Name] = newName;
                c.Name = newName;
            }
        }

        /// <summary>
        /// The containers of a document that hold what goes with a copied component, in the order
        /// the copies are put in: analyses, content legends (Inhalt), reports, bindings, control UIs.
        /// </summary>
        internal static ILTContainer[] GetDependencyManagers(EMDocument doc)
        {
            return new ILTContainer[] { doc.AnalysisManager, doc.NodeManager.ContentContainer, doc.ReportsManager, doc.DataBindingManager, doc.ControlUIManager };
        }

        /// <summary>
        /// What goes with the given source components, as it goes with them when they are deleted
        /// (RunningObjectTable.GetDependencyTree): the analyses, content legends, reports, bindings and control
        /// UIs of the source document that depend on them, each once, in the order of their
        /// containers. A binding or control UI comes only when everything it is deleted with is
        /// copied too (the binding of a legend or Lupe on the sheet stays with that element), a report only with
        /// its frame. A table
        /// such a binding binds comes first when the target document does not hold it.
        /// </summary>
        internal static List<ILTComponent> FindDependencies(EMDocument srcDoc, EMDocument targetDoc, IEnumerable<ILTComponent> sources)
        {
            ILTContainer[] managers = GetDependencyManagers(srcDoc);
            var args = new RunningObjectTable.DependencyTreeArgs(srcDoc.RunningObjectTable);
            args.FollowCmp = c => managers.Any(m => m.Items.Contains(c));
            var copied = new HashSet<string>(sources.SelectMany(s => srcDoc.RunningObjectTable.GetObjectTree(s)).Select(c => c.Name));
            var found = new List<ILTComponent>();
            foreach (ILTComponent source in sources)
            {
                foreach (ILTComponent c in srcDoc.RunningObjectTable.GetDependencyTree(source, args))
                {
                    if (!c.Deleted && !copied.Contains(c.Name) && !found.Contains(c) && managers.Any(m => m.Items.Contains(c))
                        && !(c is Reporting.EMReportComponent report && report.WindowlessComponent != null && !copied.Contains(report.WindowlessComponent.Name)))
                        found.Add(c);
                }
            }
            copied.UnionWith(found.Where(c => !args.BoundPropertyReferences.GetBoundedObjects(c).Any()).Select(c => c.Name));
            List<ILTComponent> result = managers.SelectMany(m => m.Items.ToArray())
                .Where(c => found.Contains(c) && args.BoundPropertyReferences.GetBoundedObjects(c).All(n => n.BindingType != BindingType.forceDeletion || copied.Contains(n.ToName)))
                .ToList();
            return result.SelectMany(c => args.BoundPropertyReferences.GetBoundedObjects(c))
                .Where(n => !copied.Contains(n.ToName) && targetDoc.RunningObjectTable[n.ToName] == null)
                .Select(n => srcDoc.RunningObjectTable[n.ToName])
                .Where(c => c != null && srcDoc.DataManager.Items.Contains(c))
                .Distinct()
                .Concat(result)
                .ToList();
        }

        /// <summary>
        /// Points the bound properties (the names in the type's BoundProperty attributes) of a
        /// copied binding at the renamed components. A name that was not copied stays when the
        /// target document knows it; otherwise false is returned with the unresolved name.
        /// </summary>
        internal static bool Rebind(ILTComponent binding, EMDocument targetDoc, IDictionary<string, string> renaming, out string unresolved)
        {
            unresolved = null;
            Type t = binding.GetType();
            foreach (BoundPropertyAttribute bpa in t.GetCustomAttributes(typeof(BoundPropertyAttribute), true))
            {
                PropertyInfo pi = t.GetProperty(bpa.PropertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (pi == null || !pi.CanRead || pi.PropertyType != typeof(string))
                    continue;
                string target = pi.GetValue(binding, null) as string;
                if (string.IsNullOrEmpty(target))
                    continue;
                string newName;
                if (renaming.TryGetValue(target, out newName))
                {
                    if (pi.CanWrite)
                        pi.SetValue(binding, newName, null);
                }
                else if (targetDoc.RunningObjectTable[target] == null)
                {
                    unresolved = target;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Tells every copied object (and every object below it) that asks for it that it was
        /// copied, so it can point its own name references at the new names.
        /// </summary>
        internal static void NotifyCopies(IEnumerable<ILTComponent> copies, RequestCopyNotificationArgs args, EMDocument targetDoc)
        {
            foreach (ILTComponent copy in copies)
            {
                foreach (ILTComponent c in targetDoc.RunningObjectTable.GetObjectTree(copy).ToArray())
                {
                    (c as IRequestCopyNotification)?.OnMadeCopy(args);
                }
            }
        }
    }
}
