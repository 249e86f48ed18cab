/*
 * Connects a named analysis to a named grid control in the same document and shows the analysis's
 * table there read-only. Bind looks up the grid (BindTo) and the analysis (BindFrom) by name only
 * while they are not yet cached, validates the analysis table, and refreshes the row-state
 * registration for the analysis layer. It then installs a filter-row factory and assigns the data
 * source last. UnBind detaches the grid and drops the cached references, so the next Bind resolves
 * both names again. XML persistence only passes through to the base class.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Properties;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Undo;
using BriveVik.WindowlessComponents;
using System;
using System.Xml;

namespace BriveVik.Easymap.App.DataBinding
{
    [BoundProperty("BindFrom", BindingType.normal)]
    [BoundProperty("BindTo", BindingType.forceDeletion)]
    [SerializationUndo]
    public class AnalysisTableViewBinder : BaseDataBinder, IUpdateSupport
    {
        /// <summary>
        /// Cached lookup results; they stay null until the first Bind and are reset by UnBind.
        /// </summary>
        private GridControl m_Grid;
        private Analysis m_Analyse;
        private WindowlessContainer m_BoundContainer;

        public AnalysisTableViewBinder() { }

        public override void Bind()
        {
            // A deleted binder is left alone, and no lookup or exception happens.
            if (Deleted) return;
            if (Document == null) throw new InvalidOperationException("Document=null");

            // The lookup by name runs only once per bind cycle; a missing component or one that is
            // not a GridControl throws.
            if (m_Grid == null)
            {
                var grid = Document.NodeManager.FindComponentByName(BindTo);
                if (grid == null || !(grid is GridControl)) throw new InvalidOperationException(BindTo + " nicht gefunden!");
                m_Grid = grid as GridControl;
            }

            if (m_Analyse == null)
            {
                var analyse = Document.AnalysisManager.FindComponentByName(BindFrom);
                if (analyse == null || !(analyse is Analysis)) throw new InvalidOperationException(BindFrom + " nicht gefunden!");
                m_Analyse = analyse as Analysis;
                // The container is derived together with the analysis, so both are cached or reset
                // as a pair.
                m_BoundContainer = GetKopplungTarget(m_Analyse);
            }

            m_Grid.ReadOnly = true;
            m_Grid.CanRenameColumn = true;

            // A null result can only mean a null analysis or a null ToDataSource, and both are
            // rejected here.
            var ds = InitializeAnalysisDataSource(Document, m_Analyse);
            if (ds == null) throw new InvalidOperationException("183714062012: Analysen müssen nun eine IDataSource bei GetList liefern!");

            // The row-state registration is refreshed before the grid receives the data source.
            CheckAutoKopplung(Document, m_Analyse, m_BoundContainer);

            // Each filter row the grid creates gets this binder's document together with the data
            // source it is built for.
            m_Grid.CreateFilterRowFunc = (tDs) => new EMFilterRow(Document, tDs);

            m_Grid.DataSource = ds;
        }

        /// <summary>
        /// For a MapBasedAnalysis the target is its Layer, and a SymbolicMapBasedAnalysis uses
        /// AnalyseLayer. A later check overwrites an earlier one. Any case that ends with null,
        /// including a map-based analysis without a Layer, falls back to AnalyseLayer.
        /// </summary>
        public static WindowlessContainer GetKopplungTarget(Analysis a)
        {
            WindowlessContainer KoppelTarget = null;
            if (a is MapBasedAnalysis) KoppelTarget = ((MapBasedAnalysis)a).Layer;
            if (a is SymbolicMapBasedAnalysis) KoppelTarget = (WindowlessContainer)a.AnalyseLayer;
            if (KoppelTarget == null) KoppelTarget = (WindowlessContainer)a.AnalyseLayer;
            return KoppelTarget;
        }

        /// <summary>
        /// Registers the analysis's outer group-by column as the bound column for the container
        /// key. If the previous column differs, for example "Region" before and "District" now, the
        /// "Region" entry is removed and "District" is added. If it is unchanged, AddRegEntry is
        /// simply called again. Nothing is registered when the data source is missing or when the
        /// key, the source name or the column name is empty.
        /// </summary>
        public static void CheckAutoKopplung(EMDocument document, IAnalysis a, WindowlessContainer boundContainer)
        {
            var ds = a.ToDataSource();
            if (ds == null) return;
            var sourceName = ds.Name;
            var boundColName = GetBoundColumnName(a);
            var boundContainerKey = boundContainer.Key();
            if (!(string.IsNullOrEmpty(boundContainerKey) || string.IsNullOrEmpty(sourceName) || string.IsNullOrEmpty(boundColName)))
            {
                var oldColName = document.RowStateManager.GetBoundColumn(ds, boundContainerKey);
                if (oldColName != boundColName) document.RowStateManager.RemoveRegEntry(ds, oldColName, boundContainerKey, false);
                document.RowStateManager.AddRegEntry(ds, boundColName, boundContainerKey, true);
            }
        }

        public static void CheckAutoKopplung(EMDocument document, Analysis a)
        {
            CheckAutoKopplung(document, a, GetKopplungTarget(a));
        }

        /// <summary>
        /// Returns null for a null analysis. Otherwise the table is validated against the document
        /// before it is converted.
        /// </summary>
        public static BriveVik.Data.Common.IDataSource InitializeAnalysisDataSource(EMDocument doc, Analysis a)
        {
            if (a == null) return null;
            EMDataSourceValidation.ValidateTable(a, doc);
            return a.ToDataSource();
        }

        /// <summary>
        /// Clearing the cached grid and analysis forces Bind to look them up by name again.
        /// </summary>
        public override void UnBind()
        {
            if (m_Grid != null) m_Grid.DataSource = null;

            if (m_Grid != null)
            {
                m_Grid.DataSource = null;
                m_Grid = null;
            }

            if (m_Analyse != null) m_Analyse = null;
            m_BoundContainer = null;
        }

        public override void Dispose()
        {
            UnBind();
            // Dropping the update-event subscribers keeps disposed binders from holding references
            // to listeners.
            BeginUpdate = null;
            EndUpdate = null;
            base.Dispose();
        }

        #region private support

        /// <summary>
        /// Only map-based and record-based analyses have a bound column. For any other type the
        /// null result makes CheckAutoKopplung skip the registration.
        /// </summary>
        public static String GetBoundColumnName(IAnalysis a)
        {
            var mba = a as MapBasedAnalysis;
            if (mba != null) return mba.OuterGroupByColumnName;
            var rba = a as RecordbasedAnalysis;
            if (rba != null) return rba.OuterGroupByColumnName;
            return null;
        }

        #endregion private support

        #region IUpdate-Support

        public event BeginUpdateEventHandler BeginUpdate;

        private void RaiseBeginUpdate(string ActionName)
        {
            if (BeginUpdate != null) BeginUpdate(this, new BeginUpdateEventArgs(ActionName));
        }

        public event EventHandler EndUpdate;

        private void RaiseEndUpdate()
        {
            if (EndUpdate != null) EndUpdate(this, EventArgs.Empty);
        }

        #endregion IUpdate-Support

        #region IPersistable

        /// <summary>
        /// The binder has no elements of its own, so reading and writing go through the base class
        /// only.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            var reh = new LTXmlReaderHelper(reader);
            reh.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            var weh = new LTXmlWriterHelper(writer);
            weh.WriteBaseClass(base.WriteXml);
        }

        #endregion IPersistable
    }
}
