/*
 * Report iteration controller for island display pages. Before each page it switches filtered data
 * sources to their filtered view, lays out the report, optionally converts every classification
 * under the iteration area to user-defined mode, and hides report headers on the row-0 page. Each
 * of these changes queues into the Veränderungen an action that undoes it, and the base
 * preparation runs after them. The class also decides which objects remain visible in a partial
 * surrounding, exposes filtered views as filterable sources, persists its settings as XML, and
 * lets a HierarchyRequested handler supply page hierarchies when file output is enabled.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Interfaces;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using static BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.DataFilterIterationController;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.Internal;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.App.Reporting.IterationController.FilterValueCollections;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using System.Xml;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis;
using BriveVik.Common.Logging;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Common.Hierarchy;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Easymap.App.Reporting.DataBindings;
using BriveVik.Easymap.App.Reporting.Internal;
using BriveVik.Common.Interfaces;

namespace BriveVik.Easymap.App.Reporting.IterationController
{
    public class EMInseldarstellungIterationController : InseldarstellungIterationController, IEditingMetaDescription, IEditCanInsert, IProvideDataSourcesWithoutBind
    {
        public EMInseldarstellungIterationController()
        {
            // On by default; ReadXml keeps this value when the attribute is absent.
            UseEinheitsklassifizierung = true;
        }

        /// <summary>
        /// When true and IterationArea is set, each page preparation switches all classifications
        /// under the area to user-defined mode.
        /// </summary>
        public bool UseEinheitsklassifizierung { get; set; }

        public Internal.FileOutputOptions FileOutputOption { get; set; }

        public string ObjectDescription => IterationController_Resources.Inseldarstellungsreport;

        public string EditHints => IterationController_Resources.InseldarstellungsreportDesc;

        protected override void InternalPreparePage(PreparePageArgs args, Veränderungen v)
        {
            foreach (FilteredTableEntry fte in FilteredTablesCollection)
            {
                IFilteredViewSourceChanged fvs = fte.DataSource as IFilteredViewSourceChanged;
                // Only sources not yet using the filtered view are switched, so the restore action
                // sets false only on sources this method changed; sources already on the filtered
                // view are left alone.
                if (fvs != null && !fvs.UseFilteredView)
                {
                    v.Aktionen.Add(delegate ()
                    {
                        fvs.UseFilteredView = false;
                    });
                    fvs.UseFilteredView = true;
                }
            }

            WindowlessContainer master = args.GetReport(this)?.Master;
            if (master != null) master.PerformLayout();

            if (IterationArea != null && UseEinheitsklassifizierung)
            {
                // A null predicate selects every classification under the iteration area.
                ReportKlassifizierungHelper.SetKlassifizierungenToBenutzerdefiniert(
                    IterationArea, /*changeKlassifizierung*/ null, v);
            }

            //* ReportHeader for row 0
            EMReportComponent rc = args.GetReport(this) as EMReportComponent;
            if (rc != null)
            {
                uint elementIndex = PageIndexToElementIndex(args.PageIndex);
                if (elementIndex == uint.MaxValue - 1) //row 0
                {
                    foreach (var rh in rc.GetReportHeaders())
                    {
                        // Each header's own visibility is captured before hiding, so a header that
                        // was already hidden stays hidden after the restore.
                        bool currentVisible = rh.Visible;
                        v.Aktionen.Add(delegate ()
                        {
                            rh.Visible = currentVisible;
                        });
                        rh.Visible = false;
                    }
                }
            }
            // Runs after all local changes, so the base preparation sees the filtered views, the
            // converted classifications and the hidden headers.
            base.InternalPreparePage(args, v);
        }

        /// <summary>
        /// Objects implementing IReportVisibilityEx decide for themselves. Otherwise analysis
        /// layers, area text layers, area layers and aggregation layers are hidden, except that an
        /// AggregationBorderLayer passes the aggregation test; every other object is shown.
        /// </summary>
        protected override bool ShowIfPartialUmgebung(object obj)
        {
            IReportVisibilityEx rv = obj as IReportVisibilityEx;
            if (rv != null)
            {
                return rv.ShowIfPartialReportUmgebung;
            }
            else
            {
                if (obj is IAnalysisLayer) return false;
                if ((obj as GeographicLayer)?.LogicalLayer is ILogicalAreatextLayer) return false;
                if ((obj as GeographicLayer)?.LogicalLayer is ILogicalAreaLayer) return false;
                if ((obj as GeographicLayer)?.LogicalLayer is AggregationBaseLayer && !((obj as GeographicLayer).LogicalLayer is AggregationBorderLayer)) return false;
                return true;
            }
        }

        /// <summary>
        /// True only when the logical layer provides a mask and the layer is not an
        /// AnalysisGeographicLayer.
        /// </summary>
        public static bool IsAllowedGeographicLayer(GeographicLayer gl)
        {
            var result = gl.LogicalLayer is IMaskProvider;
            result &= !(gl is AnalysisGeographicLayer);
            return result;
        }

        public static bool IsAllowedVirtualChildLayer(IVirtualChildProvidingLayer vcl)
        {
            // Only symbol analysis layers qualify as virtual child layers.
            return vcl is SymbolAnalysisLayer;
        }

        protected override IDataSource GetFilterableDataSource(object ds)
        {
            // Sources without a filtered view yield null.
            IFilteredViewSource fvs = ds as IFilteredViewSource;
            if (fvs == null) return null;
            return fvs.GetFilteredView();
        }

        bool IEditCanInsert.CanInsert(IObjectNavigator nav, WindowlessContainer master)
        {
            // Insertion is allowed only when the master contains at least one GeographicArea.
            return master.FindByType<GeographicArea>(/*direction*/ false).Count > 0;
        }

        internal string OldStyleUniqueFilteredDataSourceColumnName { get; set; }

        /// <summary>
        /// Own attributes are read before base.ReadXml handles the child elements. The legacy
        /// DataFilterColumnName attribute, when present, is stored in ExtendedProperties after the
        /// base has finished reading.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            var ext = new LTXmlReaderHelper(reader);

            FileOutputOption = ext.GetEnumValue(nameof(FileOutputOption), this.FileOutputOption);
            this.UseEinheitsklassifizierung = ext.GetAttribute(nameof(UseEinheitsklassifizierung), UseEinheitsklassifizierung);
            string olduniquedatasourcecolumn = ext.GetAttribute("DataFilterColumnName", OldStyleUniqueFilteredDataSourceColumnName);

            ext.ReadElements(base.ReadXml);
            if (olduniquedatasourcecolumn != null)
            {
                ExtendedProperties["OldStyleUniqueFilteredDataSourceColumnName"] = olduniquedatasourcecolumn;
            }
        }

        /// <summary>
        /// Writes only the two settings as attributes; the legacy column name is not written here.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            var ext = new LTXmlWriterHelper(writer);

            ext.WriteEnumValue(nameof(FileOutputOption), this.FileOutputOption);
            ext.WriteAttributeString(nameof(UseEinheitsklassifizierung), UseEinheitsklassifizierung);

            ext.WriteBaseClass(base.WriteXml);
        }

        public void ProvideDataSources(IObjectNavigator nav)
        {
            // Each filtered table entry checks its data source against the navigator.
            foreach (var fte in this.FilteredTablesCollection)
            {
                fte.CheckDataSource(nav);
            }
        }

        public event EventHandler<HierarchyRequestedArgs> HierarchyRequested;
        /// <summary>
        /// With FileOutputOptions.None the result is an empty collection and no event is raised.
        /// Otherwise a handler that sets Handled supplies the result, even a null one, and only an
        /// unhandled or unsubscribed event falls through to the base implementation.
        /// </summary>
        protected override PageHierarchyDescriptionCollection InternalGetPageHierarchies(object elementKey)
        {
            if (FileOutputOption == Internal.FileOutputOptions.None)
            {
                return new PageHierarchyDescriptionCollection();
            }
            else
            {
                var args = new HierarchyRequestedArgs(elementKey, IteratedLayer, IncludeIteratedLayerInPageHierarchy);
                HierarchyRequested?.Invoke(this, args);
                if (args.Handled)
                    return args.HierarchicalEntities;
            }

            return base.InternalGetPageHierarchies(elementKey);
        }
    }

    /// <summary>
    /// Carries the element key, the iterated layer and the include flag to HierarchyRequested
    /// handlers. Handled starts false, and a handler sets it together with HierarchicalEntities to
    /// replace the base hierarchy.
    /// </summary>
    public class HierarchyRequestedArgs : EventArgs
    {
        public HierarchyRequestedArgs(
            object key,
            IVirtualChildProvidingLayer layer,
            bool includeBaseLayer)
        {
            Key = key;
            Layer = layer;
            IncludeBaseLayer = includeBaseLayer;
            Handled = false;
        }

        public object Key { get; }

        public IVirtualChildProvidingLayer Layer { get; }

        public bool IncludeBaseLayer { get; }

        public PageHierarchyDescriptionCollection HierarchicalEntities { get; set; }

        public bool Handled { get; set; }
    }
}
