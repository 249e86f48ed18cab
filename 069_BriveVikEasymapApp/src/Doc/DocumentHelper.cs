using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.UndoItems;
using BriveVik.Undo;
using static BriveVik.Easymap.App.Doc.RunningObjectTable;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// Document operations used by commands, views and plugins: deleting components together with
    /// what depends on them (undoable, components are only marked deleted), creating bindings,
    /// finding bound components, and which objects count as data sources.
    /// </summary>
    public static partial class DocumentHelper
    {
        #region Data sources
        /// <summary>
        /// Diagnostics switch: data sources that are not visible are listed too.
        /// </summary>
        public static bool ShowHiddenDataSources { get; set; }

        /// <summary>
        /// True for a component that is not deleted, provides data (IDataSource, IListSource) and
        /// is visible (or hidden ones are shown).
        /// </summary>
        public static bool IsValidDataSource(object source)
        {
            ILTComponent c = source as ILTComponent;
            if (c == null || c.Deleted)
            {
                return false;
            }
            if (!(source is IDataSource) && !(source is IListSource))
            {
                return false;
            }
            if (!ShowHiddenDataSources && source is ILTHideable hideable && !hideable.Visible)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The source as component when it is a valid data source, else null.
        /// </summary>
        public static ILTComponent GetValidDataSource(object source)
        {
            return IsValidDataSource(source) ? (ILTComponent)source : null;
        }

        /// <summary>
        /// Gives the data source a new caption (undoable) and carries it to the table windows that
        /// show it under the old caption.
        /// </summary>
        public static void RecaptionDataSource(EMDocument doc, ILTComponent c, string newCaption)
        {
            if (doc == null || c == null)
            {
                throw new ArgumentNullException();
            }
            string oldCaption = c.Caption;
            if (oldCaption == newCaption)
            {
                return;
            }
            SetCaption(doc, c, newCaption);
            foreach (ILTComponent grid in FindBoundComponents(doc, c, null, typeof(BriveVik.Easymap.Controls.GridControl.GridControl)))
            {
                if (grid.Caption == oldCaption)
                {
                    SetCaption(doc, grid, newCaption);
                }
            }
        }

        private static void SetCaption(EMDocument doc, ILTComponent c, string caption)
        {
            string oldCaption = c.Caption;
            c.Caption = caption;
            doc.UndoManager?.AddUndo(string.Format("Umbenennen von {0}", oldCaption), new PropertyChangeUndo(c, "Caption", oldCaption, caption));
        }
        #endregion

        #region Delete
        /// <summary>
        /// Deletes the component with everything that depends on it (see RunningObjectTable.GetDependencyTree):
        /// marks them deleted, bindings first, then control UIs, then the rest, as one undo step.
        /// </summary>
        public static void DeleteComponent(EMDocument doc, ILTComponent component)
        {
            if (component == null)
            {
                return;
            }
            DeleteComponents(doc, new[] { component });
        }

        /// <summary>
        /// Deletes the components with everything that depends on them, as one undo step; those that
        /// cannot be deleted (CommandDelete.CanDelete) are left, and without any no step is recorded.
        /// </summary>
        public static void DeleteComponents(EMDocument doc, IEnumerable<ILTComponent> components)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }
            List<ILTComponent> roots = components?.Where(c => c != null && !c.Deleted && BriveVik.Easymap.Controls.MapView_.Commands.Edit.CommandDelete.CanDelete(c)).ToList() ?? new List<ILTComponent>();
            if (roots.Count == 0)
            {
                return;
            }

            List<ILTComponent> all = new List<ILTComponent>();
            foreach (ILTComponent root in roots)
            {
                DependencyTreeArgs args = new DependencyTreeArgs(doc.RunningObjectTable);
                foreach (ILTComponent c in doc.RunningObjectTable.GetDependencyTree(root, args))
                {
                    if (!c.Deleted && !all.Contains(c))
                    {
                        all.Add(c);
                    }
                }
            }

            string caption = roots.Count == 1 ? roots[0].Caption : string.Join(", ", roots.Select(r => r.Caption));
            // components with their own deletion (ICustomizedDelete) record their own steps: all go in one
            doc.UndoManager?.BeginContainer(string.Format("Löschen von {0}", caption));
            DeleteObjectEventArgs deleteArgs = new DeleteObjectEventArgs(all);
            doc.RaiseObjectsDeleting(deleteArgs);
            DeleteUndo undo = new DeleteUndo(doc);
            foreach (ILTComponent c in all.Where(c => c is IDataBinding)
                .Concat(all.Where(c => !(c is IDataBinding) && c is IControlUI))
                .Concat(all.Where(c => !(c is IDataBinding) && !(c is IControlUI))))
            {
                CustomizedDeleteArgs customized = new CustomizedDeleteArgs();
                (c as ICustomizedDelete)?.DoDelete(customized);
                if (customized.Handled)
                {
                    continue;
                }
                c.Deleted = true;
                undo.Add(c);
            }
            doc.RaiseObjectsDeleted(deleteArgs);

            if (doc.UndoManager != null && undo.Any())
            {
                doc.UndoManager.AddUndo(string.Format("Löschen von {0}", caption), undo);
            }
            else
            {
                undo.Dispose();
            }
            doc.UndoManager?.EndContainer();
        }

        /// <summary>
        /// Whether the component may be deleted: it must allow it (CanDelete), and when deleting it
        /// takes further objects with it (besides its own parts, bindings and views) and a
        /// description is given, the user is asked.
        /// </summary>
        public static bool CanDeleteComponent(EMDocument doc, ILTComponent component, string description)
        {
            if (doc == null || component == null)
            {
                return false;
            }
            if (component is IAllowDelete allowDelete && !allowDelete.CanDelete)
            {
                return false;
            }
            if (description == null)
            {
                return true;
            }
            DependencyTreeArgs args = new DependencyTreeArgs(doc.RunningObjectTable);
            List<ILTComponent> own = doc.RunningObjectTable.GetObjectTree(component).ToList();
            List<ILTComponent> others = doc.RunningObjectTable.GetDependencyTree(component, args)
                .Where(c => !c.Deleted && !own.Contains(c) && !(c is IDataBinding) && !(c is IControlUI))
                .ToList();
            if (others.Count == 0)
            {
                return true;
            }
            return AskDeleteComponents(doc.Form as IWin32Window, others, description);
        }

        /// <summary>
        /// Asks whether the listed objects may be deleted too. True when the user agrees or there is
        /// nothing to ask.
        /// </summary>
        public static bool AskDeleteComponents(IWin32Window owner, IEnumerable<ILTComponent> components, string caption)
        {
            List<ILTComponent> list = components?.Where(c => c != null).ToList() ?? new List<ILTComponent>();
            if (list.Count == 0)
            {
                return true;
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("Beim Löschen von \"{0}\" werden auch diese Elemente gelöscht:", caption));
            sb.AppendLine();
            const int maxLines = 20;
            foreach (ILTComponent c in list.Take(maxLines))
            {
                sb.AppendLine("- " + (string.IsNullOrEmpty(c.Caption) ? c.Name : c.Caption));
            }
            if (list.Count > maxLines)
            {
                sb.AppendLine(string.Format("... ({0} weitere)", list.Count - maxLines));
            }
            sb.AppendLine();
            sb.Append("Fortfahren?");
            DialogResult result = MessageBox.Show(owner, sb.ToString(), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            return result == DialogResult.Yes;
        }
        #endregion

        #region Bindings
        /// <summary>
        /// Deletes a binding (marks it deleted, undoable).
        /// </summary>
        public static void DeleteBinding(EMDocument doc, IDataBinding binding)
        {
            if (binding == null || binding.Deleted)
            {
                return;
            }
            DeleteBindingUndo.DoRedo(binding);
            doc?.UndoManager?.AddUndo(string.Format("Löschen von {0}", binding.Caption), new DeleteBindingUndo(binding));
        }

        /// <summary>
        /// Registers a binding between the named components with the document; addUndo records
        /// the creation, bind binds it at once.
        /// </summary>
        public static IDataBinding CreateBinding(EMDocument doc, IDataBinding binding, string bindFrom, string bindTo, bool addUndo = true, bool bind = true)
        {
            if (doc == null || binding == null)
            {
                throw new ArgumentNullException();
            }
            binding.Document = doc;
            binding.BindFrom = bindFrom;
            binding.BindTo = bindTo;
            doc.DataBindingManager.DataBindings.Add(binding);
            if (addUndo)
            {
                AddCreateUndo(doc, binding, doc.DataBindingManager);
            }
            // A binding whose source is not in the document yet (a factory binds a new data source
            // before adding it) is bound later, when the document binds its bindings.
            if (bind && doc.FindNamedObject(bindFrom) != null)
            {
                binding.Bind();
            }
            return binding;
        }

        /// <summary>
        /// Records the creation of a component in a container as undo step.
        /// </summary>
        public static void AddCreateUndo(EMDocument doc, ILTComponent component, ILTContainer container)
        {
            if (doc?.UndoManager == null || component == null)
            {
                return;
            }
            doc.UndoManager.AddUndo(string.Format("Einfügen von {0}", component.Caption), new CreateUndo(doc, component, container, false));
        }

        /// <summary>
        /// The binding objects (bindings, control UIs) of the type that refer to the component.
        /// </summary>
        public static ILTComponent[] FindBindings(this EMDocument doc, ILTComponent component, Type bindingType)
        {
            if (doc == null || component == null)
            {
                return new ILTComponent[0];
            }
            BoundPropertyReferences references = new BoundPropertyReferences(doc.RunningObjectTable);
            return references.GetBindingObjects(component)
                .Select(n => doc.RunningObjectTable[n.FromName])
                .Where(b => b != null && !b.Deleted && (bindingType == null || bindingType.IsInstanceOfType(b)))
                .Distinct()
                .ToArray();
        }

        /// <summary>
        /// The components linked to source by a binding (of the binding type, if given) that are of
        /// the target type (if given); deleted ones are left out.
        /// </summary>
        public static ILTComponent[] FindBoundComponents(EMDocument doc, ILTComponent source, Type bindingFilter, Type targetFilter)
        {
            if (doc == null || source == null || string.IsNullOrEmpty(source.Name))
            {
                return new ILTComponent[0];
            }
            List<ILTComponent> result = new List<ILTComponent>();
            foreach (IDataBinding binding in doc.DataBindingManager.Find(source.Name))
            {
                if (binding.Deleted || (bindingFilter != null && !bindingFilter.IsInstanceOfType(binding)))
                {
                    continue;
                }
                string other = binding.BindFrom == source.Name ? binding.BindTo : binding.BindFrom;
                ILTComponent target = doc.FindNamedObject(other);
                if (target == null || target.Deleted || ReferenceEquals(target, source))
                {
                    continue;
                }
                if (targetFilter != null && !targetFilter.IsInstanceOfType(target))
                {
                    continue;
                }
                if (!result.Contains(target))
                {
                    result.Add(target);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// The components of type find that a binding object (binding or control UI) of type filter
        /// refers to.
        /// </summary>
        public static ILTComponent[] FindComponentsWithBinding(EMDocument doc, Type find, Type filter)
        {
            if (doc == null)
            {
                return new ILTComponent[0];
            }
            BoundPropertyReferences references = new BoundPropertyReferences(doc.RunningObjectTable);
            List<ILTComponent> result = new List<ILTComponent>();
            foreach (BoundPropertyNode node in references.Nodes)
            {
                ILTComponent binder = doc.RunningObjectTable[node.FromName];
                if (binder == null || binder.Deleted || (filter != null && !filter.IsInstanceOfType(binder)))
                {
                    continue;
                }
                ILTComponent target = doc.RunningObjectTable[node.ToName];
                if (target == null || target.Deleted || (find != null && !find.IsInstanceOfType(target)))
                {
                    continue;
                }
                if (!result.Contains(target))
                {
                    result.Add(target);
                }
            }
            return result.ToArray();
        }
        #endregion
    }
}
