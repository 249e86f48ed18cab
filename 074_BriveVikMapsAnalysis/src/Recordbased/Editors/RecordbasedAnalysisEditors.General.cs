/*
 * Editors that build the property pages for record-based map analyses and keep those pages in sync
 * with the analysis being edited. ClassifiedAnalysisEditor asks the analysis implementation for
 * its own editor and configures each classification page it returns. It subscribes to each page's
 * column changes, writes the chosen column back into the analysis's DataColumnNames, and refreshes
 * the page's data. DiagrammanalyseEditor does the same for chart editors from the chart editor
 * factory, copying their column names back wholesale whenever they change. The graph, heatmap and
 * isolines editors build on the classified editor; the heatmap editor also times a trial render to
 * show a performance hint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Charts;
using BriveVik.Charts.Winforms;
using BriveVik.Classify;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Data.Enumerators;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization;
using IMultiChartEditor = BriveVik.Charts.Winforms.IMultiChartEditor;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;

namespace BriveVik.Maps.Analysis.Recordbased.Editors
{
    #region Klassifizierungsanalyse
    /// <summary>
    /// Basis-Editor für die Analysen
    /// <see cref="Isolinienanalyse"/>,
    /// <see cref="Heatmapanalyse"/>,
    /// <see cref="Graphanalyse"/>
    /// und allen declarativ implementierten Analysen
    /// </summary>
    /// <remarks>
    /// Standardbeschriftung generieren ist immer einzeilig
    /// </remarks>
    public class ClassifiedAnalysisEditor : RecordbasedAnalysisEditor
    {
        /// <summary>
        /// The analysis as its implementation provider; the same object is passed to the base
        /// constructor cast to RecordbasedAnalysis.
        /// </summary>
        protected IKlassifizierteAnalyseImplementationProvider m_sa;
        /// <summary>
        /// Editor of the analysis implementation, rebuilt on each GetPropertyPages call; its pages
        /// become the classification pages.
        /// </summary>
        AnalysisEditor m_implEditor;
        /// <summary>
        /// Classification pages in implementation order, one per entry of DataColumnNames; null
        /// until GetPropertyPages has run, which keeps IsValid false.
        /// </summary>
        List<PageKlassifizierung> m_ppsKlass;

        public ClassifiedAnalysisEditor(IKlassifizierteAnalyseImplementationProvider sa)
            : base((RecordbasedAnalysis)sa)
        {
            m_sa = sa;
        }

        /// <summary>
        /// Handlers are detached before the implementation editor is disposed, and the reference is
        /// cleared, so a later call finds nothing to dispose twice.
        /// </summary>
        public override void Dispose()
        {
            // Pages that are already disposed are skipped, because detaching from them is not
            // needed.
            if (m_ppsKlass != null) foreach (PageKlassifizierung pkl in m_ppsKlass) if (pkl != null && !pkl.IsDisposed)
                        pkl.DataColumnChanged -= new EventHandler(pkl_DataColumnChanged);
            if (m_implEditor != null)
            {
                // Subclasses get the implementation editor before it is disposed, while it can
                // still be read.
                OnBeforeDisposeImplementationEditor(m_implEditor);
                m_implEditor.Dispose();
            }
            m_implEditor = null;

            base.Dispose();
        }


        /// <summary>
        /// Null until GetPropertyPages has created the editor, and null again after Dispose.
        /// </summary>
        protected AnalysisEditor ImplementationEditor
        {
            get { return m_implEditor; }
        }


        /// <summary>
        /// andere Analyse als aktuell geoeffnet
        /// </summary>
        /// <param name="oNav"></param>
        /// <param name="reason"></param>
        protected override void InitializeAnalysisWithDefaults(IAnalysisEditingController oNav, InitializeAnalysisWithDefaultsReasons reason)
        {
            // Fills in default data columns after the base initialization, so that each
            // classification has a column to work on, then marks each classification as data bound
            // or not.
            base.InitializeAnalysisWithDefaults(oNav, reason);
            // Precondition: exactly one data column name per classification of the implementation.
            if (m_analysis.DataColumnNames.Count != m_sa.AnalysisImplementation.Count) throw new Exception("#DataColumnNames ungleich #Klassifizierungen");
            var table = m_analysis.GeoReferencableSelectedTable;
            // Index i addresses both DataColumnNames and the classification list, which is why the
            // counts must match.
            for (int i = 0; i < m_sa.AnalysisImplementation.Count; i++)
            {
                Column[] cols = GetAvailableColumns(i).ToArray();
                var mustSetInitialDataColumn = (m_analysis.AllowNullDataColumnNames(i) && m_analysis.DataColumnNames.Count < i) || (!m_analysis.AllowNullDataColumnNames(i) && m_analysis.DataColumnNames[i] == null);

                if (mustSetInitialDataColumn)
                {
                    // Analyse referenziert keine Tabelle oder dieser Index kann auf NULL gesetzt werden
                    String columnName = null;
                    if (!m_analysis.AllowNullDataColumnNames(i))
                        columnName = EditorPreselectionHelper.GetInitialDataColumn(cols); m_analysis.DataColumnNames[i] = columnName;
                }

                // A classification is data bound only when its index has a column name, so a
                // nullable index left at null stays unbound.
                var kl = m_sa.AnalysisImplementation?.GetKlassifizierung(i);
                if (kl != null)
                    KlassifizierungHelper.SetDataBound(
                        kl
                        , m_analysis.DataColumnNames[i] != null
                        , m_sa.AnalysisImplementation.TagType
                        , m_sa.AnalysisImplementation.GetEditedFeature(i)
                        );
            }
            // Runs once after all columns are set, so the dynamic classification is rebuilt from
            // the final column set.
            m_analysis.ForcePendingUpdateDynamicKlassifizierung();


        }


        /// <summary>
        /// Wird von der Oberklasse aufgers
        /// </summary>
        protected virtual String GetLabellingErlaeuterung()
        {
            return null;
        }

        /// <summary>
        /// Wird von der Oberklasse aufgers
        /// </summary>
        protected virtual String GetLabellingHeader()
        {
            // Shape output analyses label with plain text; all others label symbols.
            if (m_analysis is IShapeOutputAnalysis) return RecordbasedAnalysisEditors_Resources.Text;
            else return RecordbasedAnalysisEditors_Resources.Symboltext;
        }


        /// <summary>
        /// Für Verwendung bei Neuinitialisierung
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        protected virtual IEnumerable<Column> GetAvailableColumns(int i)
        {
            // Only columns whose data type the classification helper supports are offered; the
            // default ignores i.
            return m_analysis.GeoReferencableSelectedTable.Columns.Where(_c => KlassifizierungHelper.IsSupportedType(_c.DataType));
        }

        protected virtual String GetPreselectedColumnName(int i)
        {
            // A stored column that is no longer offered, for example after a table change, is
            // shown as the error placeholder column; a null name is returned unchanged.
            if (m_analysis.DataColumnNames[i] != null && !GetAvailableColumns(i).Select(_c => _c.Name).Contains(m_analysis.DataColumnNames[i])) return PlaceholderErrorColumn.ErrorColumnName;
            return m_analysis.DataColumnNames[i];
        }

        protected virtual void OnAddCustomClassifyCommands(ISupportsExternalCommands suppExtCmds)
        {

        }

        /// <summary>
        /// Gives subclasses a chance to add classify commands to each classification page whose
        /// edit control accepts external commands; other pages are skipped.
        /// </summary>
        private void InsertCustomClassifyCommands(List<UserControl> l)
        {
            foreach (UserControl c in l)
            {
                var pk = c as PageKlassifizierung;
                if (pk != null)
                {
                    var suppExtCmds = pk.EditCtrl as ISupportsExternalCommands;
                    if (suppExtCmds != null)
                    {
                        OnAddCustomClassifyCommands(suppExtCmds);
                    }
                }
            }
        }

        /// <summary>
        /// Default-Implementierung tut nichts, zum Überschreiben, Angabe <see cref="PageKlassifizierung.AvailableColumns"/> ist hier nicht mehr möglich!
        /// </summary>
        /// <param name="pkl"></param>
        protected virtual void SpecialInitPageKlassifizierung(PageKlassifizierung pkl)
        {
        }

        /// <summary>
        /// Default-Implementierung tut nichts
        /// </summary>
        /// <param name="implementationEditor"></param>
        protected virtual void OnBeforeDisposeImplementationEditor(AnalysisEditor implementationEditor)
        {
        }

        /// <summary>
        /// Default-Implementierung übernimmt PageFactory und PerformanceMonitorSource
        /// </summary>
        /// <param name="implementationEditor"></param>
        protected virtual void OnImplementationEditorCreated(AnalysisEditor implementationEditor)
        {
            // Passes this editor's page factory and performance source down, so pages built by the
            // implementation editor use the same ones.
            implementationEditor.PageFactory = this.PageFactory;
            implementationEditor.PerformanceMonitorSource = PerformanceMonitorSource;

        }
        protected bool RemovePage(UserControl c, List<UserControl> l)
        {
            // Returns false and leaves everything untouched when the page is not in the list.
            int ix = l.IndexOf(c); if (ix < 0) return false;
            var pk = c as PageKlassifizierung;
            if (pk != null)
            {
                if (!pk.IsDisposed) pk.DataColumnChanged -= new EventHandler(pkl_DataColumnChanged);
                // A classification page is also dropped from the tracked list, so it gets no more
                // column-change refreshes.
                m_ppsKlass.Remove(pk);
            }
            l.RemoveAt(ix);
            // The removed page is disposed here, so the caller must not use it afterwards.
            c.Dispose();
            return true;
        }

        public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
        {
            // Base pages come first; classification and extra pages are appended to the same list.
            var pps = base.GetPropertyPages(oNav);
            BeginInit();

            // Implementation der Unteranalyse als PageEditor generieren
            m_ppsKlass = new List<PageKlassifizierung>();
            // An editor from an earlier call is disposed before a new one is created.
            if (m_implEditor != null) m_implEditor.Dispose();

            List<UserControl> implpps = new List<UserControl>();
            // The implementation editor is created anew on each call and owns the classification
            // pages returned below.
            m_implEditor = m_sa?.AnalysisImplementation?.GetEditor();
            // With no implementation editor, initialization is ended and only the base pages are
            // returned.
            if (m_implEditor == null) { EndInit(); return pps; }

            // The hook runs before GetPropertyPages, so the page factory is in place when the
            // pages are built.
            OnImplementationEditorCreated(m_implEditor);
            implpps = m_implEditor.GetPropertyPages(oNav);
            for (int i = 0; i < implpps.Count; i++)
            {
                m_ppsKlass.Add(implpps[i] as PageKlassifizierung);
                // Um die Klassifizierungs-Pages herauszufinden
            }
            // Each implementation page must match one data column name, as in
            // InitializeAnalysisWithDefaults.
            if (implpps.Count != m_analysis.DataColumnNames.Count) throw new Exception("#DataColumnNames ungleich #Klassifizierungen");

            for (int i = 0; i < implpps.Count; i++)
            {
                // Each page is configured between its own BeginInit and EndInit calls, and the
                // column-change handler is attached last.
                m_ppsKlass[i].BeginInit();
                SpecialInitPageKlassifizierung(m_ppsKlass[i]);
                // Offers the "no data" choice only where the analysis allows a null column at this
                // index.
                m_ppsKlass[i].AllowChooseNoData = m_analysis.AllowNullDataColumnNames(i);
                // Preselects the stored column, or the error placeholder if that column is no
                // longer offered.
                m_ppsKlass[i].DataColumnName = this.GetPreselectedColumnName(i);

                m_ppsKlass[i].ShowAggregationMode = false;
                m_ppsKlass[i].ShowFormatierung = false;
                // Distribution detection runs only when dynamic classification is off.
                m_ppsKlass[i].TryDetectVerteilung = !m_analysis.EnableDynamicKlassifizierung;
                // Initialization mode is used here; table and column changes later use Change
                // mode.
                m_ppsKlass[i].SetDaten(GetCurrentDataForKlassifizierung(i), PageKlassifizierung.DataChangeModes.Initialization);
                m_ppsKlass[i].TypeConverter = GetCurrentTypeConverter(i);

                m_ppsKlass[i].AvailableColumns = GetAvailableColumns(i);

                // Classification brushes are limited to standard and texture brushes.
                m_ppsKlass[i].EditCtrl.AllowedBrushTypes = BrushTypes.Standard | BrushTypes.Texture;

                // Describes the edit control using the feature it edits.
                this.SetEditCtrlDescription(m_ppsKlass[i].EditCtrl, (Analysis)this.m_analysis, m_ppsKlass[i].EditCtrl.EditedFeature);
                // Attached after the preselection above.
                m_ppsKlass[i].DataColumnChanged += new EventHandler(pkl_DataColumnChanged);
                m_ppsKlass[i].EndInit();
            }

            // Standard-Klassifikations-Reihenfolge ist Z;L;F  (KlZwischen; KlLinien; KlFlaechen); um dies zu haben wird es umgestellt auf F;Z;L, sonst fehlnamen wegen Referenzierung
            if (implpps.Count == 3)
            {
                // Only the displayed order changes; m_ppsKlass keeps implementation order, and the
                // change handler finds the index by edited feature, not by position.
                pps.Add(implpps[2]); pps.Add(implpps[0]); pps.Add(implpps[1]);
            }
            else pps.AddRange(implpps);


            // Details, labelling and tooltip pages follow the classification pages, and custom
            // commands are added once all pages exist.
            InsertGenericPropertyPage(pps, m_sa, RecordbasedAnalysisEditors_Resources.Details);
            InsertLabellingPage(pps, this.GetLabellingHeader(), this.GetLabellingErlaeuterung());
            InsertTooltipPage(pps, RecordbasedAnalysisEditors_Resources.Tooltipps);
            InsertCustomClassifyCommands(pps);
            // Throws if validation fails, for example when the page count no longer matches the
            // column names.
            EndInit(); ThrowIfInvalid();
            return pps;
        }

        public override bool IsStartPage(UserControl page)
        {
            // The start page is the classification page whose edited feature is the
            // implementation's most important classification; every other page, or a missing
            // implementation, gives false.
            var pkl = page as PageKlassifizierung;
            if (pkl?.EditCtrl != null)
            {
                if (m_sa?.AnalysisImplementation != null)
                {
                    return pkl.EditCtrl.EditedFeature == KlassifizierteAnalyseImplementationHelper.GetMostImportantKlassifizierung(m_sa.AnalysisImplementation);
                }
            }

            return false;
        }

        /// <summary>
        /// Für Verwendung bei Neuinitialisierung
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        protected virtual System.ComponentModel.TypeConverter GetCurrentTypeConverter(int i)
        {
            // Returns null when index i has no column or the column is not in the current table;
            // otherwise the column's converter.
            String s = m_analysis.DataColumnNames[i];
            if (s == null) return null;
            var oCol = m_analysis.GeoReferencableSelectedTable.Columns[s];
            if (oCol == null) return null;
            return oCol.TypeConverter;
        }

        protected virtual bool IsAnzahlKlassifizierungPagesValid()
        {
            // One tracked classification page is required per data column name.
            return m_ppsKlass.Count == m_analysis.DataColumnNames.Count;

        }

        protected override Boolean IsValid()
        {
            // Also fails before GetPropertyPages has run, because m_ppsKlass is still null then.
            if (!base.IsValid()) return false;
            if (m_ppsKlass == null) return false;
            if (!IsAnzahlKlassifizierungPagesValid()) return false;
            return true;
        }



        protected override void OnTableChanged()
        {
            base.OnTableChanged();
            // Skipped during initialization and while the pages are invalid, for example before
            // any pages exist.
            if (Initializing || !Valid) return;

            for (int i = 0; i < m_ppsKlass.Count; i++)
            {
                // For each page, the offered columns, data and type converter are refreshed from
                // the new table in Change mode.
                m_ppsKlass[i].AvailableColumns = GetAvailableColumns(i);
                m_ppsKlass[i].SetDaten(GetCurrentDataForKlassifizierung(i), PageKlassifizierung.DataChangeModes.Change);
                m_ppsKlass[i].TypeConverter = GetCurrentTypeConverter(i);
            }
        }


        private void pkl_DataColumnChanged(object sender, EventArgs e)
        {
            // Changes raised while pages are being set up, or before the editor is valid, are
            // ignored.
            if (Initializing || !Valid) return;
            PageKlassifizierung pkl = (PageKlassifizierung)sender;
            Int32 i = -1;
            // Maps the page back to its classification index by comparing edited features, because
            // the page order in the dialog may differ.
            for (int n = 0; n < m_sa.AnalysisImplementation.Count; n++)
            {
                var oFeature = m_sa.AnalysisImplementation.GetEditedFeature(n);
                if (oFeature == pkl.EditCtrl.EditedFeature) i = n;
            }
            // A page whose feature matches no classification is an error.
            if (i == -1) throw new Exception(RecordbasedAnalysisEditors_Resources.ErrPassendePageKlassifizierungNichtGefunden);
            OnAspectChanged(pkl, i);
        }

        /// <summary>
        /// </summary>
        /// <param name="pkl"></param>
        /// <param name="n"></param>
        protected virtual void OnAspectChanged(PageKlassifizierung pkl, int n)
        {
            // While the error placeholder column is selected, the analysis keeps its old column.
            if (pkl.DataColumnNameInError) return;
            String sOldCol = m_analysis.DataColumnNames[n];
            // The new column is stored first, so the data and type converter below are read for
            // it.
            m_analysis.DataColumnNames[n] = pkl.DataColumnName;
            // Reloads the page's data for the new column in Change mode.
            pkl.SetDaten(GetCurrentDataForKlassifizierung(n), PageKlassifizierung.DataChangeModes.Change);
            pkl.TypeConverter = GetCurrentTypeConverter(n);
        }
    }

    #endregion


    #region Diagrammanalyse

    /// <summary>
    /// Editor for chart analyses: the chart editors supplied by the factory become pages, and their
    /// column selections are written back to the analysis.
    /// </summary>
    public class DiagrammanalyseEditor : RecordbasedAnalysisEditor
    {
        /// <summary>
        /// The analysis edited, typed as Diagrammanalyse; also passed to the base constructor.
        /// </summary>
        Diagrammanalyse m_da;

        public DiagrammanalyseEditor(Diagrammanalyse da)
            : base(da)
        {
            m_da = da;

        }

        public override void Dispose()
        {
            // Each chart editor is unsubscribed before it is disposed, so a disposed editor cannot
            // write column names back. The list is taken first: disposing a page disposes this editor.
            var mces = m_mces;
            m_mces = null;
            if (mces != null) foreach (IMultiChartEditor mce in mces)
                {
                    mce.DataColumnNamesChanged -= new EventHandler(Diagrammanalyse_DataColumnNamesChanged);
                    if (mce is IDisposable) ((IDisposable)mce).Dispose();
                }
            base.Dispose();
        }


        protected override void InitializeAnalysisWithDefaults(IAnalysisEditingController oNav, InitializeAnalysisWithDefaultsReasons reason)
        {
            // Column names are generated only when the chart analysis has none yet.
            base.InitializeAnalysisWithDefaults(oNav, reason);
            if (m_da == null) return;
            // auch bei MultiChart, #ColNames=0
            if (m_da.DataColumnNames.Count == 0)
            {
                // The helper fills in initial data for the analysis.
                InitializeAnalysisDataHelper helper = new InitializeAnalysisDataHelper(m_da);
                helper.InitializeWithData();
            }
        }

        /// <summary>
        /// Chart editors from the last GetPropertyPages call, each subscribed to
        /// DataColumnNamesChanged.
        /// </summary>
        IMultiChartEditor[] m_mces;
        /// <summary>
        /// All pages from the last GetPropertyPages call; OnTableChanged looks for chart editors
        /// among them.
        /// </summary>
        List<UserControl> m_pps;

        public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
        {
            var pps = base.GetPropertyPages(oNav);
            BeginInit();
            m_pps = new List<UserControl>();

            // Editors from an earlier call are detached and disposed before new ones are created.
            if (m_mces != null) foreach (IMultiChartEditor mce in m_mces)
                {
                    mce.DataColumnNamesChanged -= new EventHandler(Diagrammanalyse_DataColumnNamesChanged);
                    if (mce is IDisposable) ((IDisposable)mce).Dispose();
                }
            // One call can return several chart editors, each added as its own page.
            m_mces = EditorFactory.GetEditor(EditorOptions.All, m_da.Chart);
            TraceHelper.Assert(m_mces != null, false);

            if (m_mces != null) foreach (IMultiChartEditor mce in m_mces)
                {
                    mce.Table = m_da.GeoReferencableSelectedTable;
                    // Each editor gets a copy of the current column names, not the analysis's own
                    // list.
                    mce.DataColumnNames = m_da.DataColumnNames.ToArray();
                    // Subscribed after table and columns are set; the handler also ignores events
                    // raised during initialization.
                    mce.DataColumnNamesChanged += new EventHandler(Diagrammanalyse_DataColumnNamesChanged);

                    // Shares the analysis's properties with the chart editor before it is shown as
                    // a page.
                    SimpleChartProperties.MergeWithOtherProperties(mce, m_da);
                    pps.Add((UserControl)mce);
                }
            // Stored before the labelling and tooltip pages are added; as the same list object, it
            // also holds them afterwards.
            m_pps = pps;
            InsertLabellingPage(pps, RecordbasedAnalysisEditors_Resources.Diagrammtext, RecordbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Symbole);
            InsertTooltipPage(pps, RecordbasedAnalysisEditors_Resources.Tooltipps);
            EndInit();

            // Runs after EndInit, so settings changed here fire DataColumnNamesChanged and are
            // written back to the analysis.
            if (m_mces != null) foreach (IMultiChartEditor mce in m_mces)
                    mce.EnsureValidSettings();

            return pps;
        }




        private UserControl MergeDetailsPages(UserControl uc)
        {
            return null;
        }

        void Diagrammanalyse_DataColumnNamesChanged(object sender, EventArgs e)
        {
            if (Initializing) return;
            IMultiChartEditor mce = sender as IMultiChartEditor;
            // The analysis's list is replaced completely by the sending editor's names; with
            // several editors, the last one to fire wins.
            m_da.DataColumnNames.Clear();
            m_da.DataColumnNames.AddRange(mce.DataColumnNames);
        }

        protected override void OnTableChanged()
        {
            base.OnTableChanged();
            // Does nothing before pages exist or during initialization.
            if (m_pps == null || Initializing) return;
            if (m_pps != null)
                foreach (UserControl c in m_pps)
                {
                    IMultiChartEditor mce = c as IMultiChartEditor;
                    // Only chart editor pages get the new table; labelling and tooltip pages are
                    // skipped.
                    if (mce != null) mce.Table = m_da.GeoReferencableSelectedTable;
                }
        }
    }

    #endregion

    #region Graphanalyse

    public class GraphanalyseEditor : ClassifiedAnalysisEditor
    {
        /// <summary>
        /// Graph analysis uses the classified editor unchanged except for the labelling page title
        /// and explanation text.
        /// </summary>
        public GraphanalyseEditor(Graphanalyse ga)
            : base(ga)
        {
        }

        protected override void SpecialInitLabellingPage(PageLabelling page)
        {
            base.SpecialInitLabellingPage(page);
            // The labelling page is titled as line labelling.
            SetPropertyPageText(page, RecordbasedAnalysisEditors_Resources.Linienbeschriftung);
        }

        protected override String GetLabellingErlaeuterung()
        {
            // Explanation text for user-defined line labels.
            return RecordbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Linien;
        }
    }

    #endregion

    #region Heatmapanalyse

    /// <summary>
    /// Heatmap editor: classification pages get pseudo-aggregated heatmap data, tooltips offer only
    /// the cumulative value, and a timed trial render feeds a performance hint.
    /// </summary>
    internal class HeatmapanalyseEditor : ClassifiedAnalysisEditor
    {

        Heatmapanalyse m_ha;

        public HeatmapanalyseEditor(Heatmapanalyse ha)
            : base(ha)
        {
            m_ha = ha;
            // Implementation property changes refresh the pages and the performance hint; the
            // handler is detached in Dispose.
            m_ha.HeatmapanalyseImplementation.PropertiesChanged += new EventHandler<LTComponentPropertyChangedEventArgs>(HeatmapanalyseImplementation_PropertiesChanged);

        }

        public override void Dispose()
        {
            // Removes a pending timing run so that it does not start after disposal.
            Deferrer.RemoveDeferredAction(InternalUpdatePerformanceHinweis);
            if (m_ha.HeatmapanalyseImplementation != null)
            {
                // Detaches the handler attached in the constructor.
                m_ha.HeatmapanalyseImplementation.PropertiesChanged -= new EventHandler<LTComponentPropertyChangedEventArgs>(HeatmapanalyseImplementation_PropertiesChanged);
            }
            _somePage = null;
            base.Dispose();
        }

        protected override void InitializeAnalysisWithDefaults(IAnalysisEditingController oNav, InitializeAnalysisWithDefaultsReasons reason)
        {
            // Wenn eine Klassifizierung gesetzt ist, wird die Tabelle nicht in der Implementierung genutzt.
            // Alle Klassifizierungen haben die gleichen Daten. Muss egal sein welche Klassifizierung die Notwendigkeit einer Tabelle vorgibt.
            // Nur die erste ist ausreichend um festzustellen, ob eine Tabelle benötigt wird.
            if (m_ha.DataColumnNames[0] == null ||
                            !GetAvailableColumns(0).Select(_c => _c.Name).Contains(m_ha.DataColumnNames[0]))
                    m_ha.DataColumnNames[0] = "_NotDataDriven";
            // Bugfixing 13.2.08 falscher BufferState/Radius
            if (m_ha.HeatmapanalyseImplementation.Radius == 0) m_ha.HeatmapanalyseImplementation.Reset();
            // Runs after the column-0 and radius adjustments, so the base sees a non-null column 0
            // and does not preselect one.
            base.InitializeAnalysisWithDefaults(oNav, reason);
        }

        public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
        {
            var ret = base.GetPropertyPages(oNav);
            // Schedules a performance measurement once the pages exist.
            UpdatePerformanceHinweis();
            return ret;
        }

        protected override TypedData InternalGetCurrentDataForKlassifizierung(int i)
        {
            // Every classification index gets the same pseudo-aggregated data, whatever column it
            // names.
            return m_ha.GetPseudoAggregatedTypedData();
        }

        IWin32Window _somePage;
        protected override void SpecialInitPageKlassifizierung(PageKlassifizierung pkl)
        {
            // Keeps the last classification page as owner window for the wait indicator; it stays
            // null until pages are built.
            _somePage = pkl;
            base.SpecialInitPageKlassifizierung(pkl);
        }

        protected override void SpecialInitTooltipPage(PageTooltip page, ref Boolean allowAutoTooltips)
        {
            base.SpecialInitTooltipPage(page, ref allowAutoTooltips);
            // Automatic tooltips are turned off, and the only source column offered is the
            // cumulative value macro, of type Double.
            allowAutoTooltips = false;
            DataSource ds = new DataSource();
            ds.Columns.Add(new Column(MakroKumulierterWert, MakroKumulierterWert, typeof(Double)));
            page.SourceTable = ds;
            page.AutoTooltipRequested += TooltipPage_AutoTooltipRequested;
            // The handler is detached when the editor's dispose actions run.
            DisposeActions.AddAction(() => { page.AutoTooltipRequested -= TooltipPage_AutoTooltipRequested; });
        }

        /// <summary>
        /// Uses the German macro name when the UI language is "de", and the English one for every
        /// other language.
        /// </summary>
        private static string MakroKumulierterWert => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? Heatmapanalyse.MacroKumulierterWertDe : Heatmapanalyse.MacroKumulierterWertEn;

        void TooltipPage_AutoTooltipRequested(object sender, PageTooltip.TooltipTextEventArgs e)
        {
            // Auto tooltip text is a localized label, a tab and the macro in brackets, ending in
            // CRLF.
            e.Text = $"{RecordbasedAnalysisEditors_Resources.KumulierterDatenwert}:\t[{MakroKumulierterWert}]\r\n";
        }

        void HeatmapanalyseImplementation_PropertiesChanged(object sender, LTComponentPropertyChangedEventArgs e)
        {
            // Shows a wait indicator while the pages reload, because OnTableChanged refetches the
            // data of every classification page.
            using (new PleaseWait(_somePage))
            {
                // Refreshes the classification pages after implementation properties change.
                OnTableChanged();
                UpdatePerformanceHinweis();
            }
        }

        protected override void OnAspectChanged(PageKlassifizierung pkl, int n)
        {
            base.OnAspectChanged(pkl, n);
            // A new column can change render cost, so the measurement is scheduled again.
            UpdatePerformanceHinweis();
        }


        void UpdatePerformanceHinweis()
        {
            // Measurement is deferred until after drawing, so the render does not hold up the UI
            // update that triggered it.
            Deferrer.EnqueueDeferredAction(InternalUpdatePerformanceHinweis, Deferrer.Priority.AfterDrawing);
        }
        Stopwatch sw = new Stopwatch();
        private void InternalUpdatePerformanceHinweis()
        {
            // Only measures while a heatmap implementation editor exists, is not disposed, and the
            // analysis component is not deleted.
            if (!(this.ImplementationEditor is HeatmapAnalyseImplementationEditor hia)) return;

            if (!(m_ha is IHeatmapanalyse oAnalyse)) return;
            if (hia == null || hia.IsDisposed) return;
            if (m_ha is ILTComponent c && c.Deleted) return;

            // intern immer dieselben parameter
            var args = m_ha.GetImageArgsForNonPaint();

            // Uses the same non-paint image arguments each time, with automatic image scaling
            // allowed.
            args.AllowAutoScaleImageSize = true;
            // Times only the GetImage call; Stop in finally also runs when the render throws.
            sw.Restart();
            try
            {
                var img = oAnalyse.GetImage(args);
            }
            catch
            {
                // A failed render is reported as zero milliseconds.
                hia.CurrentExecutionTime = 0;
                return;
            }
            finally { sw.Stop(); }
            // The elapsed milliseconds of the render become the implementation editor's current
            // execution time.
            hia.CurrentExecutionTime = sw.ElapsedMilliseconds;
        }
    }

    #endregion
    #region Isolinienanalyse

    /// <summary>
    /// Isolines analysis uses the classified editor with no overrides.
    /// </summary>
    internal class IsolinienanalyseEditor : ClassifiedAnalysisEditor
    {
        public IsolinienanalyseEditor(Isolinienanalyse a)
            : base(a)
        {
        }
    }

    #endregion


}
