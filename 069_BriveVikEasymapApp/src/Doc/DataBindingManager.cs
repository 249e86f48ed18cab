using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.DataBinding;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// Holds the document's data bindings (IDataBinding) and finds them by the names they link.
    /// After reading, LoadDataBindings binds them all in their stored order, so a binding that
    /// depends on another must stand after it (SortBindings, EnsureFirstBinding).
    /// </summary>
    [HideNode]
    public class DataBindingManager : LTContainer
    {
        private EMDocument doc;

        public DataBindingManager(EMDocument Doc)
        {
            doc = Doc;
            Items.ItemAdded += Items_ItemAdded;
        }

        /// <summary>
        /// Raised when LoadDataBindings has bound all bindings.
        /// </summary>
        public event EventHandler AsyncDataBindFinished;

        /// <summary>
        /// The bindings (the container's items).
        /// </summary>
        public LTComponentCollection DataBindings
        {
            get { return Items; }
        }

        private IEnumerable<IDataBinding> Bindings
        {
            get { return Items.ToArray().OfType<IDataBinding>(); }
        }

        /// <summary>
        /// A binding added without a document (read from file, undo) gets this one.
        /// </summary>
        private void Items_ItemAdded(object sender, ItemAddedEventArgs e)
        {
            IDataBinding binding = (e?.Component ?? sender) as IDataBinding;
            if (binding != null && binding.Document == null)
            {
                binding.Document = doc;
            }
        }

        #region Find
        /// <summary>
        /// All bindings not marked deleted that link the named component, from either side.
        /// </summary>
        public IDataBinding[] Find(string name)
        {
            if (name == null)
            {
                return new IDataBinding[0];
            }
            return Bindings.Where(b => !b.Deleted && (b.BindFrom == name || b.BindTo == name)).ToArray();
        }

        public IDataBinding[] FindFrom(string name)
        {
            return FindFrom(name, null);
        }

        /// <summary>
        /// Bindings whose BindFrom is the name; with a type only bindings of that type (or derived).
        /// </summary>
        public IDataBinding[] FindFrom(string name, Type t)
        {
            return Bindings.Where(b => b.BindFrom == name && IsOfType(b, t)).ToArray();
        }

        public IEnumerable<T> FindFrom<T>(string name) where T : IDataBinding
        {
            return Bindings.OfType<T>().Where(b => b.BindFrom == name).ToList();
        }

        public IDataBinding[] FindTo(string name)
        {
            return FindTo(name, null);
        }

        public IDataBinding[] FindTo(string name, Type t)
        {
            return Bindings.Where(b => b.BindTo == name && IsOfType(b, t)).ToArray();
        }

        /// <summary>
        /// Bindings of the type whose BindTo is the name, not marked deleted: a control UI takes the
        /// one found as the element's current binding (a Grenzlegende's map, a Lupe's master).
        /// </summary>
        public IEnumerable<T> FindTo<T>(string name) where T : IDataBinding
        {
            return Bindings.OfType<T>().Where(b => !b.Deleted && b.BindTo == name).ToList();
        }

        public IDataBinding[] FindFromTo(string from, string to, Type t)
        {
            return Bindings.Where(b => b.BindFrom == from && b.BindTo == to && IsOfType(b, t)).ToArray();
        }

        public List<T> FindByType<T>(bool bEnumDeletedOnes = false) where T : class
        {
            return LTComponentHelper.FindByType<T>(this, bEnumDeletedOnes);
        }

        public ILTComponent FindComponentByName(string name)
        {
            return LTComponentHelper.FindComponentByName(this, name);
        }

        private static bool IsOfType(IDataBinding b, Type t)
        {
            return t == null || t.IsInstanceOfType(b);
        }
        #endregion

        #region Order and binding
        /// <summary>
        /// Binds all bindings that are not deleted, in their order. A binding that fails is logged
        /// to the document's read status and the others go on. Raises AsyncDataBindFinished afterwards.
        /// </summary>
        public void LoadDataBindings()
        {
            foreach (IDataBinding binding in Bindings.ToList())
            {
                if (binding.Document == null)
                {
                    binding.Document = doc;
                }
                if (binding.Deleted)
                {
                    continue;
                }
                try
                {
                    binding.Bind();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceWarning("DataBindingManager.LoadDataBindings: {0} ({1}): {2}", binding.GetType().Name, binding.Name, ex.Message);
                    ((IXmlStatusLogger)doc)?.Log(new XmlStatusLoggerArgs(XmlStatusInfoType.Error, Properties.Resources.StatusTextDataBind, ex.Message, ex));
                }
            }
            // Raised once the document has been read to its end, so the control UIs bound after the
            // bindings (sheets switch painting on, structures their table commands) receive it.
            Deferrer.EnqueueDeferredAction(() => AsyncDataBindFinished?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Orders the bindings so that a binding whose source (BindFrom) is the target of other
        /// bindings comes after them; otherwise the order stays. Cycles keep their order.
        /// </summary>
        public void SortBindings()
        {
            List<ILTComponent> items = Items.ToArray().ToList();
            List<ILTComponent> sorted = new List<ILTComponent>();
            HashSet<ILTComponent> done = new HashSet<ILTComponent>();
            HashSet<ILTComponent> visiting = new HashSet<ILTComponent>();

            void Visit(ILTComponent c)
            {
                if (done.Contains(c) || !visiting.Add(c))
                {
                    return;
                }
                IDataBinding b = c as IDataBinding;
                if (b != null && b.BindFrom != null)
                {
                    foreach (ILTComponent other in items)
                    {
                        if (!ReferenceEquals(other, c) && other is IDataBinding ob && ob.BindTo == b.BindFrom)
                        {
                            Visit(other);
                        }
                    }
                }
                visiting.Remove(c);
                if (done.Add(c))
                {
                    sorted.Add(c);
                }
            }

            foreach (ILTComponent c in items)
            {
                Visit(c);
            }

            SuspendChangedEvent();
            try
            {
                for (int i = 0; i < sorted.Count; i++)
                {
                    if (Items.IndexOf(sorted[i]) != i)
                    {
                        Items.MoveTo(sorted[i], i);
                    }
                }
            }
            finally
            {
                ResumeChangedEvent();
            }
        }

        /// <summary>
        /// Moves the binding before every other binding that links the named component, so it is
        /// bound first.
        /// </summary>
        public void EnsureFirstBinding(IDataBinding binding, string name)
        {
            if (binding == null || name == null)
            {
                return;
            }
            int current = Items.IndexOf(binding);
            if (current < 0)
            {
                return;
            }
            int first = -1;
            for (int i = 0; i < Items.Count; i++)
            {
                IDataBinding b = Items[i] as IDataBinding;
                if (b != null && !ReferenceEquals(b, binding) && (b.BindFrom == name || b.BindTo == name))
                {
                    first = i;
                    break;
                }
            }
            if (first >= 0 && first < current)
            {
                Items.MoveTo(binding, first);
            }
        }
        #endregion

        #region IDisposable
        public override void Dispose()
        {
            Items.ItemAdded -= Items_ItemAdded;
            foreach (IDataBinding binding in Bindings.ToList())
            {
                try
                {
                    binding.UnBind();
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceAndReportError("DataBindingManager.Dispose: UnBind", ex, false, false);
                }
            }
            base.Dispose();
        }
        #endregion

        #region XML
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

        public override XmlSchema GetSchema()
        {
            return null;
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
            foreach (IDataBinding binding in Bindings)
            {
                binding.Document = doc;
            }
        }
        #endregion

        /// <summary>
        /// Diagnostics: sorts the bindings of the document (SortBindings).
        /// </summary>
        public class TestCommandSortBindings : XamlCommand
        {
            public TestCommandSortBindings() : base("Bindungen sortieren")
            {
            }

            public EMDocument Document { get; set; }

            protected override void OnUpdate(CommandUpdateArgs updateArgs)
            {
                base.OnUpdate(updateArgs);
                Enabled = Document != null;
            }

            protected override System.Threading.Tasks.Task OnExecuteAsync(CommandExecuteArgs executeArgs)
            {
                Document?.DataBindingManager.SortBindings();
                return System.Threading.Tasks.Task.CompletedTask;
            }
        }
    }
}
