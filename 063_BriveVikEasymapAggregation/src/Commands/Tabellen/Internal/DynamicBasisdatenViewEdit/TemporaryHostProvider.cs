using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Expression;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.DynamicBasisdatenViewEdit
{
    /// <summary>
    /// Builds a temporary preview view from a copy of the settings and hands out an editor host
    /// for a query over it, so expressions can be edited and checked without touching the
    /// document's tables. The query has one column definition per column of the preview; its
    /// calculated columns are expression definitions, found by their name (InnerMostColumnName).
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
            // The preview gets its own copy of the settings, so edits through the host never reach
            // the settings of the page; it is built once here, not again later.
            var preview = new DynamicBasisdatenView();
            preview.SetProperties(m_properties, false, true);
            preview.ViewManager = m_doc.ViewManager;
            preview.IsPreview = true;
            preview.RecreateSelfUpdatingView();
            IDataSource rows = preview.GetList();
            // The query finds its table by name, among the data sources given to it.
            rows.Name = Guid.NewGuid().ToString();

            var view = new EMView(m_doc);
            view.DataSources = new ILTComponent[] { rows };
            var host = (EMViewEditorHost)view.CreateViewEditorHost();
            // The calculated columns' expressions name the preview's columns, so the query's
            // columns keep these names.
            host.AlwaysUseColumnDefinitionNames = true;
            m_hosts.Add(host, preview);

            var si = new SourceItem(rows);
            si.DataSourceCaption = m_properties.TableCaption;
            si.View = view;
            host.SelectedSourceItems.Add(si);

            foreach (Column col in rows.Columns)
            {
                if (col.Deleted || col.IsInfrastructureColumn)
                    continue;

                ColumnDefinition def;
                var ec = col as ExpressionColumnBase;
                if (ec != null)
                {
                    if (SkipColumnsWithErrors)
                    {
                        try
                        {
                            ec.VerifyExpression();
                        }
                        catch
                        {
                            continue;
                        }
                    }
                    def = new ColumnDefinition();
                    def.IsExpressionColumn = true;
                    def.Expression = ec.Expression;
                    def.InnerMostColumnName = col.Name;
                    def.Caption = col.Caption;
                    def.DataType = col.DataType;
                    def.TypeConverter = col.TypeConverter;
                    def.TypeEditor = col.TypeEditor;
                    def.ExtendedProperties.AddRange(col.ExtendedProperties);
                    host.AddColumnDefinition(def);
                }
                else
                {
                    def = host.AddColumnDefinition(si, col.Name);
                }
                def.Name = col.Name;
                def.Visible = col.Visible;
            }
            return host;
        }

        public void ReleaseTemporaryHost(IViewEditorHost host)
        {
            if (host == null)
                return;

            DynamicBasisdatenView preview;
            if (m_hosts.TryGetValue(host, out preview))
            {
                m_hosts.Remove(host);
                var view = host.View as EMView;
                host.Dispose();
                view?.Dispose();
                preview.ViewManager = null;
                preview.Dispose();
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
