using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Data.Common.Columns.Expression;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.DynamicBasisdatenViewEdit
{
    /// <summary>
    /// Builds a temporary preview view from a copy of the settings and hands out an editor host
    /// on it, so expressions can be edited and checked without touching the document's tables.
    /// The views and hosts are released on ReleaseTemporaryHost or at the latest on Dispose.
    /// </summary>
    internal class TemporaryHostProvider : IDisposable
    {
        private readonly BasisdatenViewFactoryProperties m_properties;
        private readonly EMDocument m_doc;
        private readonly Dictionary<IViewEditorHost, DynamicBasisdatenView> m_hosts = new Dictionary<IViewEditorHost, DynamicBasisdatenView>();

        public TemporaryHostProvider(BasisdatenViewFactoryProperties properties, EMDocument doc)
        {
            m_properties = properties;
            m_doc = doc;
            SkipColumnsWithErrors = true;
        }

        /// <summary>
        /// When set, calculated columns whose expression does not evaluate are left out of the
        /// host; when cleared they stay, so UpdateAll reports them.
        /// </summary>
        public bool SkipColumnsWithErrors { get; set; }

        public IViewEditorHost GetTemporaryHost()
        {
            // The view gets its own copy of the settings, so edits through the host never reach
            // the settings of the page.
            var view = new DynamicBasisdatenView(m_doc, m_properties);
            view.ViewManager = m_doc.ViewManager;
            view.IsPreview = true;
            view.RecreateSelfUpdatingView();

            IViewEditorHost host = view.CreateViewEditorHost();
            m_hosts.Add(host, view);

            if (SkipColumnsWithErrors)
            {
                foreach (var def in host.ColumnDefinitions.ToList())
                {
                    if (def.Column is ExpressionColumnBase ec)
                    {
                        try
                        {
                            ec.VerifyExpression();
                        }
                        catch
                        {
                            host.RemoveColumnDefinition(def);
                        }
                    }
                }
            }
            return host;
        }

        public void ReleaseTemporaryHost(IViewEditorHost host)
        {
            if (host == null)
                return;

            DynamicBasisdatenView view;
            if (m_hosts.TryGetValue(host, out view))
            {
                m_hosts.Remove(host);
                host.Dispose();
                view.ViewManager = null;
                view.Dispose();
            }
        }

        public void Dispose()
        {
            foreach (var host in m_hosts.Keys.ToList())
            {
                ReleaseTemporaryHost(host);
            }
        }
    }
}
