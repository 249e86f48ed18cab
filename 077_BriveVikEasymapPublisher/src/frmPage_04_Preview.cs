/*
 * Builds a read-only preview dialog for the map views marked for upload in the current model, with
 * three tabs: maps with their layers and reports, legends, and search options. On Load,
 * CreateTabMapsAndAnalysis runs first because it chooses CurrentMap and sets ScaleFactor, and the
 * legend and search builders read both of these. Choosing another map radio button replaces
 * CurrentMap and rebuilds all three tabs, then reapplies the colour scheme. The legend up/down
 * buttons write new Order values back into the legend models. Legend images are cached per
 * component name for the whole life of the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Theming.Winforms;
using BriveVik.WindowlessComponents;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Forms.Button;
using Cursors = System.Windows.Forms.Cursors;
using Image = System.Drawing.Image;
using Label = System.Windows.Forms.Label;
using PictureBox = System.Windows.Forms.PictureBox;

namespace BriveVik.Easymap.Publisher {
    public class frmPage_04_Preview : Form {
        /// <summary>
        /// Legend image cache keyed by windowless component name, filled by GenerateLegendImage. It
        /// is created in Load, so it must exist before any legend is built.
        /// </summary>
        private Dictionary<string, Image> _Legends;

        #region Construction and Destruction

        public frmPage_04_Preview() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Releases the designer container that owns components such as the tooltip, then lets the
        /// base form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Must be set before the form loads, because the Load path reads CurrentWbInfoModel from
        /// it right away and SurrogateSettings later.
        /// </summary>
        public Management Management { get; set; }

        /// <summary>
        /// When this is null, GenerateLegendImage returns no image, so legend blocks show only
        /// their caption and an empty group box.
        /// </summary>
        public EMDocument Document { get; set; }

        /// <summary>
        /// The map view that every tab is built from. It stays null until CreateTabMapsAndAnalysis
        /// finds at least one uploaded map, and the legend and search builders do little or nothing
        /// while it is null.
        /// </summary>
        private Model.Treeview.ViewModel CurrentMap { get; set; }

        #endregion

        #region Event Handling

        /// <summary>
        /// btnOk is both AcceptButton and CancelButton and carries DialogResult.Cancel, so Enter,
        /// Escape and a click all close the dialog the same way.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// The order matters: the cache and the legend-mode combo come first, then the maps tab,
        /// which sets CurrentMap that the search and legend tabs depend on. The colour scheme is
        /// applied last so it also reaches the controls created at runtime.
        /// </summary>
        private void frmPage_04_Preview_Load(object sender, EventArgs e) {
            this._Legends = new Dictionary<string, Image>();
            // Setting the combo's SelectedIndex inside this call raises SelectedIndexChanged,
            // which calls CreateTabLegends. CurrentMap is still null at that point, so that call
            // returns at once.
            this.InitializeDisplayLegendMode();

            this.CreateTabMapsAndAnalysis();
            this.CreateTabSearch();
            this.CreateTabLegends();

            AmbientColorTheming.ApplyColorScheme(this, ApplyColorSchemeArgs.UnthemedDialogDefault(this));
        }

        /// <summary>
        /// Sets a container's height to 18 plus the heights of all its children. For example,
        /// children 24 and 30 high give 72.
        /// </summary>
        private void CalculateContainer(Control container) {
            int height = 18;
            foreach(Control control in container.Controls) {
                height += control.Height;
            }
            container.Height = height;
        }

        /// <summary>
        /// Rebuilds only the legend tab, because GetCurrentDisplayMode reads the combo text to
        /// decide which legends to show.
        /// </summary>
        private void cbDisplayLegendMode_SelectedIndexChanged(object sender, EventArgs e) {
            this.CreateTabLegends();
        }

        #endregion

        #region Komponentendesigner generierter Code

        /// <summary>
        /// Lays out the fixed part of the dialog from resources. The three search radio buttons
        /// carry the Tags "Data", "Address" and "Geography", which rbSearch_CheckedChanged matches
        /// on, and the geography option starts checked.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPage_04_Preview));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnOk = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.panelContentAndAnalysis = new System.Windows.Forms.Panel();
            this.gpContentAndAnalysis = new System.Windows.Forms.GroupBox();
            this.lblContentAndAnalysis = new System.Windows.Forms.Label();
            this.gpMaps = new System.Windows.Forms.GroupBox();
            this.lblMapsAndThemes = new System.Windows.Forms.Label();
            this.pageLegends = new System.Windows.Forms.TabPage();
            this.panelLegends = new System.Windows.Forms.Panel();
            this.cbDisplayLegendMode = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.panelSearchAddress = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.panelSearchData = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.cbSearchDataColumn = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.label5 = new System.Windows.Forms.Label();
            this.cbSearchDataAnalysis = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.panelSearchGeographie = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.cbSearchGeography = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.panelSearchRadioButtons = new System.Windows.Forms.Panel();
            this.rbSearchData = new System.Windows.Forms.RadioButton();
            this.rbSearchAddress = new System.Windows.Forms.RadioButton();
            this.rbSearchGeographie = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.ttPreview = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.panelContentAndAnalysis.SuspendLayout();
            this.pageLegends.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.panelSearchAddress.SuspendLayout();
            this.panelSearchData.SuspendLayout();
            this.panelSearchGeographie.SuspendLayout();
            this.panelSearchRadioButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnOk);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.pageLegends);
            this.tabControl1.Controls.Add(this.tabPage3);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.panelContentAndAnalysis);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // panelContentAndAnalysis
            //           
            resources.ApplyResources(this.panelContentAndAnalysis, "panelContentAndAnalysis");
            this.panelContentAndAnalysis.Controls.Add(this.gpContentAndAnalysis);
            this.panelContentAndAnalysis.Controls.Add(this.lblContentAndAnalysis);
            this.panelContentAndAnalysis.Controls.Add(this.gpMaps);
            this.panelContentAndAnalysis.Controls.Add(this.lblMapsAndThemes);
            this.panelContentAndAnalysis.Name = "panelContentAndAnalysis";
            // 
            // gpContentAndAnalysis
            //
            resources.ApplyResources(this.gpContentAndAnalysis, "gpContentAndAnalysis");
            this.gpContentAndAnalysis.Name = "gpContentAndAnalysis";
            this.gpContentAndAnalysis.TabStop = false;
            //          
            // lblContentAndAnalysis
            // 
            resources.ApplyResources(this.lblContentAndAnalysis, "lblContentAndAnalysis");
            this.lblContentAndAnalysis.Name = "lblContentAndAnalysis";
            // 
            // gpMaps
            //
            resources.ApplyResources(this.gpMaps, "gpMaps");
            this.gpMaps.Name = "gpMaps";
            this.gpMaps.TabStop = false;
            // 
            // lblMapsAndThemes
            // 
            resources.ApplyResources(this.lblMapsAndThemes, "lblMapsAndThemes");
            this.lblMapsAndThemes.Name = "lblMapsAndThemes";
            // 
            // pageLegends
            // 
            this.pageLegends.Controls.Add(this.panelLegends);
            this.pageLegends.Controls.Add(this.cbDisplayLegendMode);
            this.pageLegends.Controls.Add(this.label1);
            resources.ApplyResources(this.pageLegends, "pageLegends");
            this.pageLegends.Name = "pageLegends";
            this.pageLegends.UseVisualStyleBackColor = true;
            // 
            // panelLegends
            // 
            resources.ApplyResources(this.panelLegends, "panelLegends");
            this.panelLegends.Name = "panelLegends";
            // 
            // cbDisplayLegendMode
            // 
            resources.ApplyResources(this.cbDisplayLegendMode, "cbDisplayLegendMode");
            this.cbDisplayLegendMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDisplayLegendMode.FormattingEnabled = true;
            this.cbDisplayLegendMode.Name = "cbDisplayLegendMode";
            this.cbDisplayLegendMode.SelectedIndexChanged += new System.EventHandler(this.cbDisplayLegendMode_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.panelSearchAddress);
            this.tabPage3.Controls.Add(this.panelSearchData);
            this.tabPage3.Controls.Add(this.panelSearchGeographie);
            this.tabPage3.Controls.Add(this.panelSearchRadioButtons);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // panelSearchAddress
            // 
            this.panelSearchAddress.Controls.Add(this.label7);
            resources.ApplyResources(this.panelSearchAddress, "panelSearchAddress");
            this.panelSearchAddress.Name = "panelSearchAddress";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // panelSearchData
            // 
            this.panelSearchData.Controls.Add(this.label6);
            this.panelSearchData.Controls.Add(this.cbSearchDataColumn);
            this.panelSearchData.Controls.Add(this.label5);
            this.panelSearchData.Controls.Add(this.cbSearchDataAnalysis);
            resources.ApplyResources(this.panelSearchData, "panelSearchData");
            this.panelSearchData.Name = "panelSearchData";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // cbSearchDataColumn
            // 
            resources.ApplyResources(this.cbSearchDataColumn, "cbSearchDataColumn");
            this.cbSearchDataColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSearchDataColumn.FormattingEnabled = true;
            this.cbSearchDataColumn.Name = "cbSearchDataColumn";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // cbSearchDataAnalysis
            // 
            resources.ApplyResources(this.cbSearchDataAnalysis, "cbSearchDataAnalysis");
            this.cbSearchDataAnalysis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSearchDataAnalysis.FormattingEnabled = true;
            this.cbSearchDataAnalysis.Name = "cbSearchDataAnalysis";
            this.cbSearchDataAnalysis.SelectedValueChanged += new System.EventHandler(this.cbSearchDataAnalysis_SelectedValueChanged);
            // 
            // panelSearchGeographie
            // 
            this.panelSearchGeographie.Controls.Add(this.label4);
            this.panelSearchGeographie.Controls.Add(this.cbSearchGeography);
            resources.ApplyResources(this.panelSearchGeographie, "panelSearchGeographie");
            this.panelSearchGeographie.Name = "panelSearchGeographie";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cbSearchGeography
            // 
            resources.ApplyResources(this.cbSearchGeography, "cbSearchGeography");
            this.cbSearchGeography.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSearchGeography.FormattingEnabled = true;
            this.cbSearchGeography.Name = "cbSearchGeography";
            // 
            // panelSearchRadioButtons
            // 
            this.panelSearchRadioButtons.Controls.Add(this.rbSearchData);
            this.panelSearchRadioButtons.Controls.Add(this.rbSearchAddress);
            this.panelSearchRadioButtons.Controls.Add(this.rbSearchGeographie);
            this.panelSearchRadioButtons.Controls.Add(this.label3);
            resources.ApplyResources(this.panelSearchRadioButtons, "panelSearchRadioButtons");
            this.panelSearchRadioButtons.Name = "panelSearchRadioButtons";
            // 
            // rbSearchData
            // 
            resources.ApplyResources(this.rbSearchData, "rbSearchData");
            this.rbSearchData.Name = "rbSearchData";
            this.rbSearchData.Tag = "Data";
            this.rbSearchData.UseVisualStyleBackColor = true;
            this.rbSearchData.CheckedChanged += new System.EventHandler(this.rbSearch_CheckedChanged);
            // 
            // rbSearchAddress
            // 
            resources.ApplyResources(this.rbSearchAddress, "rbSearchAddress");       
            this.rbSearchAddress.Name = "rbSearchAddress";         
            this.rbSearchAddress.Tag = "Address";
            this.rbSearchAddress.UseVisualStyleBackColor = true;
            this.rbSearchAddress.CheckedChanged += new System.EventHandler(this.rbSearch_CheckedChanged);
            // 
            // rbSearchGeographie
            // 
            resources.ApplyResources(this.rbSearchGeographie, "rbSearchGeographie");
            this.rbSearchGeographie.Checked = true;
            this.rbSearchGeographie.Name = "rbSearchGeographie";
            this.rbSearchGeographie.TabStop = true;
            this.rbSearchGeographie.Tag = "Geography";
            this.rbSearchGeographie.UseVisualStyleBackColor = true;
            this.rbSearchGeographie.CheckedChanged += new System.EventHandler(this.rbSearch_CheckedChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // frmPage_04_Preview
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOk;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPage_04_Preview";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmPage_04_Preview_Load);
            this.panel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.panelContentAndAnalysis.ResumeLayout(false);
            this.panelContentAndAnalysis.PerformLayout();
            this.pageLegends.ResumeLayout(false);
            this.pageLegends.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.panelSearchAddress.ResumeLayout(false);
            this.panelSearchAddress.PerformLayout();
            this.panelSearchData.ResumeLayout(false);
            this.panelSearchData.PerformLayout();
            this.panelSearchGeographie.ResumeLayout(false);
            this.panelSearchGeographie.PerformLayout();
            this.panelSearchRadioButtons.ResumeLayout(false);
            this.panelSearchRadioButtons.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Panel panelContentAndAnalysis;
        private System.Windows.Forms.GroupBox gpMaps;
        private System.Windows.Forms.Label lblMapsAndThemes;
        private System.Windows.Forms.TabPage pageLegends;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox gpContentAndAnalysis;
        private System.Windows.Forms.Label lblContentAndAnalysis;
        private System.Windows.Forms.Panel panelSearchRadioButtons;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panelSearchAddress;
        private System.Windows.Forms.Panel panelSearchData;
        private System.Windows.Forms.Panel panelSearchGeographie;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cbSearchGeography;
        private System.Windows.Forms.Label label6;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cbSearchDataColumn;
        private System.Windows.Forms.Label label5;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cbSearchDataAnalysis;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ToolTip ttPreview;
        private System.Windows.Forms.RadioButton rbSearchData;
        private System.Windows.Forms.RadioButton rbSearchAddress;
        private System.Windows.Forms.RadioButton rbSearchGeographie;
        private System.Windows.Forms.Panel panelLegends;
        private System.Windows.Forms.ComboBox cbDisplayLegendMode;
        private System.Windows.Forms.Label label1;

        #endregion

        #region Tab 'Karten und Analysen'

        /// <summary>
        /// Autoscale factor read at the start of CreateTabMapsAndAnalysis. Every other builder
        /// multiplies sizes by it, so they rely on that method having run first.
        /// </summary>
        private SizeF ScaleFactor { get; set; }

        /// <summary>
        /// Rebuilds the map list and the layer list of the maps tab. The old child controls are
        /// removed and disposed before new ones are added, so repeated calls do not pile up
        /// controls.
        /// </summary>
        private void CreateTabMapsAndAnalysis() {
            try {
                this.ScaleFactor = HighDPIExtensionMethods.GetAutoScaleFactor(IntPtr.Zero);
                this.gpContentAndAnalysis.SuspendLayout();
                var mapViews = this.Management.CurrentWbInfoModel
                    .FindByType<Model.Treeview.ViewModel>()
                    .Where(m => m.Upload).ToList();
                this.lblMapsAndThemes.Text = Management.CurrentWbInfoModel.Caption;
                // The controls are copied to a list before Clear, because Clear only detaches them
                // and the copy is needed to dispose them afterwards.
                var oldMapControls = this.gpMaps.Controls.Cast<Control>().ToList();
                this.gpMaps.Controls.Clear();
                oldMapControls.ForEach(c => c.Dispose());
                if(mapViews.Count > 0) {
                    // The loop walks backwards so that map 0 is added last. A control docked Top
                    // that is added later is laid out above earlier ones, so the maps appear in
                    // model order on screen.
                    for(var i = mapViews.Count() - 1; i >= 0; i--) {
                        var map = mapViews[i];
                        // On the first build CurrentMap is null, so map 0 becomes current when the
                        // loop reaches it. Later calls keep the user's choice and check the map
                        // whose name matches it, ignoring case.
                        if(this.CurrentMap == null && i == 0) {
                            this.CurrentMap = map;
                        }
                        bool isChecked = i == 0;
                        if(this.CurrentMap != null) {
                            isChecked = string.Equals(this.CurrentMap.Name, map.Name, StringComparison.InvariantCultureIgnoreCase);
                        }
                        this.CreateMapControl(this.gpMaps, map, isChecked, i != 0);
                    }
                }
                if(this.gpMaps.Controls.Count == 0) {
                    this.CreateErrorLabel(this.gpMaps, Model.Resources.PreviewLegendNoMaps);
                }
                if(this.CurrentMap != null) {
                    // Takes the first content-and-analysis node of the current map, so the map
                    // must contain at least one.
                    var analysis = this.CurrentMap.FindByType<Model.Treeview.ContentAndAnalysisModel>()[0];
                    this.CreateAnalyisControl(this.gpContentAndAnalysis, analysis);
                } else {
                    this.CreateAnalyisControl(this.gpContentAndAnalysis, null);
                }
            } finally {
                // Layout resumes in finally so the group box is not left suspended when building
                // fails.
                this.gpContentAndAnalysis.ResumeLayout();
            }
        }

        /// <summary>
        /// Adds a Top-docked message label. Its height is scaled in floating point and then
        /// truncated, so a 20-pixel label at factor 1.5 becomes 30.
        /// </summary>
        private void CreateErrorLabel(Control container, string text) {
            Label label = new Label();
            label.Text = text;
            label.Dock = DockStyle.Top;
            label.Height = (int)(label.Height * this.ScaleFactor.Height);
            container.Controls.Add(label);
        }

        /// <summary>
        /// Adds one map radio button. Only the checked map also gets the report combos, which are
        /// added before its radio button and so appear below it. For maps after the first, a
        /// 1-pixel separator is added after the button and appears above it.
        /// </summary>
        private void CreateMapControl(Control container, Model.Treeview.ViewModel model, bool isChecked, bool drawSeparator) {
            if(!model.Upload) {
                return;
            }
            if(isChecked) {
                this.CreateReportControl(container, this.CurrentMap);
            }

            RadioButton rb = new RadioButton();
            rb.Dock = DockStyle.Top;
            rb.Text = model.Caption;
            rb.Tag = model;
            rb.Checked = isChecked;
            // The scale factor is truncated to an integer before multiplying. A factor of 1.5
            // gives padding 3 and leaves the height unchanged, while a factor of 2 doubles both.
            rb.Padding = new Padding(3 * (int)this.ScaleFactor.Height, 0, 0, 0);
            rb.Height = rb.Height * (int)this.ScaleFactor.Height;
            // The handler is attached after Checked is set, so building the list does not fire it.
            rb.CheckedChanged += new EventHandler(radioButtonMap_Changed);
            container.Controls.Add(rb);
            if(drawSeparator) {
                Panel panelSeparator = new Panel();
                panelSeparator.Height = 1 * (int)this.ScaleFactor.Height;
                panelSeparator.Dock = DockStyle.Top;
                container.Controls.Add(panelSeparator);
            }

            if(isChecked) {
                this.Text = string.Format(Model.Resources.PreviewTitel, model.Caption);
            }
        }

        /// <summary>
        /// Adds two combos for the first uploaded report and nothing when there is none.
        /// cbReportItem lists the report models, and its Tag points at cbReport, which lists the
        /// header texts of the selected report.
        /// </summary>
        private void CreateReportControl(Control container, Model.Treeview.ViewModel model) {
            var reports = model.FindByType<Model.Treeview.ReportModel>();
            if(reports.Count == 0) {
                return;
            }

            var previewReports = reports.Where(r => r.Upload).ToList();
            if(previewReports.Count() == 0) {
                return;
            }

            ComboBox cbReport = new ComboBox();
            cbReport.DropDownStyle = ComboBoxStyle.DropDownList;
            cbReport.Dock = DockStyle.Top;
            cbReport.Height = cbReport.Height * (int)this.ScaleFactor.Height;
            container.Controls.Add(cbReport);
            // Fills the header-text combo for the first report now. Selecting that report in
            // cbReportItem below raises SelectedValueChanged, because the handler is already
            // attached, and this fills the combo once more.
            this.CreateReportItemsInControl(cbReport, previewReports[0]);

            Panel panelSeperator = new Panel();
            panelSeperator.Dock = DockStyle.Top;
            panelSeperator.Height = 5 * (int)this.ScaleFactor.Height;
            container.Controls.Add(panelSeperator);

            ComboBox cbReportItem = new ComboBox();
            cbReportItem.DisplayMember = "Caption";
            cbReportItem.DropDownStyle = ComboBoxStyle.DropDownList;
            cbReportItem.SelectedValueChanged += new EventHandler(this.previewReport_SelectedValueChanged);
            cbReportItem.Tag = cbReport;
            cbReportItem.Height = cbReportItem.Height * (int)this.ScaleFactor.Height;
            cbReportItem.Dock = DockStyle.Top;
            // Items are ReportModel objects shown through DisplayMember "Caption", so the handler
            // can cast SelectedItem back to ReportModel.
            cbReportItem.Items.AddRange(previewReports.ToArray());
            cbReportItem.SelectedItem = previewReports[0];
            container.Controls.Add(cbReportItem);
        }

        /// <summary>
        /// Refills the header-text combo stored in the sender's Tag for the report now selected,
        /// with a wait cursor while it runs.
        /// </summary>
        private void previewReport_SelectedValueChanged(object sender, EventArgs e) {
            this.Cursor = Cursors.WaitCursor;
            var reportItem = sender as ComboBox;
            var report = reportItem.Tag as ComboBox;
            var reportModel = reportItem.SelectedItem as Model.Treeview.ReportModel;
            this.CreateReportItemsInControl(report, reportModel);
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Collects one header text per report iteration, skips empty ones, sorts them and selects
        /// the first. For example, iteration texts "B", "" and "A" give the list A, B with A
        /// selected. The report model's Master must be an EMReportWindowlessComponent.
        /// </summary>
        private void CreateReportItemsInControl(ComboBox cbReportItem, Model.Treeview.ReportModel reportModel) {
            cbReportItem.Items.Clear();
            EMReportWindowlessComponent emReport = reportModel.Master as EMReportWindowlessComponent;
            var items = new List<string>();
            for(int i = 0; i < emReport.Report.IterationController.Count; i++) {
                var text = emReport.Report.GetReportHeaderText(i);
                if(!string.IsNullOrEmpty(text)) {
                    items.Add(text);
                }
            }
            items.Sort();
            cbReportItem.Items.AddRange(items.ToArray());
            if(items.Count > 0) {
                cbReportItem.SelectedItem = items[0];
            }
        }

        /// <summary>
        /// Both the radio button that is cleared and the one that is checked raise this event, and
        /// only the checked one goes on. It rebuilds every tab for the new map, which also replaces
        /// the radio buttons themselves.
        /// </summary>
        private void radioButtonMap_Changed(object sender, EventArgs e) {
            RadioButton rb = sender as RadioButton;
            if(!rb.Checked) {
                return;
            }
            this.CurrentMap = rb.Tag as Model.Treeview.ViewModel;
            this.Text = string.Format(Model.Resources.PreviewTitel, this.CurrentMap.Caption);
            this.Cursor = Cursors.WaitCursor;
            this.CreateTabMapsAndAnalysis();
            this.CreateTabSearch();
            this.CreateTabLegends();
            // The theme is applied again because the rebuild created controls that have not been
            // coloured yet.
            AmbientColorTheming.ApplyColorScheme(this, ApplyColorSchemeArgs.UnthemedDialogDefault(this));
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Always rebuilds gpContentAndAnalysis, whatever container is passed. A null model, or a
        /// model whose children produce no controls, leaves a single "no layers" label.
        /// </summary>
        private void CreateAnalyisControl(Control container, Model.Treeview.ContentAndAnalysisModel model) {
            var oldLayerControls = this.gpContentAndAnalysis.Controls.Cast<Control>().ToList();
            this.gpContentAndAnalysis.Controls.Clear();
            oldLayerControls.ForEach(c => c.Dispose());
            if(model == null) {
                this.CreateErrorLabel(this.gpContentAndAnalysis, Model.Resources.PreviewLegendNoLayers);
                return;
            }
            this.lblContentAndAnalysis.Text = model.Caption;
            // Children are walked backwards for the same reason as the maps: later Top-docked
            // panels are laid out above earlier ones, so child 0 ends up at the top.
            for(int i = model.Childs.Count() - 1; i >= 0; i--) {
                var child = model.Childs.ElementAt(i);
                if(child is Model.Treeview.Layer.LayerModel) {
                    Model.Treeview.Layer.LayerModel layer = child as Model.Treeview.Layer.LayerModel;
                    this.CreateOptionalLayerControl(this.gpContentAndAnalysis, layer);
                } else if(child is Model.Treeview.Layer.BaseLayerModel) {
                    Model.Treeview.Layer.BaseLayerModel baseLayer = child as Model.Treeview.Layer.BaseLayerModel;
                    this.CreateBaseLayerControl(this.gpContentAndAnalysis, baseLayer);
                }
            }
            if(this.gpContentAndAnalysis.Controls.Count == 0) {
                this.CreateErrorLabel(this.gpContentAndAnalysis, Model.Resources.PreviewLegendNoLayers);
            }
        }

        /// <summary>
        /// Adds a row for an optional layer only when the layer is uploaded, enabled, listed in the
        /// layer switcher, and its view is uploaded. The checkbox mirrors Visible and is disabled,
        /// so it only displays state.
        /// </summary>
        private void CreateOptionalLayerControl(Control container, Model.Treeview.Layer.LayerModel model) {
            if(!model.Upload) {
                return;
            }
            if(!model.Enabled) {
                return;
            }
            if(!model.View.Upload) {
                return;
            }
            if(!model.ShowInLayerSwitcher) {
                return;
            }
            SizeF sizeF = this.GetAutoScaleFactor();
            Panel panel = new Panel();
            panel.Padding = new Padding(3 * (int)this.ScaleFactor.Height, 8 * (int)this.ScaleFactor.Height, 0, 0);
            panel.Dock = DockStyle.Top;

            var height = 0;
            Panel panelSlider = null;
            // The slider panel's Tag holds the opacity as a whole percent, which
            // OpacitySlider_onPaint reads. For example, opacity 0.375 is stored as 38, and the
            // tooltip shows "38 %".
            if(model.EnableOpacitySlider) {
                panelSlider = new Panel();
                panelSlider.Dock = DockStyle.Top;
                panelSlider.Tag = (int)Math.Round(model.Opacity * 100, 0);
                panelSlider.Paint += new PaintEventHandler(this.OpacitySlider_onPaint);
                panelSlider.Height = (int)(15 * this.ScaleFactor.Height);
                panelSlider.Padding = new Padding(3 * (int)this.ScaleFactor.Height, 5 * (int)this.ScaleFactor.Height, 3 * (int)this.ScaleFactor.Height, 0);
                this.ttPreview.SetToolTip(panelSlider, string.Format("{0} %", Math.Round(model.Opacity * 100, 0)));
                height += panelSlider.Height;
                panel.Controls.Add(panelSlider);
            }
            Panel panelButton = new Panel();
            panelButton.Dock = DockStyle.Top;
            panelButton.Height = 24 * (int)this.ScaleFactor.Height;
            // The table button is added only for layers with filters enabled. Its Tag carries the
            // layer, which btnAnalysisFilter_Click passes to the filter dialog.
            if(model.FilterEnabled) {
                Button btn = new Button();
                btn.Dock = DockStyle.Right;
                btn.FlatStyle = FlatStyle.Flat;
                btn.FlatAppearance.BorderSize = 0;
                btn.Width = 24 * (int)this.ScaleFactor.Width;
                btn.Image = Common.Resources.Tabelle.ToXamlBitmap("Tabelle", new Size(20, 20).Scale(sizeF), this.BackColor);
                btn.Text = "";
                btn.Tag = model;
                btn.Height = btn.Height * (int)this.ScaleFactor.Height;
                btn.Click += new EventHandler(this.btnAnalysisFilter_Click);
                panelButton.Controls.Add(btn);
            }
            CheckBox cb = new CheckBox();
            cb.Text = model.Caption;
            cb.Checked = model.Visible;
            cb.Dock = DockStyle.Fill;
            cb.Enabled = false;
            cb.Padding = new Padding(1 * (int)this.ScaleFactor.Height, 0, 3 * (int)this.ScaleFactor.Height, 0);
            cb.Height = cb.Height * (int)this.ScaleFactor.Height;
            cb.CheckedChanged += new EventHandler(this.optionalLayer_CheckedChanged);
            panelButton.Controls.Add(cb);
            // A grip picture is shown only when the view allows drag and drop.
            if(model.View.EnableDragNDrop) {
                Bitmap dragDndrop = BriveVik.Easymap.Publisher.Properties.Resources.DragNDrop.ToXamlBitmap("Preview_DragNDrop", new Size(10, 24), panelButton.BackColor);
                PictureBox pb = new PictureBox();
                pb.Image = dragDndrop;
                pb.Dock = DockStyle.Left;
                pb.Width = 10;
                panelButton.Controls.Add(pb);
            }

            // The outer panel height is the slider height plus the button row plus 10. At factor 1
            // this gives 15 + 24 + 10 = 49 with a slider and 34 without one.
            height += +panelButton.Height + 10;
            panel.Height = height;
            panel.Controls.Add(panelButton);
            container.Controls.Add(panel);
        }

        /// <summary>
        /// Draws a fake slider from the integer percent in Tag, using integer division. For a panel
        /// 100 wide, 15 high, at 40 %: the fill is 100*40/100 = 40 px and the knob square starts at
        /// (100-15)*40/100 = 34.
        /// </summary>
        private void OpacitySlider_onPaint(object sender, PaintEventArgs e) {
            var panel = sender as Panel;
            if(panel == null) {
                return;
            }
            // Panels whose Tag is not an int are left unpainted here.
            if(!(panel.Tag is int)) {
                return;
            }
            int fillWidth = ((panel.Width * (int)panel.Tag) / 100);
            int centerPos = ((panel.Width - panel.Height) * (int)panel.Tag) / 100;
            Size size = new Size(panel.Width - 2, panel.Height - 2);
            Point point = new Point(0, 1);
            e.Graphics.FillRectangle(Brushes.White, new Rectangle(point, size));
            using(SolidBrush fillBrush = new SolidBrush(Color.FromArgb(255, 207, 209, 210)))
            using(SolidBrush borderBrush = new SolidBrush(Color.FromArgb(255, 170, 170, 170)))
            using(Pen borderPen = new Pen(borderBrush, 1))
            using(SolidBrush centerBrush = new SolidBrush(Color.FromArgb(255, 230, 230, 230))) {
                e.Graphics.FillRectangle(fillBrush, new Rectangle(point, new Size(fillWidth, size.Height)));
                e.Graphics.DrawRectangle(borderPen, new Rectangle(point, size));
                Rectangle centerRect = new Rectangle(centerPos, 0, panel.Height, panel.Height);
                e.Graphics.FillRectangle(centerBrush, centerRect);
            }
        }

        /// <summary>
        /// Rebuilds the legends whenever an optional-layer checkbox changes state.
        /// </summary>
        private void optionalLayer_CheckedChanged(object sender, EventArgs e) {
            this.CreateTabLegends();
        }

        /// <summary>
        /// Shows the filter dialog modally for the layer stored in the button's Tag. The using
        /// block disposes the dialog once it closes.
        /// </summary>
        private void btnAnalysisFilter_Click(object sender, EventArgs e) {
            var btn = sender as Button;
            if(btn == null) {
                return;
            }
            using(frmPage_04_Preview_TabFilter frm = new frmPage_04_Preview_TabFilter()) {
                frm.Layer = btn.Tag as Model.Treeview.Layer.LayerModel;
                frm.Management = this.Management;
                frm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Same as the optional-layer row, but it needs only the layer's and the view's Upload
        /// flags and has no filter button. The checkbox is docked Top here, and the grip picture is
        /// added to the outer panel.
        /// </summary>
        private void CreateBaseLayerControl(Control container, Model.Treeview.Layer.BaseLayerModel model) {
            if(!model.Upload) {
                return;
            }
            if(!model.View.Upload) {
                return;
            }
            Panel panel = new Panel();
            panel.Padding = new Padding(3 * (int)this.ScaleFactor.Height, 8 * (int)this.ScaleFactor.Height, 0, 0);
            panel.Dock = DockStyle.Top;

            var height = 0;
            if(model.ShowOpacitySlider) {
                Panel panelSlider = new Panel();
                panelSlider.Dock = DockStyle.Top;
                panelSlider.Tag = (int)Math.Round(model.Opacity * 100, 0);
                panelSlider.Paint += new PaintEventHandler(this.OpacitySlider_onPaint);
                panelSlider.Padding = new Padding(3 * (int)this.ScaleFactor.Height, 5 * (int)this.ScaleFactor.Height, 3 * (int)this.ScaleFactor.Height, 0);
                panelSlider.Height = (int)(15 * this.ScaleFactor.Height);
                this.ttPreview.SetToolTip(panelSlider, string.Format("{0} %", Math.Round(model.Opacity * 100, 0)));
                height += panelSlider.Height;
                panel.Controls.Add(panelSlider);
            }

            CheckBox cb = new CheckBox();
            cb.Text = model.Caption;
            cb.Checked = model.Visible;
            cb.Dock = DockStyle.Top;
            cb.Padding = new Padding(1 * (int)this.ScaleFactor.Height, 0, 3 * (int)this.ScaleFactor.Height, 0);
            cb.Enabled = false;
            cb.Height = cb.Height * (int)this.ScaleFactor.Height;
            // The outer panel height is the slider height, if there is one, plus the checkbox
            // height plus 10.
            height += cb.Height + 10;
            panel.Height = height;
            panel.Controls.Add(cb);
            if(model.View.EnableDragNDrop) {
                Bitmap dragDndrop = Properties.Resources.DragNDrop.ToXamlBitmap("Preview_DragNDrop", new Size(10, 24), panel.BackColor);
                PictureBox pb = new PictureBox();
                pb.Image = dragDndrop;
                pb.Dock = DockStyle.Left;
                pb.Width = 10;
                panel.Controls.Add(pb);
            }
            container.Controls.Add(panel);
        }

        #endregion

        #region Tab Legends

        /// <summary>
        /// Rebuilds the legend tab for the current map and display mode. It does nothing while no
        /// map is selected.
        /// </summary>
        private void CreateTabLegends() {
            if(this.CurrentMap == null) {
                return;
            }
            this.Cursor = Cursors.WaitCursor;
            this.panelLegends.SuspendLayout();
            try {
                var oldLegendControls = this.panelLegends.Controls.Cast<Control>().ToList();
                this.panelLegends.Controls.Clear();
                oldLegendControls.ForEach(c => c.Dispose());
                // Legends are sorted by their stored Order. Each one is added Top-docked in that
                // order, so a higher Order appears higher on screen.
                var legends = this.CurrentMap
                    .FindByType<Model.Treeview.LegendModel>()
                    .OrderBy(l => l.Order).ToList();
                var hasAnyLegends = false;
                var displayMode = this.GetCurrentDisplayMode();
                var legendsPerMode = legends.Where(l => l.DisplayMode == displayMode);
                int order = 0;
                // A legend of a geographic layer is shown even when its layer is not uploaded.
                // Legends of every other layer need the layer uploaded, and all legends need their
                // own Upload flag and the selected display mode.
                foreach(var legend in legends) {
                    if(legend.Layer is Model.Treeview.Layer.LayerModel) {
                        Model.Treeview.Layer.LayerModel layer = legend.Layer as Model.Treeview.Layer.LayerModel;
                        if(!layer.IsGeographicLayer) {
                            if(!legend.Layer.Upload) {
                                continue;
                            }
                        }
                    } else {
                        if(!legend.Layer.Upload) {
                            continue;
                        }
                    }
                    if(legend.Upload && legend.DisplayMode == displayMode) {
                        // Shown legends are renumbered 0, 1, 2… in display order and written back
                        // to the model. For example, stored orders 3, 7 and 9 become 0, 1 and 2.
                        legend.Order = order;
                        // The button limits come from the count of every legend in this mode,
                        // including those skipped by the upload checks above.
                        this.SetLegendControls(legend, legendsPerMode.Count() > 1, legendsPerMode.Count() - 1);
                        order++;
                        hasAnyLegends = true;
                    }
                }
                if(!hasAnyLegends) {
                    Label label = new Label();
                    label.Text = Model.Resources.PreviewLegendNoLegends;
                    label.Dock = DockStyle.Top;
                    label.Padding = new Padding(0, 5 * (int)this.ScaleFactor.Height, 0, 0);
                    label.Height = label.Height * (int)this.ScaleFactor.Height;
                    this.panelLegends.Controls.Add(label);
                }
            } finally {
                this.panelLegends.ResumeLayout();
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// The item order has to match the resource strings that GetCurrentDisplayMode compares
        /// against. Selecting index 0 raises SelectedIndexChanged.
        /// </summary>
        public void InitializeDisplayLegendMode() {
            this.cbDisplayLegendMode.Items.Add(Model.Resources.LegendDisplayModeTab);
            this.cbDisplayLegendMode.Items.Add(Model.Resources.LegendDisplayModeRightTop);
            this.cbDisplayLegendMode.Items.Add(Model.Resources.LegendDisplayModeLeftTop);
            this.cbDisplayLegendMode.SelectedIndex = 0;
        }

        /// <summary>
        /// Maps the combo text back to a display mode by comparing it with the resource strings.
        /// Any other text, including the tab entry, gives LegendenTab.
        /// </summary>
        private Model.Treeview.LegendDisplayMode GetCurrentDisplayMode() {
            Model.Treeview.LegendDisplayMode displayMode = Model.Treeview.LegendDisplayMode.LegendenTab;
            if(this.cbDisplayLegendMode.Text == Model.Resources.LegendDisplayModeRightTop) {
                displayMode = Model.Treeview.LegendDisplayMode.RightTop;
            } else if(this.cbDisplayLegendMode.Text == Model.Resources.LegendDisplayModeLeftTop) {
                displayMode = Model.Treeview.LegendDisplayMode.LeftTop;
            }
            return displayMode;
        }

        /// <summary>
        /// Builds one legend block: a caption above a group box holding the image, plus an optional
        /// strip of order buttons on the right. The whole block is appended to panelLegends.
        /// </summary>
        public void SetLegendControls(Model.Treeview.LegendModel legend, bool showOrderButtons, int maxCountLegends) {
            SizeF sizeF = this.GetAutoScaleFactor();
            WindowlessComponent wc = legend.Master as WindowlessComponent;
            Panel panel = new Panel();
            panel.Dock = DockStyle.Top;

            Panel panelImage = new Panel();
            panelImage.Dock = DockStyle.Fill;

            GroupBox gbPictureLegend = new GroupBox();
            gbPictureLegend.Dock = DockStyle.Top;
            gbPictureLegend.Text = "";

            PictureBox pictureBox = new PictureBox();
            pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox.Dock = DockStyle.Fill;
            pictureBox.Margin = new Padding(0);

            gbPictureLegend.Height = (int)((pictureBox.Height + 15) * this.ScaleFactor.Height);
            gbPictureLegend.Controls.Add(pictureBox);
            panelImage.Controls.Add(gbPictureLegend);
            // The requested size carries the group box width and, as its height component, the
            // vertical scale factor.
            pictureBox.Image = this.GenerateLegendImage(wc, new SizeF(gbPictureLegend.Width, this.ScaleFactor.Height));

            // When there is an image, the picture box and group box are resized to its height, so
            // the block height follows the image.
            if(pictureBox.Image != null) {
                pictureBox.Height = pictureBox.Image.Height;
                gbPictureLegend.Height = pictureBox.Image.Height;
            }

            Label lblLegend = new Label();
            lblLegend.Text = legend.Caption;
            lblLegend.Dock = DockStyle.Top;
            lblLegend.Height = (int)(19 * this.ScaleFactor.Height);
            lblLegend.Padding = new Padding(0, (int)(5 * this.ScaleFactor.Height), 0, (int)(1 * this.ScaleFactor.Height));
            panelImage.Controls.Add(lblLegend);

            // Block height is caption height, plus its top and bottom padding, plus the image box.
            // At factor 1 with a 120-pixel image this gives 19 + 5 + 1 + 120 = 145.
            panel.Height = lblLegend.Height + lblLegend.Padding.Top + lblLegend.Padding.Bottom + gbPictureLegend.Height;

            panel.Controls.Add(panelImage);
            if(showOrderButtons) {
                Panel panelSortOrder = new Panel();
                panelSortOrder.Dock = DockStyle.Right;
                panelSortOrder.Width = 48 * (int)this.ScaleFactor.Width;
                panelSortOrder.Padding = new Padding(5 * (int)this.ScaleFactor.Height, 24 * (int)this.ScaleFactor.Height, 3 * (int)this.ScaleFactor.Height, 8 * (int)this.ScaleFactor.Height);
                panelSortOrder.Height = panelSortOrder.Height * (int)this.ScaleFactor.Height;
                Button btnMoveDown = new Button();
                btnMoveDown.Dock = DockStyle.Top;
                btnMoveDown.FlatStyle = FlatStyle.Flat;
                btnMoveDown.FlatAppearance.BorderSize = 0;
                btnMoveDown.Text = "";
                btnMoveDown.Image = Common.Resources.Nach_Unten.ToXamlBitmap("TreeView_MoveDown", new Size(20, 20).Scale(sizeF), this.BackColor);
                btnMoveDown.Tag = legend;
                // Moving down lowers Order, so it is disabled for the legend at 0. Moving up
                // raises it, so it is disabled at maxCountLegends. With three legends, order 0 can
                // only go up and order 2 can only go down.
                btnMoveDown.Enabled = legend.Order > 0;
                btnMoveDown.Click += new EventHandler(this.btnLegendMoveDown_onClick);
                btnMoveDown.Height = btnMoveDown.Height * (int)this.ScaleFactor.Height;
                this.ttPreview.SetToolTip(btnMoveDown, Model.Resources.PreviewLegendMoveDown);
                panelSortOrder.Controls.Add(btnMoveDown);
                Button btnMoveUp = new Button();
                btnMoveUp.Dock = DockStyle.Top;
                btnMoveUp.FlatStyle = FlatStyle.Flat;
                btnMoveUp.FlatAppearance.BorderSize = 0;
                btnMoveUp.Text = "";
                btnMoveUp.Image = Common.Resources.Nach_Oben.ToXamlBitmap("TreeView_MoveUp", new Size(20, 20).Scale(sizeF), this.BackColor);
                btnMoveUp.Tag = legend;
                btnMoveUp.Enabled = legend.Order < maxCountLegends;
                btnMoveUp.Click += new EventHandler(this.btnLegendMoveUp_onClick);
                btnMoveUp.Height = btnMoveUp.Height * (int)this.ScaleFactor.Height;
                this.ttPreview.SetToolTip(btnMoveUp, Model.Resources.PreviewLegendMoveDown);
                // The up button is added after the down button, so it is laid out above it.
                panelSortOrder.Controls.Add(btnMoveUp);
                panel.Controls.Add(panelSortOrder);
            }
            this.panelLegends.Controls.Add(panel);
        }

        /// <summary>
        /// The Tag of the clicked button carries the legend to move.
        /// </summary>
        private void btnLegendMoveDown_onClick(object sender, EventArgs e) {
            var btn = sender as Button;
            var legend = btn.Tag as Model.Treeview.LegendModel;
            this.SetOrderLegendModel(legend, false);
        }

        private void btnLegendMoveUp_onClick(object sender, EventArgs e) {
            var btn = sender as Button;
            var legend = btn.Tag as Model.Treeview.LegendModel;
            this.SetOrderLegendModel(legend, true);
        }

        /// <summary>
        /// Moves a legend one step within its display mode and renumbers the whole mode. The step
        /// is applied to the legend's position in the full list, which also holds legends that are
        /// not shown. Example: stored order 2, moving up, found at list index 4 gives a new index
        /// of 4 + (3 - 2) = 5, which must be less than the count.
        /// </summary>
        private void SetOrderLegendModel(Model.Treeview.LegendModel legend, bool moveUp) {
            int newIndex = legend.Order;
            if(moveUp) {
                newIndex++;
            } else {
                newIndex--;
            }
            var displayMode = this.GetCurrentDisplayMode();
            var legends = legend.View.FindByType<Model.Treeview.LegendModel>().OrderBy(l => l.Order).ToList();
            legends = legends.Where(lg => lg.DisplayMode == displayMode).ToList();
            // Hidden legends keep their old orders, so the legend's position in the list is used.
            int currentIndex = legends.IndexOf(legend);
            newIndex = currentIndex + (newIndex - legend.Order);
            if(currentIndex >= 0 && newIndex >= 0 && newIndex < legends.Count) {
                var oldLegend = legends[currentIndex];
                // The move happens only if the legend at its position is the same legend by name.
                if(string.Equals(oldLegend.Name, legend.Name, StringComparison.InvariantCultureIgnoreCase)) {
                    legends.Remove(oldLegend);
                    legends.Insert(newIndex, oldLegend);
                    // After the move every legend of the mode gets its list index as Order, hidden
                    // ones included. CreateTabLegends then renumbers the shown ones again.
                    for(int i = 0; i < legends.Count; i++) {
                        legends[i].Order = i;
                    }
                    this.CreateTabLegends();
                }
            }
        }

        /// <summary>
        /// Returns the cached image for the component's name, or has SurrogateSettings render it
        /// and stores the result. A null result is cached and returned the same way.
        /// </summary>
        private Image GenerateLegendImage(WindowlessComponent wc, SizeF size) {
            if(this.Document == null) {
                return null;
            }
            if(wc == null) {
                return null;
            }
            if(this._Legends.ContainsKey(wc.Name)) {
                return this._Legends[wc.Name];
            }

            var image = this.Management.SurrogateSettings.GeneratePreviewLegend(wc, this.Document, size);
            this._Legends.Add(wc.Name, image);
            return image;
        }

        #endregion

        #region Tab Search

        /// <summary>
        /// Resets the search tab to the geography option and its panel. Checking the radio button
        /// also raises rbSearch_CheckedChanged if its state changes.
        /// </summary>
        private void SetDefaultVisibility() {
            this.panelSearchAddress.Visible = false;
            this.panelSearchData.Visible = false;
            this.panelSearchGeographie.Visible = false;
            this.panelSearchGeographie.Visible = true;
            this.rbSearchGeographie.Checked = true;
        }

        /// <summary>
        /// Called on load and on every map change, after CurrentMap has been set.
        /// </summary>
        private void CreateTabSearch() {
            this.SetDefaultVisibility();
            this.SetSearchGeographyControls();
            this.SetSearchAddressControls();
            this.SetSearchDataControls();
        }

        /// <summary>
        /// Layer whose search columns fill cbSearchDataColumn. It is set from the first data layer
        /// found or from the analysis combo's selection.
        /// </summary>
        private Model.Treeview.Layer.LayerModel CurrentSearchDataLayer { get; set; }

        /// <summary>
        /// Lists the non-geographic layers of the current map that are search-enabled and uploaded,
        /// sorted by caption. When none qualify, the combo gets a placeholder string.
        /// </summary>
        private void SetSearchDataControls() {
            // Without a map the placeholder is added only once, since the combo is not cleared on
            // this path.
            if(this.CurrentMap == null) {
                if(this.cbSearchDataAnalysis.Items.Count == 0) {
                    this.cbSearchDataAnalysis.Items.Add(Model.Resources.PreviewSearchNoAnalyses);
                    this.cbSearchDataColumn.Items.Clear();
                }
                this.cbSearchDataAnalysis.SelectedIndex = 0;
                return;
            }
            this.cbSearchDataAnalysis.Items.Clear();
            this.cbSearchDataAnalysis.DisplayMember = "Caption";
            var analysis = this.CurrentMap.FindByType<Model.Treeview.Layer.LayerModel>().OrderBy(l => l.Caption);
            foreach(var layer in analysis) {
                if(!layer.IsGeographicLayer) {
                    if(layer.SearchEnabled) {
                        if(layer.Upload) {
                            this.cbSearchDataAnalysis.Items.Add(layer);
                        }
                    }
                }
            }
            if(this.cbSearchDataAnalysis.Items.Count > 0) {
                this.CurrentSearchDataLayer = this.cbSearchDataAnalysis.Items[0] as Model.Treeview.Layer.LayerModel;
            }
            if(this.cbSearchDataAnalysis.Items.Count == 0) {
                this.cbSearchDataAnalysis.Items.Add(Model.Resources.PreviewSearchNoAnalyses);
                this.cbSearchDataColumn.Items.Clear();
            }
            this.SetSearchDataColumn();
            // Selecting index 0 raises SelectedValueChanged, and its handler takes the layer from
            // the selection and rebuilds the columns again. A placeholder string in that position
            // turns into a null layer.
            this.cbSearchDataAnalysis.SelectedIndex = 0;
        }

        /// <summary>
        /// Lists the search columns of the current data layer where the column and its view are
        /// uploaded, or a placeholder when there is no layer or no column. In every case index 0
        /// ends up selected.
        /// </summary>
        private void SetSearchDataColumn() {
            this.cbSearchDataColumn.Items.Clear();
            if(this.CurrentSearchDataLayer == null) {
                if(this.cbSearchDataColumn.Items.Count == 0) {
                    this.cbSearchDataColumn.Items.Add(Model.Resources.PreviewSearchNoColumns);
                }
                this.cbSearchDataColumn.SelectedIndex = 0;
                return;
            }

            var columns = this.CurrentSearchDataLayer.ColumnsSearch.Where(c => c.Upload && c.View.Upload);
            this.cbSearchDataColumn.DisplayMember = "Caption";
            this.cbSearchDataColumn.Items.AddRange(columns.ToArray());
            if(this.cbSearchDataColumn.Items.Count == 0) {
                this.cbSearchDataColumn.Items.Add(Model.Resources.PreviewSearchNoColumns);
            }
            this.cbSearchDataColumn.SelectedIndex = 0;
        }

        /// <summary>
        /// SelectedItem is a LayerModel, or the placeholder string, which gives null and leads to
        /// the "no columns" entry.
        /// </summary>
        private void cbSearchDataAnalysis_SelectedValueChanged(object sender, EventArgs e) {
            this.CurrentSearchDataLayer = this.cbSearchDataAnalysis.SelectedItem as Model.Treeview.Layer.LayerModel;
            this.SetSearchDataColumn();
        }

        /// <summary>
        /// Lists the map layers of the current map that are geographic, search-enabled and have an
        /// uploaded view, sorted by caption, with a placeholder when none qualify. Index 0 is
        /// selected.
        /// </summary>
        private void SetSearchGeographyControls() {
            if(this.CurrentMap == null) {
                if(this.cbSearchGeography.Items.Count == 0) {
                    this.cbSearchGeography.Items.Add(Model.Resources.PreviewSearchNoAreaLayer);
                }
                this.cbSearchGeography.SelectedIndex = 0;
                return;
            }
            this.cbSearchGeography.Items.Clear();
            var l = this.CurrentMap.FindByType<Model.Treeview.Layer.LayerModel>();

            var layers = l.Where(g => g.IsGeographicLayer && g.SearchEnabled && g.View.Upload && g.LayerType == Model.Treeview.Layer.LayerTypeEnum.MapLayer)
                          .OrderBy(g => g.Caption);
            this.cbSearchGeography.DisplayMember = "Caption";
            this.cbSearchGeography.Items.AddRange(layers.ToArray());
            if(this.cbSearchGeography.Items.Count == 0) {
                this.cbSearchGeography.Items.Add(Model.Resources.PreviewSearchNoAreaLayer);
            }
            this.cbSearchGeography.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows or hides the address option from the first street-map layer of the map. If the map
        /// has no street-map layer, the current visibility stays as it is.
        /// </summary>
        private void SetSearchAddressControls() {
            if(this.CurrentMap == null) {
                return;
            }
            var streetMap = this.CurrentMap.FindByType<Model.Treeview.Layer.StreetMapLayerModel>().FirstOrDefault();
            if(streetMap != null) {
                // When the key is "noneStreetMap" the address option is hidden and the data option
                // is moved to a fixed location.
                if(string.Equals(streetMap.StreetMap.Key, "noneStreetMap", StringComparison.InvariantCultureIgnoreCase)) {
                    this.rbSearchAddress.Visible = false;
                    this.rbSearchData.Location = new Point(21, 46);
                } else {
                    this.rbSearchAddress.Visible = true;
                }
            }
        }

        /// <summary>
        /// Shows the panel named by the sender's Tag and hides the other two. The match ignores
        /// case, and a missing or unknown tag leaves the panels unchanged.
        /// </summary>
        private void rbSearch_CheckedChanged(object sender, EventArgs e) {
            RadioButton rb = sender as RadioButton;
            if(rb == null) {
                return;
            }
            string tag = rb.Tag as string;
            if(string.IsNullOrEmpty(tag)) {
                return;
            }
            if(string.Equals(tag, "Geography", StringComparison.InvariantCultureIgnoreCase)) {
                this.panelSearchAddress.Visible = false;
                this.panelSearchData.Visible = false;
                this.panelSearchGeographie.Visible = true;
            } else if(string.Equals(tag, "Address", StringComparison.InvariantCultureIgnoreCase)) {
                this.panelSearchAddress.Visible = true;
                this.panelSearchData.Visible = false;
                this.panelSearchGeographie.Visible = false;
            } else if(string.Equals(tag, "Data", StringComparison.InvariantCultureIgnoreCase)) {
                this.panelSearchAddress.Visible = false;
                this.panelSearchData.Visible = true;
                this.panelSearchGeographie.Visible = false;
            }
        }

        #endregion
    }
}
