/*
 * Lets a wizard page edit a private clone of a BasisdatenViewFactoryProperties: the table caption,
 * the Sachdaten entries listed in panelTabellen, the columns of the selected entry in
 * columnDefPanel1, and the calculated columns in calcColumnDefPanel1. Document and AvailableTables
 * should be assigned before Properties, because the Properties setter hands their current values
 * to panelTabellen and then calls InitControls. Selection changes in panelTabellen swap between
 * the two column panels and store the selected entry in m_currentColProps, which the column
 * buttons then edit. Calculated-column editing and page validation both build a temporary view
 * editor host from the current properties.
 */
using static BriveVik.Drawing.SizeScaleExtensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.UI;
using BriveVik.Easymap.App.Doc;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App;
using BriveVik.Common.Graphics;
using System.Drawing;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Data.List;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Buttons;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.DynamicBasisdatenViewEdit
{
    [LTHelp("Dialog_Distriktarbeitstabellen")]
    public class PageEditDynamicBasisdatenView : WizardPage
    {
        /// <summary>
        /// Header text as loaded from resources; InitControls uses it as a string.Format template
        /// with the structure caption as {0}, so the label can be reformatted after its text was
        /// overwritten.
        /// </summary>
        private string m_rtfLabelOrgHeader;
        /// <summary>
        /// Column label template; each "[TabName]" in it is replaced with the caption of the
        /// selected table's data source.
        /// </summary>
        private string m_rtfLabelSpaltenOrgHeader;
        /// <summary>
        /// Clone of the value given to the Properties setter; all edits go into this copy, which
        /// the getter returns.
        /// </summary>
        private BasisdatenViewFactoryProperties m_properties;
        private IEnumerable<GeographicLayer> m_koppelbareLayer;
        /// <summary>
        /// Sachdaten entry whose columns columnDefPanel1 edits; null unless exactly one entry with
        /// both table and reference name is selected.
        /// </summary>
        private BasisdatenViewFactoryProperties.SachdatenProperties m_currentColProps;
        /// <summary>
        /// Raised around programmatic caption updates; while above zero,
        /// textBoxTableCaption_TextChanged neither writes the text back nor clears
        /// m_bAutoAdaptName.
        /// </summary>
        private int m_nInitializingControls;
        /// <summary>
        /// True while the caption equals the generated name suggestion; CheckAdaptName then
        /// replaces the caption on table panel changes, and typing in the text box sets it false.
        /// </summary>
        private bool m_bAutoAdaptName;
        private IContainer components;
        private TableDefPanel panelTabellen;
        private XamlImageButton btnAdd;
        private XamlImageButton btnRem;
        private Panel bereichColumnDefs;
        private XamlImageButton btnRemoveColumnDef;
        private XamlImageButton btnAddColumnDef;
        private TextBox textBoxTableCaption;
        protected HorizontalRule horizontalRule1;
        private Label labelTabellen;
        private RtfLabel labelSpalten;
        protected HorizontalRule horizontalRuleDaten;
        private LocalizedText localizedTextErrCaptionSchonVergeben;
        private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider1;
        private XamlImageButton btnAddAll;
        private XamlImageButton btnAddAllColumnDef;
        private ToolTip toolTip1;
        private Panel panel1;
        private RtfLabel rtfLabelHeader;
        private CalcColumnDefPanel calcColumnDefPanel1;
        private XamlDropDownButton ddBtnAddBerechnung;
        private LocalizedText locTextSpaltenDerAusgewaehltenTabelle;
        private LocalizedText locTextBerechneteSpalten;
        private ColumnDefPanel columnDefPanel1;
        private LocalizedText localizedTextBearbeitenDerBerechnung;
        private XamlDropDownButton btnColumnSelection;
        private XamlToolStripMenuItem btnUseOnlyNumeric;
        private XamlToolStripMenuItem btnUseAllColumns;
        /// <summary>
        /// Mode used when columns are generated automatically; starts from the static default, and
        /// both menu handlers write their choice back to that static default, so pages created
        /// later start with it.
        /// </summary>
        private BasisdatenViewFactoryProperties.SachdatenProperties.AutoGenerateColumnPropertiesModes m_autoGenMode = BasisdatenViewFactoryProperties.SachdatenProperties.DefaultAutoGenerateColumnPropertiesModes;

        public PageEditDynamicBasisdatenView()
        {
            InitializeComponent();
            // Read right after InitializeComponent applied the resources and before any code
            // overwrites the labels.
            m_rtfLabelOrgHeader = rtfLabelHeader.Text;
            m_rtfLabelSpaltenOrgHeader = labelSpalten.Text;
            calcColumnDefPanel1.EditCalculatedColumn += calcColumnDefPanel1_EditCalculatedColumn;
            columnDefPanel1.ShowCaptions = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Shows the image of the menu item that matches the current mode on the drop-down
            // button.
            InitAutoGenModeImage();
            ddBtnAddBerechnung.XamlImageDefinition = BriveVik.Common.Resources.Berechnung;
        }

        public EMDocument Document { get; set; }

        /// <summary>
        /// Walks from the structure the properties were created for down its BaseLayer chain,
        /// yielding each one that converts to a component; the chain ends at a null BaseLayer or at
        /// a structure that isn't an EMAggregationStructureComponent. Example: A with BaseLayer B,
        /// B a plain structure, yields A then B. The sequence is lazy and recomputed on every
        /// enumeration, so Properties must be set first.
        /// </summary>
        public IEnumerable<ILTComponent> AvailableStructures { get
            {
                var c = m_properties.GetCreatedForStructure(Document) as IGeographicStructure;
                while(c != null)
                {
                    var ltComp = c.ToLTComponent(Document);
                    if (ltComp != null)
                        yield return ltComp;
                    c = (c as EMAggregationStructureComponent)?.BaseLayer;
                }
            } }

        public IEnumerable<ILTComponent> AvailableTables { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BasisdatenViewFactoryProperties Properties
        {
            get { return m_properties; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                // Cloned so the caller's object stays unchanged until it reads Properties back.
                m_properties = (BasisdatenViewFactoryProperties) value.Clone();

                panelTabellen.Document = Document;
                panelTabellen.AvailableStructures = AvailableStructures;
                panelTabellen.AvailableTables = AvailableTables;
                panelTabellen.Properties = m_properties;
                calcColumnDefPanel1.ColumnProperties = m_properties.BerechneteSpalten;

                InitControls();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TableCaption
        {
            get { return textBoxTableCaption.Text; }
            set
            {
                textBoxTableCaption.Text = value;
                // Assigned after the text, so it overrides the false that TextChanged sets; the
                // static Equals also counts two nulls as equal.
                m_bAutoAdaptName = Equals(value, GetNamensvorschlag());
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<GeographicLayer> KoppelbareLayer
        {
            get { return m_koppelbareLayer; }
            set
            {
                m_koppelbareLayer = value;
            }
        }

        /// <summary>
        /// Uses the first available table; returns null when there is none.
        /// </summary>
        private BasisdatenViewFactoryProperties.SachdatenProperties CreateDefaultProperties()
        {
            return CreateDefaultProperties(AvailableTables.FirstOrDefault());
        }

        /// <summary>
        /// True only when the properties were created for an AggregationStructure of type
        /// InputLayer.
        /// </summary>
        private bool IsFuerStandortebene
        {
            get
            {
                var aggStruct = (Properties.GetCreatedForStructure(Document) as AggregationStructure);
                return aggStruct != null 
                    && aggStruct.StructureType == AggregationStructure.AggregationStructureTypes.InputLayer;
            }
        }

        /// <summary>
        /// Builds a new entry for the given table, or null without one: it picks the reference
        /// structure, the aggregation key column best matching the deepest structure, and generated
        /// columns in the current mode.
        /// </summary>
        private BasisdatenViewFactoryProperties.SachdatenProperties CreateDefaultProperties(ILTComponent tabelle)
        {
            if (tabelle == null)
                return null;
            var prop = new BasisdatenViewFactoryProperties.SachdatenProperties();
            prop.SachdatenTableName = tabelle.Name;
            // For a chain A→B→C, the input-layer case references A, the first structure, and every
            // other case C, the deepest.
            if (IsFuerStandortebene)
                prop.SachdatenBezugName = AvailableStructures.Select(_gs => _gs.Name).FirstOrDefault();
            else
                prop.SachdatenBezugName = AvailableStructures.Select(_gs => _gs.Name).LastOrDefault();

            var tab = prop.GetSachdatenTable(Document).GetTypedList() as DataSourceBase;
            var struc = AvailableStructures.LastOrDefault() as IGeographicStructure;

            // The key column is left unset when the table's typed list isn't a DataSourceBase or
            // there is no structure.
            if (tab != null && struc != null)
            {
                var bestcol = tab.VisibleColumns().GetBestMatchingColumn(struc);
                prop.SachdatenAggKeyColumn = bestcol == null ? null : bestcol.Name;
            }

            prop.AutoGenerateColumnProperties(Document, m_autoGenMode);

            return prop;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Adds an entry for the first available table.
            panelTabellen.AddNew(CreateDefaultProperties());
        }

        /// <summary>
        /// Only provider-based data sources qualify for "add all".
        /// </summary>
        private IEnumerable<ILTComponent> GeeigneteTabellen
        {
            get
            {
                foreach (var tab in AvailableTables)
                {
                    if (tab is ProviderBasedDataSource)
                        yield return tab;
                }
            }
        }

        private void btnAddAll_Click(object sender, EventArgs e)
        {
            // Tables are skipped by name, so existing entries keep their settings and no table is
            // added twice.
            var schonVorhandene = panelTabellen.Properties.Sachdaten.Select(sd => sd.SachdatenTableName);

            foreach (var sachdat in GeeigneteTabellen
                .Where(tab => !schonVorhandene.Contains(tab.Name)))
            {
                panelTabellen.AddNew(CreateDefaultProperties(sachdat));
            }
        }

        private void btnRem_Click(object sender, EventArgs e)
        {
            panelTabellen.RemoveSelection();
        }

        /// <summary>
        /// Switches the lower area between calculated columns and the ordinary columns of the
        /// selected entry, and enables its buttons to match.
        /// </summary>
        private void panelTabellen_SelectionChanged(object sender, TableDefPanel.SelectionChangedEventArgs e)
        {
            if (e.IsBerechneteSpalteDummy == true)
            {
                this.SuspendLayout();
                // The calculated panel takes over the ordinary panel's exact placement, so both
                // occupy the same area.
                calcColumnDefPanel1.Location = columnDefPanel1.Location;
                calcColumnDefPanel1.Size = columnDefPanel1.Size;
                calcColumnDefPanel1.Anchor = columnDefPanel1.Anchor;
                calcColumnDefPanel1.Dock = columnDefPanel1.Dock;
                columnDefPanel1.Visible = false;
                calcColumnDefPanel1.Visible = true;
                // Calculated columns are only created via the calculation drop-down, so only
                // removal stays enabled.
                this.btnAddColumnDef.Enabled = false;
                this.btnAddAllColumnDef.Enabled = false;
                this.btnRemoveColumnDef.Enabled = true;
                labelSpalten.Text = locTextBerechneteSpalten.Value;
                this.ResumeLayout(true);
                calcColumnDefPanel1.AutoResizeColumns();
                return;
            }
            else
            {
                // Switches back only if the calculated panel was showing; the checks below then
                // set the buttons again.
                if (this.calcColumnDefPanel1.Visible)
                {
                    this.SuspendLayout();
                    this.calcColumnDefPanel1.Visible = false;
                    this.columnDefPanel1.Visible = true;
                    this.ResumeLayout(true);
                    this.btnAddColumnDef.Enabled = true;
                    this.btnAddAllColumnDef.Enabled = true;
                    this.btnRemoveColumnDef.Enabled = true;
                }
            }
            // Columns can only be edited for exactly one selected entry that has both table and
            // reference name.
            var bHasTableAndStructure = e.Selection.Count() == 1;
            bHasTableAndStructure = bHasTableAndStructure
                && e.Selection.First().SachdatenTableName != null 
                && e.Selection.First().SachdatenBezugName != null;

            if (!bHasTableAndStructure)
            {
                m_currentColProps = null;
                btnAddColumnDef.Enabled = false;
                btnAddAllColumnDef.Enabled = false;
                btnRemoveColumnDef.Enabled = false;
                columnDefPanel1.Enabled = false;
                columnDefPanel1.DataSource = null;
                columnDefPanel1.ColumnProperties = null;
                labelSpalten.Text = locTextSpaltenDerAusgewaehltenTabelle.Value;
                return;
            }

            m_currentColProps = e.Selection.First();
            // The panel lists the columns of the entry's table, with the entry's column
            // definitions on top.
            columnDefPanel1.DataSource = m_currentColProps.GetSachdatenTable(Document)
                .GetTypedList() as DataSourceBase;
            columnDefPanel1.ColumnProperties = m_currentColProps.ColumnProperties;
            this.btnAddColumnDef.Enabled = true;
            this.btnAddAllColumnDef.Enabled = true;
            this.btnRemoveColumnDef.Enabled = true;
            columnDefPanel1.Enabled = true;
            // With no data source the caption is null and string.Replace removes the marker.
            labelSpalten.Text = m_rtfLabelSpaltenOrgHeader.Replace("[TabName]", columnDefPanel1.DataSource?.Caption);
        }

        /// <summary>
        /// Reloads the panel when the selected entry's columns change in the table panel; ignored
        /// when no single entry is active.
        /// </summary>
        private void panelTabellen_CurrentColumnDefsChanged(object sender, EventArgs e)
        {
            if (m_currentColProps == null || columnDefPanel1.Enabled == false)
                return;

            columnDefPanel1.DataSource = m_currentColProps.GetSachdatenTable(Document)
                .GetTypedList() as DataSourceBase;
            columnDefPanel1.ColumnProperties = m_currentColProps.ColumnProperties;
            labelSpalten.Text = m_rtfLabelSpaltenOrgHeader.Replace("[TabName]", columnDefPanel1.DataSource?.Caption);
        }


        private void panelTabellen_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change in the table panel may change the name suggestion.
            CheckAdaptName();
        }

        private void columnDefPanel1_ColumnPropertiesModified(object sender, EventArgs e)
        {
        }


        private void btnAddColumnDef_Click(object sender, EventArgs e)
        {
            // Calculated columns are added only through the calculation drop-down.
            if (this.calcColumnDefPanel1.Visible)
                return;
            columnDefPanel1.AddNew();
        }
        private void btnAddAllColumnDef_Click(object sender, EventArgs e)
        {
            if (m_currentColProps == null)
                return;
            if (this.calcColumnDefPanel1.Visible)
                return;

            // Discards every column definition of the entry, manual ones included, and regenerates
            // them in the current mode.
            m_currentColProps.ColumnProperties.Clear();

            m_currentColProps.AutoGenerateColumnProperties(Document, m_autoGenMode);
            
            // Reassigned so the panel shows the regenerated list.
            columnDefPanel1.ColumnProperties = m_currentColProps.ColumnProperties;
        }

        private void btnRemoveColumnDef_Click(object sender, EventArgs e)
        {
            if (this.calcColumnDefPanel1.Visible)
                this.calcColumnDefPanel1.RemoveSelection();
            else
                columnDefPanel1.RemoveSelection();

            // Recomputes from the remaining count whether the table panel must keep showing the
            // calculated-columns entry.
            CheckShowBerechneteSpalten();
        }

        #region Initialisierung

        private void InitControls()
        {
            // Assigning TableCaption fires TextChanged, which the counter suppresses; it also sets
            // m_bAutoAdaptName from the suggestion.
            m_nInitializingControls++;
            TableCaption = m_properties.TableCaption;
            var comp = m_properties.GetCreatedForStructure(Document);
            // Without a structure the header keeps its previous text.
            if (comp != null)
                rtfLabelHeader.Text = string.Format(m_rtfLabelOrgHeader, comp.Caption);
            m_nInitializingControls--;
        }

        #endregion

        #region Änderung vornehmen

        private void textBoxTableCaption_TextChanged(object sender, EventArgs e)
        {
            if (m_nInitializingControls > 0)
                return;
            m_properties.TableCaption = textBoxTableCaption.Text;
            m_bAutoAdaptName = false;
        }

        private void cbKopplungsebene_SelectedItemChanged(object sender, EventArgs e)
        {
            if (m_nInitializingControls > 0)
                return;
        }

        /// <summary>
        /// Gets the suggestion from a CommandCreateBasisdatentabelle built for the structure and
        /// the current properties, disposed right after; null when the properties have no
        /// geographic structure.
        /// </summary>
        private string GetNamensvorschlag()
        {
            var layerBezug = m_properties.GetCreatedForStructure(Document) as IGeographicStructure;
            if (layerBezug == null)
                return null;

            using (var mt = new CommandCreateBasisdatentabelle(layerBezug, Document))
            {
                mt.Properties = Properties;
                var name = mt.GetInitialCaption();
                return name;
            }
        }

        private void CheckAdaptName()
        {
            if (!m_bAutoAdaptName)
                return;

            // Suppresses TextChanged so the automatic update isn't taken as a user edit.
            m_nInitializingControls++;
            try
            {
                TableCaption = GetNamensvorschlag();
                // Copied explicitly because the suppressed TextChanged handler didn't store it.
                m_properties.TableCaption = TableCaption;
            }
            finally
            {
                m_nInitializingControls--;
            }
        }

        /// <summary>
        /// erzeugt eine Tabelle zur Anzeige im Wizard für die Vorschau
        /// </summary>
        /// <returns></returns>
        public object GetPreviewDataSource()
        {
            // Preview instance built from the same Document and current properties and attached to
            // the document's view manager.
            var t = new DynamicBasisdatenView(Document, Properties);
            t.ViewManager = Document.ViewManager;
            t.IsPreview = true;
            t.RecreateSelfUpdatingView();
            return t;
        }

        private void toolStripDropDownButton1_DropDownOpening(object sender,
            EventArgs e)
        {
            // lösche bisher hinzugefügte Einträge
            var alteEintraege = ddBtnAddBerechnung.DropDownItems.Cast<ToolStripItem>().ToList();
            // Rebuilt on every opening; old items are unsubscribed and disposed along with their
            // images before new ones are made.
            ddBtnAddBerechnung.DropDownItems.Clear();
            foreach (var alt in alteEintraege)
            {
                alt.Click -= addExpressionWithFactory_Click;
                var bild = alt.Image;
                alt.Dispose();
                bild?.Dispose();
            }

            // erzeuge einen View und hole die Ausdrucksfunktionen aus dem Editor
            using (var view = new BriveVik.Easymap.App.DataManager.EMView(Document))
                using (var host = view.CreateViewEditorHost())
                {
                    // Icons are 16×16 scaled by the button's auto-scale factor, e.g. 24×24 at
                    // factor 1.5.
                    var scale = ddBtnAddBerechnung.GetAutoScaleFactor();

                    var args = new IconProviderArgs(
                        new BriveVik.Drawing.Size(16, 16).Scale(scale.FromGDI()), ddBtnAddBerechnung.BackColor.FromGDI(),
                        BriveVik.Drawing.Winforms.WinformsFactory.Default);

                    // für jeden Ausdruckfactory einen Eintrag hinzufügen
                    foreach (var fac in host.ExpressionFactories)
                    {
                        // Only factories that deliver a type description get an item; the factory
                        // is kept in Tag for addExpressionWithFactory_Click.
                        var item = (IUITypeDescriptor) fac;
                        var td = new BriveVik.Common.UIElements.TypeDescription();
                        if (item.GetTypeDescription(td, null, args.Size, false))
                        {
                            var it = new ToolStripMenuItem(td.Caption,
                                td.GetIcon(args).ToGDI());
                            it.Text += "...";
                            it.Click += addExpressionWithFactory_Click;
                            it.Tag = fac;
                            ddBtnAddBerechnung.DropDownItems.Add(it);
                        }
                    }
                }
        }

        /// <summary>
        /// Opens the expression editor for a calculated column; Cancel starts true, so any early
        /// return rejects the change.
        /// </summary>
        private void calcColumnDefPanel1_EditCalculatedColumn(object sender, CalcColumnDefPanel.EditCalculatedColumnArgs e)
        {
            e.Cancel = true;
            var expFac = e.ExpressionFunction;

            // erzeuge einen Host und editiere die Expression
            using (var provider = new TemporaryHostProvider(Properties, Document))
            {
                provider.SkipColumnsWithErrors = false;
                IViewEditorHost host = provider.GetTemporaryHost();


            try
                {
                    var colDef = e.CalcProperties.ToColumnDefinition();

                    var bExistsAlready = false;
                    // If the host already has a column with the same innermost name, that existing
                    // definition is edited instead; with several matches the last one wins.
                    foreach(var colDef2 in host.ColumnDefinitions)
                    {
                        if(colDef2.InnerMostColumnName == colDef.Name)
                        {
                            colDef = colDef2;
                            bExistsAlready = true;
                        }
                    }

                // Reopens the editor until the definition can be added and resolved to a column of
                // the host's data source; closing the editor returns with the change cancelled,
                // and the host is still released by finally.
                var bError = false;
                do
                {
                    if (!host.EditExpression(this.ToIWindow(), colDef, expFac))
                        return;
                    try
                    {
                        bError = false;
                        if (!bExistsAlready)
                        {
                            host.AddColumnDefinition(colDef);
                        }

                        // Only the first editor call gets the factory; retries pass null.
                        expFac = null;

                        var source = host.View.ToDataSource();
                        var column = source.Columns[colDef.Name];
                        colDef.Column = column;
                    }
                    catch (Exception err)
                    {
                        bError = true;
                        // Only a definition added in this attempt is taken out again, so the host
                        // stays as before.
                        if (!bExistsAlready)
                            host.RemoveColumnDefinition(colDef);
                        TraceHelper.DisplayHarmlessError(this.ToIWindow(), err, localizedTextBearbeitenDerBerechnung.Value);
                    }
                }
                while (bError);

                    colDef.Column = null;
                // Result handed back to the panel as a new property built from the edited
                // definition.
                e.CalcProperties = new BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty(colDef);
                e.Cancel = false;
            }
            finally
            {
                    // Releases the host on every path, including cancel and errors.
                    provider.ReleaseTemporaryHost(host);

                }
            }
        }


        private void CheckShowBerechneteSpalten()
        {
            // Shown whenever at least one calculated column exists.
            var bShow = this.Properties != null
                && this.Properties.BerechneteSpalten.Count > 0;
            this.panelTabellen.ForceShowBerechneteSpalten = bShow;
        }



        private void addExpressionWithFactory_Click(object sender, EventArgs e)
        {
            // erzeuge einen Host und editiere die Expression
            var expFac = (IExpressionFunction)((ToolStripItem)sender).Tag;
            // Adds a calculated column from the chosen factory, then makes the table panel show
            // and select the calculated-columns entry.
            calcColumnDefPanel1.AddNew(expFac);
            
            CheckShowBerechneteSpalten();
            panelTabellen.SelectBerechneteSpalten();
        }
        #endregion

        /// <summary>
        /// Keeps the page open when base validation fails or ValidateSettings throws; the exception
        /// is shown to the user.
        /// </summary>
        protected override bool OnPageValidating()
        {
            if (!base.OnPageValidating())
                return false;

            try
            {
                ValidateSettings();
            }
            catch(Exception ex)
            {
                TraceHelper.DisplayError(this.ToIWindow(), ex, true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validiert die erforderlichen Eingaben der PageEditDynamicBasisdatenView.
        /// </summary>
        private void ValidateSettings()
        {
            // Builds a temporary host that doesn't skip faulty columns and updates everything, so
            // a column that fails throws to OnPageValidating; the host is released either way.
            using (var provider = new TemporaryHostProvider(Properties, Document))
            {
                provider.SkipColumnsWithErrors = false;
                IViewEditorHost host = provider.GetTemporaryHost();
                try
                {
                    host.UpdateAll();
                }
                finally
                {
                    provider.ReleaseTemporaryHost(host);
                }
            }
        }

        private void btnUseAllColumns_Click(object sender, EventArgs e)
        {
            // Stores the mode both for this page and as the static default for later pages, and
            // shows its image on the drop-down.
            m_autoGenMode = BasisdatenViewFactoryProperties.SachdatenProperties.AutoGenerateColumnPropertiesModes.All;
            btnColumnSelection.XamlImageDefinition = btnUseAllColumns.XamlImageDefinition;
            BasisdatenViewFactoryProperties.SachdatenProperties.DefaultAutoGenerateColumnPropertiesModes = m_autoGenMode;
        }

        private void btnUseOnlyNumeric_Click(object sender, EventArgs e)
        {
            m_autoGenMode = BasisdatenViewFactoryProperties.SachdatenProperties.AutoGenerateColumnPropertiesModes.NumericOnly;
            btnColumnSelection.XamlImageDefinition = btnUseOnlyNumeric.XamlImageDefinition;
            BasisdatenViewFactoryProperties.SachdatenProperties.DefaultAutoGenerateColumnPropertiesModes = m_autoGenMode;
        }

        private void InitAutoGenModeImage()
        {
            // Every mode other than All shows the numeric image.
            if (m_autoGenMode == BasisdatenViewFactoryProperties.SachdatenProperties.AutoGenerateColumnPropertiesModes.All)
                btnColumnSelection.XamlImageDefinition = btnUseAllColumns.XamlImageDefinition;
            else
                btnColumnSelection.XamlImageDefinition = btnUseOnlyNumeric.XamlImageDefinition;
        }

        #region Designer

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new ComponentResourceManager(typeof(PageEditDynamicBasisdatenView));
            this.bereichColumnDefs = new Panel();
            this.btnColumnSelection = new XamlDropDownButton();
            this.btnUseOnlyNumeric = new XamlToolStripMenuItem();
            this.btnUseAllColumns = new XamlToolStripMenuItem();
            this.ddBtnAddBerechnung = new XamlDropDownButton();
            this.calcColumnDefPanel1 = new CalcColumnDefPanel();
            this.btnAddAllColumnDef = new XamlImageButton();
            this.btnRemoveColumnDef = new XamlImageButton();
            this.btnAddColumnDef = new XamlImageButton();
            this.columnDefPanel1 = new ColumnDefPanel();
            this.textBoxTableCaption = new TextBox();
            this.horizontalRule1 = new HorizontalRule();
            this.labelTabellen = new Label();
            this.labelSpalten = new RtfLabel();
            this.horizontalRuleDaten = new HorizontalRule();
            this.localizedTextErrCaptionSchonVergeben = new LocalizedText(this.components);
            this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
            this.btnAddAll = new XamlImageButton();
            this.btnRem = new XamlImageButton();
            this.btnAdd = new XamlImageButton();
            this.toolTip1 = new ToolTip(this.components);
            this.panel1 = new Panel();
            this.rtfLabelHeader = new RtfLabel();
            this.locTextSpaltenDerAusgewaehltenTabelle = new LocalizedText(this.components);
            this.locTextBerechneteSpalten = new LocalizedText(this.components);
            this.localizedTextBearbeitenDerBerechnung = new LocalizedText(this.components);
            this.panelTabellen = new TableDefPanel();
            this.bereichColumnDefs.SuspendLayout();
            ((ISupportInitialize)this.errorProvider1).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // bereichColumnDefs
            // 
            resources.ApplyResources(this.bereichColumnDefs, "bereichColumnDefs");
            this.bereichColumnDefs.Controls.Add(this.btnColumnSelection);
            this.bereichColumnDefs.Controls.Add(this.ddBtnAddBerechnung);
            this.bereichColumnDefs.Controls.Add(this.calcColumnDefPanel1);
            this.bereichColumnDefs.Controls.Add(this.btnAddAllColumnDef);
            this.bereichColumnDefs.Controls.Add(this.btnRemoveColumnDef);
            this.bereichColumnDefs.Controls.Add(this.btnAddColumnDef);
            this.bereichColumnDefs.Controls.Add(this.columnDefPanel1);
            this.bereichColumnDefs.Name = "bereichColumnDefs";
            // 
            // btnColumnSelection
            // 
            resources.ApplyResources(this.btnColumnSelection, "btnColumnSelection");
            this.btnColumnSelection.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnColumnSelection.DropDownItems.AddRange(new ToolStripItem[] {
                this.btnUseOnlyNumeric,
                this.btnUseAllColumns});
            this.btnColumnSelection.Name = "btnColumnSelection";
            this.toolTip1.SetToolTip(this.btnColumnSelection, resources.GetString("btnColumnSelection.ToolTip"));
            // 
            // btnUseOnlyNumeric
            // 
            resources.ApplyResources(this.btnUseOnlyNumeric, "btnUseOnlyNumeric");
            this.btnUseOnlyNumeric.Name = "btnUseOnlyNumeric";
            this.btnUseOnlyNumeric.XamlImageDefinition = BriveVik.Common.Resources.TypNumerisch_16x;
            this.btnUseOnlyNumeric.Click += new EventHandler(this.btnUseOnlyNumeric_Click);
            // 
            // btnUseAllColumns
            // 
            resources.ApplyResources(this.btnUseAllColumns, "btnUseAllColumns");
            this.btnUseAllColumns.Name = "btnUseAllColumns";
            this.btnUseAllColumns.XamlImageDefinition = BriveVik.Common.Resources.TypGemischt_16x;
            this.btnUseAllColumns.Click += new EventHandler(this.btnUseAllColumns_Click);
            // 
            // ddBtnAddBerechnung
            // 
            resources.ApplyResources(this.ddBtnAddBerechnung, "ddBtnAddBerechnung");
            this.ddBtnAddBerechnung.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.ddBtnAddBerechnung.Name = "ddBtnAddBerechnung";
            this.ddBtnAddBerechnung.DropDownOpening += new EventHandler(this.toolStripDropDownButton1_DropDownOpening);
            // 
            // calcColumnDefPanel1
            // 
            this.calcColumnDefPanel1.ColumnProperties = null;
            this.calcColumnDefPanel1.DataSource = null;
            resources.ApplyResources(this.calcColumnDefPanel1, "calcColumnDefPanel1");
            this.calcColumnDefPanel1.Name = "calcColumnDefPanel1";
            // 
            // btnAddAllColumnDef
            // 
            resources.ApplyResources(this.btnAddAllColumnDef, "btnAddAllColumnDef");
            this.btnAddAllColumnDef.Name = "btnAddAllColumnDef";
            this.toolTip1.SetToolTip(this.btnAddAllColumnDef, resources.GetString("btnAddAllColumnDef.ToolTip"));
            this.btnAddAllColumnDef.UseVisualStyleBackColor = true;
            this.btnAddAllColumnDef.XamlImageDefinition = BriveVik.Common.Resources.HinzufuegenMehrere_16x;
            this.btnAddAllColumnDef.Click += new EventHandler(this.btnAddAllColumnDef_Click);
            // 
            // btnRemoveColumnDef
            // 
            resources.ApplyResources(this.btnRemoveColumnDef, "btnRemoveColumnDef");
            this.btnRemoveColumnDef.Name = "btnRemoveColumnDef";
            this.toolTip1.SetToolTip(this.btnRemoveColumnDef, resources.GetString("btnRemoveColumnDef.ToolTip"));
            this.btnRemoveColumnDef.UseVisualStyleBackColor = true;
            this.btnRemoveColumnDef.XamlImageDefinition = BriveVik.Common.Resources.Delete;
            this.btnRemoveColumnDef.Click += new EventHandler(this.btnRemoveColumnDef_Click);
            // 
            // btnAddColumnDef
            // 
            resources.ApplyResources(this.btnAddColumnDef, "btnAddColumnDef");
            this.btnAddColumnDef.Name = "btnAddColumnDef";
            this.toolTip1.SetToolTip(this.btnAddColumnDef, resources.GetString("btnAddColumnDef.ToolTip"));
            this.btnAddColumnDef.UseVisualStyleBackColor = true;
            this.btnAddColumnDef.XamlImageDefinition = BriveVik.Common.Resources.Hinzufuegen_16x;
            this.btnAddColumnDef.Click += new EventHandler(this.btnAddColumnDef_Click);
            // 
            // columnDefPanel1
            // 
            resources.ApplyResources(this.columnDefPanel1, "columnDefPanel1");
            this.columnDefPanel1.ColumnProperties = null;
            this.columnDefPanel1.DataSource = null;
            this.columnDefPanel1.Name = "columnDefPanel1";
            this.columnDefPanel1.ShowCaptions = false;
            this.columnDefPanel1.ColumnPropertiesModified += new EventHandler(this.columnDefPanel1_ColumnPropertiesModified);
            // 
            // textBoxTableCaption
            // 
            resources.ApplyResources(this.textBoxTableCaption, "textBoxTableCaption");
            this.textBoxTableCaption.Name = "textBoxTableCaption";
            this.textBoxTableCaption.TextChanged += new EventHandler(this.textBoxTableCaption_TextChanged);
            // 
            // horizontalRule1
            // 
            resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
            this.horizontalRule1.Name = "horizontalRule1";
            // 
            // labelTabellen
            // 
            resources.ApplyResources(this.labelTabellen, "labelTabellen");
            this.labelTabellen.Name = "labelTabellen";
            // 
            // labelSpalten
            // 
            resources.ApplyResources(this.labelSpalten, "labelSpalten");
            this.labelSpalten.ConvertSimpleHtmlTags = true;
            this.labelSpalten.Name = "labelSpalten";
            // 
            // horizontalRuleDaten
            // 
            resources.ApplyResources(this.horizontalRuleDaten, "horizontalRuleDaten");
            this.horizontalRuleDaten.Name = "horizontalRuleDaten";
            // 
            // localizedTextErrCaptionSchonVergeben
            // 
            resources.ApplyResources(this.localizedTextErrCaptionSchonVergeben, "localizedTextErrCaptionSchonVergeben");
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            this.errorProvider1.XamlImageDefinition = resources.GetString("errorProvider1.XamlImageDefinition");
            // 
            // btnAddAll
            // 
            resources.ApplyResources(this.btnAddAll, "btnAddAll");
            this.btnAddAll.Name = "btnAddAll";
            this.toolTip1.SetToolTip(this.btnAddAll, resources.GetString("btnAddAll.ToolTip"));
            this.btnAddAll.UseVisualStyleBackColor = true;
            this.btnAddAll.XamlImageDefinition = BriveVik.Common.Resources.HinzufuegenMehrere_16x;
            this.btnAddAll.Click += new EventHandler(this.btnAddAll_Click);
            // 
            // btnRem
            // 
            resources.ApplyResources(this.btnRem, "btnRem");
            this.btnRem.Name = "btnRem";
            this.toolTip1.SetToolTip(this.btnRem, resources.GetString("btnRem.ToolTip"));
            this.btnRem.UseVisualStyleBackColor = true;
            this.btnRem.XamlImageDefinition = BriveVik.Common.Resources.Delete;
            this.btnRem.Click += new EventHandler(this.btnRem_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.toolTip1.SetToolTip(this.btnAdd, resources.GetString("btnAdd.ToolTip"));
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.XamlImageDefinition = BriveVik.Common.Resources.RecordNew;
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.White;
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.rtfLabelHeader);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // rtfLabelHeader
            // 
            resources.ApplyResources(this.rtfLabelHeader, "rtfLabelHeader");
            this.rtfLabelHeader.ConvertSimpleHtmlTags = true;
            this.rtfLabelHeader.Name = "rtfLabelHeader";
            // 
            // locTextSpaltenDerAusgewaehltenTabelle
            // 
            resources.ApplyResources(this.locTextSpaltenDerAusgewaehltenTabelle, "locTextSpaltenDerAusgewaehltenTabelle");
            // 
            // locTextBerechneteSpalten
            // 
            resources.ApplyResources(this.locTextBerechneteSpalten, "locTextBerechneteSpalten");
            // 
            // localizedTextBearbeitenDerBerechnung
            // 
            resources.ApplyResources(this.localizedTextBearbeitenDerBerechnung, "localizedTextBearbeitenDerBerechnung");
            // 
            // panelTabellen
            // 
            resources.ApplyResources(this.panelTabellen, "panelTabellen");
            this.panelTabellen.AvailableStructures = null;
            this.panelTabellen.AvailableTables = null;
            this.panelTabellen.BackColor = SystemColors.Window;
            this.panelTabellen.Document = null;
            this.panelTabellen.ForceShowBerechneteSpalten = false;
            this.panelTabellen.Name = "panelTabellen";
            this.panelTabellen.PropertyChanged += new PropertyChangedEventHandler(this.panelTabellen_PropertyChanged);
            this.panelTabellen.SelectionChanged += new EventHandler<TableDefPanel.SelectionChangedEventArgs>(this.panelTabellen_SelectionChanged);
            this.panelTabellen.CurrentColumnDefsChanged += new EventHandler(this.panelTabellen_CurrentColumnDefsChanged);
            // 
            // PageEditDynamicBasisdatenView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnAddAll);
            this.Controls.Add(this.horizontalRuleDaten);
            this.Controls.Add(this.labelSpalten);
            this.Controls.Add(this.labelTabellen);
            this.Controls.Add(this.horizontalRule1);
            this.Controls.Add(this.textBoxTableCaption);
            this.Controls.Add(this.bereichColumnDefs);
            this.Controls.Add(this.btnRem);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.panelTabellen);
            this.Name = "PageEditDynamicBasisdatenView";
            this.bereichColumnDefs.ResumeLayout(false);
            ((ISupportInitialize)this.errorProvider1).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
