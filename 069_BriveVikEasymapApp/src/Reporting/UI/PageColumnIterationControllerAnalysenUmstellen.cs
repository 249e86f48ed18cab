/*
 * Wizard page for a column report that lists the analyses on the report's master whose data column
 * matches the report's column iteration, and lets the user tick which of them should follow the
 * iteration. Setting Report wires the page to the report's Changed event and fills the grid. The
 * fill waits until the page is the wizard's active page and then shows either the grid or a
 * warning. On apply, the ticked rows become deferred actions held in AnalysenUmstellenAktion.
 * Calling Execute on that object rewrites the chosen analysis columns and then restores the
 * controller's current column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Classify;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Common.ComponentModel;
using System.Linq.Expressions;
using BriveVik.Common.Collections;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Common.Help;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.App.Reporting.IterationController;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.Reporting.UI
{
	/// <summary>
	/// The page works only when the report's IterationController is a ColumnIterationController;
	/// otherwise m_cic stays null and the analysis list is empty.
	/// </summary>
	[LTHelp("Spaltenreport")]
    public class PageColumnIterationControllerAnalysenUmstellen : WizardPage, IReportPage
    {
        public PageColumnIterationControllerAnalysenUmstellen()
        {
            this.InitializeComponent();
            this.dataGridView1.DefaultDataError();

			this.ApplyPageHelpKeyword = true;
		}

        #region IReportPage

        protected override void Dispose(bool disposing)
        {
            // Assigning null through the properties rather than the fields makes the Report setter
            // unsubscribe from the report's Changed event before the page is torn down.
            this.Report = null;
            this.Document = null;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        EMDocument m_doc;
        public EMDocument Document
        {
            get { return m_doc; }
            set { m_doc = value;}
        }

        EMReportComponent m_report;
        public EMReportComponent Report
        {
            get
            { return m_report; }
            set
            {
                // The handler is detached from the old report before the swap, so a page never
                // listens to two reports at once.
                if (m_report != null)
                    m_report.Changed -= this.m_report_Changed;

                m_report = value;
                // m_cic is reset first, so it ends up null whenever the new report is null or has
                // no ColumnIterationController.
                m_cic =  null;

                if (m_report != null)
                {
                    m_cic = m_report.IterationController as ColumnIterationController;
                    FillColumnsBox();
                    m_report.Changed += this.m_report_Changed;
                }
            }
        }

        ColumnIterationController m_cic;
        /// <summary>
        /// While greater than zero, report change notifications are ignored.
        /// </summary>
        int nIgnoreChanged;
        /// <summary>
        /// Set when a fill was requested while the page was not the active wizard page;
        /// OnPageActivating performs the delayed fill.
        /// </summary>
        bool m_bPendingFill;

        void m_report_Changed(object sender, LTComponentChangedEventArgs e)
        {
            if (nIgnoreChanged > 0)
                return;

            string propName = e.GetChangedProperty();
            // Only changes to the iteration data type or the data source can change which analyses
            // are relevant, so other property changes do not rebuild the grid.
            bool b = propName == "IterationColumnDataType" || propName == "DataSource";
            if (!b)
                return;
            m_cic = m_report.IterationController as ColumnIterationController;
            FillColumnsBox();
        }

        protected override void OnPageActivating()
        {
            base.OnPageActivating();
            if (this.m_bPendingFill)
                this.FillColumnsBox();
        }

        #endregion

        IDataSource FilterableDataSource
        {
            // Yields null when the controller's data source does not offer a filtered view; in
            // that case no column counts as relevant.
            get { return (m_cic.DataSource as IFilteredViewSource)?.GetFilteredView(); }
        }

        /// <summary>
        /// A column is relevant only if it is one of the iterated columns, exists in the filtered
        /// view, and has the controller's IterationColumnDataType.
        /// </summary>
        bool IsRelevanteSpalte(string colName)
        {
            if (!m_cic.IteratedColumnNames.Contains(colName))
                return false;
            Column col = FilterableDataSource?.Columns[colName];
            EMColumnIterationController emCic = m_cic as EMColumnIterationController;
            return col != null && col.DataType == emCic.IterationColumnDataType;
        }

        /// <summary>
        /// One grid row: a single data column slot (by index into DataColumnNames) of one analysis,
        /// plus the edited feature that slot drives.
        /// </summary>
        class AnalysisAspect
        {
            public AnalysisAspect(Analysis a, EditedFeature ef, int dataColumnNameIndex)
            {
                EditedFeature = ef;
                Analyse = a;
                DataColumnNameIndex = dataColumnNameIndex;
            }

            public EditedFeature EditedFeature { get; set; }
            public Analysis Analyse { get; set; }
            public int DataColumnNameIndex { get; set; }
        }

        /// <summary>
        /// Evaluated lazily, so each enumeration reads the current master, data sources and column
        /// lists again.
        /// </summary>
        IEnumerable<AnalysisAspect> RelevanteAnalysen
        {
            get
            {
                if (m_cic == null)
                    yield break;
                IDataSource fds = FilterableDataSource;
                foreach (var _al in Report.Master.FindByType<IAnalysisLayer>().Select(_al => _al.Analysis))
                {
                    if ( _al == null)
                        continue;
                    
                    // An analysis may be bound to either the raw data source or its filtered view,
                    // and both count as a match.
                    if (_al.DataSource == m_cic.DataSource || _al.DataSource == fds)
                    {
                        if (_al is IKlassifizierteAnalyseImplementationProvider provider && provider.AnalysisImplementation!=null )
                        {
                            {
                                // Classified analyses are walked by implementation slot. For
                                // example, with 3 implementations but 2 column names, slots 0 and
                                // 1 are checked and slot 2 is reported as an error and skipped.
                                for (int i = 0; i < provider.AnalysisImplementation.Count ; i++)
                                {
                                    if (i >= _al.DataColumnNames.Count)
                                    {
                                        TraceHelper.TraceAndReportError(new Exception(string.Format("54328493 Analyse {0}, DataColumnNames.Count={1}, AnalysisImplementation.Count={2}", _al.Caption, _al.DataColumnNames.Count, provider.AnalysisImplementation.Count)), true, true);
                                        continue;
                                    }
                                    if (IsRelevanteSpalte(_al.DataColumnNames[i]))
                                        yield return new AnalysisAspect(_al, provider.AnalysisImplementation.GetEditedFeature(i), i);
                                }
                                continue;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < _al.DataColumnNames.Count ; i++)
                            {
                                if (IsRelevanteSpalte(_al.DataColumnNames[i]))
                                    yield return new AnalysisAspect(_al, 0, i);
                            }
                        }
                    }
                }
            }
        }

        private void FillColumnsBox()
        {
            // Filling is skipped while the page is hidden and only flagged, so work and icon
            // scaling happen once the page is shown.
            if (this.ParentWizard?.ActivePage!=this)
            {
                this.m_bPendingFill = true;
                return;
            }
            m_bPendingFill = false;
            dataGridView1.Rows.Clear();

            EMColumnIterationController ecic = m_cic as EMColumnIterationController;

            SizeF mySizeFactor = this.GetAutoScaleFactor().FromGDI();
            // Icons are requested at 16x16 scaled by the page's auto-scale factor; at a factor of
            // 1.5 they come out as 24x24.
            IconProviderArgs ipargs = new IconProviderArgs(new Size(16, 16).Scale(mySizeFactor),this.BackColor.FromGDI(),Drawing.Winforms.WinformsFactory.Default);

            foreach (AnalysisAspect asp in RelevanteAnalysen)
            {
                bool bCheck = false;
                var icon = (asp.Analyse as IIconProvider)?.GetIcon(ipargs);
                string colName = asp.Analyse.DataSource.ToDataSource()?.Columns[asp.Analyse.DataColumnNames[asp.DataColumnNameIndex]]?.Caption;
                string featureAnalyse = EditedFeatureConverter.Instance.ConvertToString(asp.EditedFeature);
                if (asp.EditedFeature == EditedFeature.NotEditable)
                {
                    // Non-editable slots show "Segment" for diagram analyses and an empty text
                    // otherwise.
                    featureAnalyse = asp.Analyse is IDiagramAnalysis ? "Segment" : String.Empty;
                    bCheck = false;
                }

                // Every row starts unchecked, so no analysis is changed unless the user ticks it.
                int i = dataGridView1.Rows.Add(bCheck, icon.ToGDI(), asp.Analyse.Caption, featureAnalyse, colName);
                dataGridView1.Rows[i].Tag = asp;
            }

            // An empty list hides the grid and shows the warning. A non-empty list brings the grid
            // back only if an earlier fill had hidden it.
            if (dataGridView1.RowCount==0)
            {
                this.SwitchToWarningOnly(true);
                return;
            }
            if (!dataGridView1.Visible)
                this.SwitchToWarningOnly(false);

        }

        /// <summary>
        /// Static, so the first page instance to switch captures the designer text, and every later
        /// instance restores that same text.
        /// </summary>
        private static string s_orgWarningText= null;

        private void SwitchToWarningOnly(bool showWarningOnly)
        {
            if (s_orgWarningText == null)
                s_orgWarningText = this.hinweisText.Text;

            this.dataGridView1.Visible = !showWarningOnly;

            if (showWarningOnly)
            {
                this.hinweisText.Text = this.localizedTextRtfWarnungKeineAnalysen.Value;
                // The localized warning holds the placeholder _REPSP_, which is replaced by the
                // report's caption.
                this.hinweisText.Text = this.hinweisText.Text.Replace("_REPSP_", Report?.Caption);
                this.hinweisIcon.IconType = MessageBoxIcon.Warning;
                // The bottom padding is half the height not used by the text, so the text sits
                // roughly centred. With Height 300 and text height 100 the padding is 100;
                // Math.Max keeps it at zero or above when the text is taller.
                this.Padding = new Padding(0, 0, 0, Math.Max(0, (this.Height - this.hinweisText.Height) / 2));
            }
            else
            {
                this.hinweisText.Text = s_orgWarningText;
                this.hinweisIcon.IconType = MessageBoxIcon.Information;
                this.Padding = new Padding(0);
            }
        }

        /// <summary>
        /// Holds the deferred actions built in OnPageApply and runs them later against the
        /// controller.
        /// </summary>
        public class AnalysenUmstellen
        {
            private ColumnIterationController m_cic;

            List<Action<string>> m_actionsToExecuteLater;

            public AnalysenUmstellen(ColumnIterationController cic, List<Action<string>> actionsToExecuteLater)
            {
                m_actionsToExecuteLater = actionsToExecuteLater;
                m_cic = cic;
            }

            public void Execute()
            {
                if (m_cic == null || m_actionsToExecuteLater==null)
                    return;
                foreach (var myAction in m_actionsToExecuteLater)
                {
                    // Each action receives the controller's IterationColumnName as it stands when
                    // Execute runs, not when the page was applied.
                    myAction.Invoke(m_cic.IterationColumnName);
                }
            }
        }
        public AnalysenUmstellen AnalysenUmstellenAktion { get; private set; }

        protected override bool OnPageApply(ApplyReasons r)
        {
            if (!base.OnPageApply(r))
                return false;

            // On cancel no new action is built, and AnalysenUmstellenAktion keeps whatever value
            // it had before.
            if (r == ApplyReasons.Cancel)
                return true;

            List<Action<string>> actionsToExecuteLater = new List<Action<string>>();
            string initialIteratedColumn = null;
            foreach (DataGridViewRow dgvrow in this.dataGridView1.Rows)
            {
                if (dgvrow.Cells[ColumnCheck.Index].Value == null)
                    continue;
                // The cell value is boxed, so it is compared with true.Equals, which also rejects
                // non-boolean values.
                if (true.Equals(dgvrow.Cells[ColumnCheck.Index].Value))
                {
                    AnalysisAspect asp = dgvrow.Tag as AnalysisAspect;
                    actionsToExecuteLater.Add((_iterationColumnName) =>
                    {
                        asp.Analyse.DataColumnNames[asp.DataColumnNameIndex] = _iterationColumnName;
                    });
                    // Taken before any rename runs, so it holds the column the analysis currently
                    // uses. With several ticked rows the last one wins: rows on "A" and "B" give
                    // "B".
                    initialIteratedColumn = asp.Analyse.DataColumnNames[asp.DataColumnNameIndex];
                }
            }
            // Added after all renames, so it runs last and sets the controller's current column
            // back to the column the ticked analyses showed before.
            if (initialIteratedColumn!=null)
                actionsToExecuteLater.Add((_iterationColumnName) =>
                {
                    if (this.m_cic != null)
                        this.m_cic.CurrentColumnName = initialIteratedColumn;
                });

            this.AnalysenUmstellenAktion = new AnalysenUmstellen(this.m_cic, actionsToExecuteLater);
            return true;
        }

        #region Designer

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelWarnungKeinEffekt;
        private System.Windows.Forms.Panel panelHinweis;
        private BriveVik.Common.Controls.Textfields.RtfLabel hinweisText;
        private BriveVik.Common.Controls.Boxes.SystemIconBox hinweisIcon;
        private System.Windows.Forms.DataGridView dataGridView1;
        /// <summary>
        /// The only column the user can edit; all other grid columns are read-only.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnCheck;
        private System.Windows.Forms.DataGridViewImageColumn ColumnIcon;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnAnalyse;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnEditedFeature;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnAktuelleSpalte;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextRtfWarnungKeineAnalysen;

        /// <summary>
        /// Designer layout: the grid and the warning panel share the page. The check column's
        /// NullValue of false makes unset check cells display as unchecked. Fill weights of 5, 5,
        /// 30, 30 and 30 split the grid width among the columns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageColumnIterationControllerAnalysenUmstellen));
            System.Windows.Forms.DataGridViewCellStyle gridCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle checkCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.panelWarnungKeinEffekt = new System.Windows.Forms.Panel();
            this.panelHinweis = new System.Windows.Forms.Panel();
            this.hinweisText = new BriveVik.Common.Controls.Textfields.RtfLabel();
            this.hinweisIcon = new BriveVik.Common.Controls.Boxes.SystemIconBox();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColumnCheck = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnIcon = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColumnAnalyse = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnEditedFeature = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnAktuelleSpalte = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.localizedTextRtfWarnungKeineAnalysen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.panelWarnungKeinEffekt.SuspendLayout();
            this.panelHinweis.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hinweisIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelWarnungKeinEffekt
            // 
            this.panelWarnungKeinEffekt.Controls.Add(this.panelHinweis);
            resources.ApplyResources(this.panelWarnungKeinEffekt, "panelWarnungKeinEffekt");
            this.panelWarnungKeinEffekt.Name = "panelWarnungKeinEffekt";
            // 
            // panelHinweis
            // 
            resources.ApplyResources(this.panelHinweis, "panelHinweis");
            this.panelHinweis.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelHinweis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelHinweis.Controls.Add(this.hinweisText);
            this.panelHinweis.Controls.Add(this.hinweisIcon);
            this.panelHinweis.Name = "panelHinweis";
            // 
            // hinweisText
            // 
            resources.ApplyResources(this.hinweisText, "hinweisText");
            this.hinweisText.ConvertSimpleHtmlTags = true;
            this.hinweisText.Name = "hinweisText";
            // 
            // hinweisIcon
            // 
            this.hinweisIcon.IconType = System.Windows.Forms.MessageBoxIcon.Information;
            resources.ApplyResources(this.hinweisIcon, "hinweisIcon");
            this.hinweisIcon.Name = "hinweisIcon";
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnCheck,
            this.ColumnIcon,
            this.ColumnAnalyse,
            this.ColumnEditedFeature,
            this.ColumnAktuelleSpalte});
            gridCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            gridCellStyle.BackColor = System.Drawing.SystemColors.Control;
            gridCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            gridCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            gridCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            gridCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            gridCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = gridCellStyle;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            // 
            // ColumnCheck
            // 
            checkCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            checkCellStyle.BackColor = System.Drawing.SystemColors.Window;
            checkCellStyle.NullValue = false;
            this.ColumnCheck.DefaultCellStyle = checkCellStyle;
            this.ColumnCheck.FillWeight = 5F;
            resources.ApplyResources(this.ColumnCheck, "ColumnCheck");
            this.ColumnCheck.Name = "ColumnCheck";
            // 
            // ColumnIcon
            // 
            this.ColumnIcon.FillWeight = 5F;
            resources.ApplyResources(this.ColumnIcon, "ColumnIcon");
            this.ColumnIcon.Name = "ColumnIcon";
            this.ColumnIcon.ReadOnly = true;
            // 
            // ColumnAnalyse
            // 
            this.ColumnAnalyse.FillWeight = 30F;
            resources.ApplyResources(this.ColumnAnalyse, "ColumnAnalyse");
            this.ColumnAnalyse.Name = "ColumnAnalyse";
            this.ColumnAnalyse.ReadOnly = true;
            // 
            // ColumnEditedFeature
            // 
            this.ColumnEditedFeature.FillWeight = 30F;
            resources.ApplyResources(this.ColumnEditedFeature, "ColumnEditedFeature");
            this.ColumnEditedFeature.Name = "ColumnEditedFeature";
            this.ColumnEditedFeature.ReadOnly = true;
            // 
            // ColumnAktuelleSpalte
            // 
            this.ColumnAktuelleSpalte.FillWeight = 30F;
            resources.ApplyResources(this.ColumnAktuelleSpalte, "ColumnAktuelleSpalte");
            this.ColumnAktuelleSpalte.Name = "ColumnAktuelleSpalte";
            this.ColumnAktuelleSpalte.ReadOnly = true;
            // 
            // localizedTextRtfWarnungKeineAnalysen
            // 
            resources.ApplyResources(this.localizedTextRtfWarnungKeineAnalysen, "localizedTextRtfWarnungKeineAnalysen");
            // 
            // PageColumnIterationControllerAnalysenUmstellen
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.panelWarnungKeinEffekt);
            this.Name = "PageColumnIterationControllerAnalysenUmstellen";
            this.panelWarnungKeinEffekt.ResumeLayout(false);
            this.panelHinweis.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.hinweisIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
