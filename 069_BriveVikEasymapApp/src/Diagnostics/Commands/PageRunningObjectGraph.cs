using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
    /// <summary>
    /// The object graph of a document: the running objects are the nodes, the data bindings the
    /// edges (from the component the binding reads to the one it feeds). Each binding is listed
    /// once with both ends and their types; a component without any binding is listed alone.
    /// </summary>
    internal class PageRunningObjectGraph : WizardPage
    {
        /// <summary>
        /// One binding as an edge of the graph, with the names of its ends resolved against the
        /// document.
        /// </summary>
        public class NormalizedDataBindingWrapper
        {
            public NormalizedDataBindingWrapper(IDataBinding dataBinding, ILTComponent from, ILTComponent to)
            {
                DataBinding = dataBinding;
                From = from;
                To = to;
            }

            public IDataBinding DataBinding { get; private set; }

            public ILTComponent From { get; private set; }

            public ILTComponent To { get; private set; }

            public string BindingName => (DataBinding as ILTComponent)?.Name ?? DataBinding?.GetType().Name;

            public string FromName => From?.Name ?? DataBinding?.BindFrom;

            public string ToName => To?.Name ?? DataBinding?.BindTo;
        }

        private readonly ListView m_list;
        private EMDocument m_document;

        public PageRunningObjectGraph()
        {
            Caption = "Objektgraf";
            Description = "Laufende Objekte der Kartenmappe und ihre Datenbindungen";

            m_list = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                GridLines = true,
            };
            m_list.Columns.Add("Von", 220);
            m_list.Columns.Add("Typ (von)", 200);
            m_list.Columns.Add("Bindung", 220);
            m_list.Columns.Add("Nach", 220);
            m_list.Columns.Add("Typ (nach)", 200);
            Controls.Add(m_list);

            PageActivating += (s, e) => Fill();
        }

        public EMDocument Document
        {
            get { return m_document; }
            set { m_document = value; }
        }

        /// <summary>
        /// The bindings of the document as edges, in the order of the running object table.
        /// </summary>
        public List<NormalizedDataBindingWrapper> GetEdges()
        {
            var result = new List<NormalizedDataBindingWrapper>();
            if (m_document == null)
                return result;
            RunningObjectTable rot = m_document.RunningObjectTable;
            foreach (ILTComponent c in rot)
            {
                IDataBinding binding = c as IDataBinding;
                if (binding == null)
                    continue;
                result.Add(new NormalizedDataBindingWrapper(binding, Find(rot, binding.BindFrom), Find(rot, binding.BindTo)));
            }
            return result;
        }

        private static ILTComponent Find(RunningObjectTable rot, string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            return rot.FirstOrDefault(c => c != null && c.Name == name);
        }

        private void Fill()
        {
            m_list.BeginUpdate();
            try
            {
                m_list.Items.Clear();
                if (m_document == null)
                    return;

                List<NormalizedDataBindingWrapper> edges = GetEdges();
                var bound = new HashSet<ILTComponent>();
                foreach (NormalizedDataBindingWrapper edge in edges)
                {
                    var item = new ListViewItem(edge.FromName ?? string.Empty);
                    item.SubItems.Add(edge.From?.GetType().Name ?? string.Empty);
                    item.SubItems.Add(edge.BindingName ?? string.Empty);
                    item.SubItems.Add(edge.ToName ?? string.Empty);
                    item.SubItems.Add(edge.To?.GetType().Name ?? string.Empty);
                    item.Tag = edge;
                    m_list.Items.Add(item);
                    if (edge.From != null) bound.Add(edge.From);
                    if (edge.To != null) bound.Add(edge.To);
                    if (edge.DataBinding is ILTComponent b) bound.Add(b);
                }

                foreach (ILTComponent c in m_document.RunningObjectTable)
                {
                    if (c == null || bound.Contains(c))
                        continue;
                    var item = new ListViewItem(c.Name ?? string.Empty);
                    item.SubItems.Add(c.GetType().Name);
                    item.Tag = c;
                    m_list.Items.Add(item);
                }
            }
            finally
            {
                m_list.EndUpdate();
            }
        }
    }
}
