/*
 * Edits a view through an IViewEditorHost: the upper split panel holds the joined tables and their
 * relations, the lower one the output columns, and every toolbar action either goes to the host or
 * to the joinedTables control. Setting Host subscribes to the host's column and source-item
 * events, and those events drive the column control. PageActivating must run after Host is set: it
 * binds both controls to the host, rebuilds the column items, sets the initial selection and
 * reports read errors. Next and Finish validate through Host.UpdateAll and cancel on failure. The
 * bottom panel's height is persisted in the registry across openings.
 */
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml.Linq;
using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Controls.TypeEditors.Services;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Winforms.Views.Editors;
using BriveVik.Data.Common.Views;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;
using BriveVik.Geometry;
using System.Linq.Expressions;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Data.Common.Winforms.TypeEditors;


namespace BriveVik.Data.Common.Views.Editors
{
    public partial class AggregationEditorPage : WizardPage, IServiceProvider
    {
        public AggregationEditorPage()
        {
            // Must run first, because every following line touches controls the designer code
            // creates.
            InitializeComponent();

            TableUITypeDescriptor = UITypeDescriptor.Default;
            aggregatedColumns.SelectedControlChanged += aggregatedColumns_SelectedControlChanged;

            // Starts suppressed so that SplitterMoved raised by the programmatic SplitterDistance
            // changes here and in Load is not written to the registry; only a user drag, which
            // raises SplitterMoving, clears the flag.
            _SuspendSplitterPosChange = true;

            // show the calculated column drop down instead of the button
            toolAddCalculatedColumn.Visible = false;
            toolAddCalculatedColumn2.Visible = true;

            CaptionXamlImageDefinition = BriveVik.Common.Resources.AbfrageBearbeiten;

            // do dpi settings
            var sf=this.GetAutoScaleFactor();
            // Scales the designed distance by the factor from GetAutoScaleFactor so the upper
            // panel keeps its intended size at other DPI settings.
            splitContainer1.SplitterDistance = splitContainer1.SplitterDistance.Scale(sf);
        }

        private IViewEditorHost m_Host;
        public IViewEditorHost Host
        {
            get { return m_Host; }
            // Assigning the same host again does nothing. The old host is unhooked only when the
            // new value is null, and any non-null value is initialized. m_Host is assigned before
            // InitializeHost because that method and the Aggregate setter it calls read the Host
            // property.
            set
            {
                if (m_Host == value)
                    return;

                if (m_Host != null && value == null)
                    UninitializeHost(m_Host);

                m_Host = value;

                if (value != null)
                    InitializeHost(value);
            }
        }

        /// <summary>
        /// Throws ArgumentNullException when the host or its View is missing. Setting Aggregate
        /// from the host's mode writes the same mode back, which brings both aggregate toolbar
        /// items and the column control in line with the host.
        /// </summary>
        protected virtual void InitializeHost(IViewEditorHost host)
        {
            if (host == null || host.View == null)
                throw new ArgumentNullException();

            // initialize properties
            Aggregate = host.ViewMode == ViewMode.Aggregated;

            // initialize event handlers
            Host.ColumnDefinitionAdded += Host_ColumnDefinitionAdded;
            Host.ColumnDefinitionRemoved += Host_ColumnDefinitionRemoved;
            Host.SelectedSourceItemRemoved += Host_SelectedSourceItemRemoved;
            Host.StartAddingColumnDefinitions += Host_StartAddingColumnDefinitions;
            Host.EndAddingColumnDefinitions += Host_EndAddingColumnDefinitions;
        }

        /// <summary>
        /// Runs while m_Host still holds the old host, so the handlers are removed from the host
        /// they were added to.
        /// </summary>
        protected virtual void UninitializeHost(IViewEditorHost host)
        {
            if (host == null)
                return;

            // uninitialize events
            Host.ColumnDefinitionAdded -= Host_ColumnDefinitionAdded;
            Host.ColumnDefinitionRemoved -= Host_ColumnDefinitionRemoved;
            Host.SelectedSourceItemRemoved -= Host_SelectedSourceItemRemoved;
            Host.StartAddingColumnDefinitions -= Host_StartAddingColumnDefinitions;
            Host.EndAddingColumnDefinitions -= Host_EndAddingColumnDefinitions;
        }

        /// <summary>
        /// Removes column items for the columns which cannot be found in this view.
        /// </summary>
        public void RemoveInvalidColumns()
        {
            aggregatedColumns.RemoveInvalidColumns();
        }

        /// <summary>
        /// Both controls share one descriptor, so the setter writes to both while the getter reads
        /// only the column control's copy.
        /// </summary>
        public UITypeDescriptor TableUITypeDescriptor
        {
            get { return aggregatedColumns.Descriptor; }
            set
            {
                aggregatedColumns.Descriptor = value;
                joinedTables.Descriptor = value;
            }
        }

        /// <summary>
        /// Requires Host to be set, because both accessors go through it. Only two modes are
        /// produced: true gives Aggregated and false gives Sorted.
        /// </summary>
        public bool Aggregate
        {
            get { return Host.ViewMode == ViewMode.Aggregated; }
            set
            {
                Host.ViewMode = value ? ViewMode.Aggregated : ViewMode.Sorted;

                toolAggregate.Checked = value;
                toolAggregate2.Checked = value;

                // Reads the check state just set to value, so column display follows the new mode.
                aggregatedColumns.ShowAggregation = toolAggregate.Checked;
            }
        }

        private void AggregationEditorPage_Load(object sender, EventArgs e)
        {
            // The stored value is the height of the bottom panel, which is the fixed panel; the
            // current Panel2 height is the default when nothing has been stored yet.
            int iSplitterPos = Registry.Default.ReadValue(
                                            "Settings", "ViewSplitterPosition", splitContainer1.Panel2.Height);

            ((ViewEditorDialog)ParentWizard).windowState1.Load();

            // Assumes the page sits inside a ViewEditorDialog; the cast fails otherwise.
            this.ParentWizard.CenterParent();

            // Converts the stored height back to a distance from the top, e.g. a container height
            // of 600 and a stored height of 200 give a distance of 400. Any exception from the
            // setter, such as a stored height that no longer fits, is ignored and the designed
            // distance stays.
            try
            {
                // get the absolute splitter position of the panel 2
                this.splitContainer1.SplitterDistance = splitContainer1.Height - iSplitterPos;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Host is required. The page and both controls are hidden and their layout suspended while
        /// they are rebound and rebuilt; the nested finally blocks restore layout and visibility
        /// even when initialization throws.
        /// </summary>
        private void AggregationEditorPage_PageActivating(object sender, EventArgs e)
        {
            if (Host == null)
                throw new ArgumentNullException("Host");

            try
            {
                this.Visible = false;
                aggregatedColumns.Visible = false;
                joinedTables.Visible = false;

                try
                {
                    // suspend layout
                    this.SuspendLayout();
                    aggregatedColumns.SuspendLayout();
                    joinedTables.SuspendLayout();

                    try
                    {
                        // initialize all containers
                        joinedTables.Host = Host;
                        aggregatedColumns.Host = Host;

                        // initialize columns
                        aggregatedColumns.InitializeColumns();

                        // scroll items into view
                        aggregatedColumns.ScrollColumnItemIntoView(null);
                        joinedTables.ScrollTableControlIntoview(null);

                        // Selection is set after both controls have the host and the column items
                        // exist; when there are no columns or no tables, that step is skipped.
                        AggregatedColumnItem lastColumnItem = aggregatedColumns.ColumnItems.LastOrDefault();
                        if (lastColumnItem != null)
                            lastColumnItem.SelectTable();

                        TableControl firstTable = joinedTables.TableControls.FirstOrDefault();
                        if (firstTable != null)
                            firstTable.SelectTable();
                    }
                    finally
                    {
                        // finish layout
                        this.joinedTables.ResumeLayout(true);
                        this.aggregatedColumns.ResumeLayout(true);
                        this.ResumeLayout(true);
                    }
                }
                finally
                {
                    this.aggregatedColumns.Visible = true;
                    this.joinedTables.Visible = true;
                    this.Visible = true;
                }

                // Rethrowing the first read error sends it through the catch below, so it is shown
                // with the reading-view error text.
                if (Host.ReadErrors.Count > 0)
                    throw Host.ReadErrors[0];

                // Also runs in the error path below, so enabled states are correct whether or not
                // reading failed.
                UpdateToolbars();

                // if there are other items we don't have to add a view
                if (Host.ColumnDefinitions.Count == 0 && Host.SelectedSourceItems.Count == 0)
                    this.timerStartupShowAddTables.Start();
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToIWindow(), ex, ViewEditorResources.ErrReadingView, true, true);
            }

            // Cleared outside the try so the same errors are not shown again on the next
            // activation.
            Host.ReadErrors.Clear();

            UpdateToolbars();
        }

        public bool EnableEditRelations
        {
            get { return this.joinedTables.Enabled; }
            // Disables the whole tables toolbar together with editing inside the joined tables
            // control.
            set
            {
                toolStripTables.Enabled = value;
                this.joinedTables.EnableEdit = value;
            }
        }

        /// <summary>
        /// Shared by the organize-menu item and the add button. The column item itself is created
        /// later, when the host raises ColumnDefinitionAdded.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            ColumnDefinition def = new ColumnDefinition();
            AddColumnDefinition(def);
        }

        /// <summary>
        /// All additions go through the host; the page updates its own controls only in response to
        /// the host's event.
        /// </summary>
        private void AddColumnDefinition(ColumnDefinition def)
        {
            Host.AddColumnDefinition(def);
        }

        void Host_ColumnDefinitionAdded(object sender, EventArgs e)
        {
            // The host raises this event with the new ColumnDefinition as sender; any other sender
            // type fails the cast.
            AggregatedColumnItem item = aggregatedColumns.AddColumnItem((ColumnDefinition)sender);
            aggregatedColumns.ScrollColumnItemIntoView(item);
        }

        void Host_ColumnDefinitionRemoved(object sender, EventArgs e)
        {
        }
        void Host_SelectedSourceItemRemoved(object sender, EventArgs e)
        {
            // The sender is the removed SourceItem, and the column control drops the column items
            // that belong to it.
            aggregatedColumns.RemoveSourceItem((SourceItem)sender);
        }

        /// <summary>
        /// Protocol with the two handlers below: SplitterMoving clears the flag, the following
        /// SplitterMoved saves once and sets it again, so only user drags are saved.
        /// </summary>
        private bool _SuspendSplitterPosChange;
        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (_SuspendSplitterPosChange)
                return;

            // save the splitter position for the next open
            Registry.Default.WriteValue(
                                    "Settings", "ViewSplitterPosition", splitContainer1.Panel2.Height);

            _SuspendSplitterPosChange = true;
        }

        private void splitContainer1_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            _SuspendSplitterPosChange = false;
        }

        public void ShowPreview()
        {
            // Validation runs first; if it throws, the error is shown and no preview opens.
            try
            {
                ValidateView();
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToIWindow(), ex, true);
                return;
            }

            PreviewDialog dlg = new PreviewDialog();
            try
            {
                // set witdh-property so the lookup columns will get the same width
                // in the both data grids.
                dlg.Width = ParentWizard.Width;

                // set the datasource
                dlg.DataSource = Host.View;

                // show preview
                dlg.ShowDialog(this);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToIWindow(), ex, true);
            }
            finally
            {
                // clean up connection - is already done by parent dialog
                dlg.DataSource = null;
                dlg.Dispose();
            }
        }

        /// <summary>
        /// Validates input of the first step and raises exception on an invalid value.
        /// </summary>
        /// 
        public void ValidateView()
        {
            // The wait cursor ends when the using block exits, also when UpdateAll throws; the
            // exception reaches the caller, which is how validation failure is reported.
            using (new WaitCursor())
                Host.UpdateAll();
        }

        /// <summary>
        /// Raised only after validation succeeds, with the same CancelEventArgs, so a subscriber
        /// can still cancel Next or Finish.
        /// </summary>
        public event EventHandler<CancelEventArgs> QueryViewCaption;
        /// <summary>
        /// The designer binds this handler to both NextPressed and FinishPressed.
        /// </summary>
        private void AggregationEditorPage_FinishPressed(object sender, CancelEventArgs e)
        {
            try
            {
                ValidateView();
            }
            catch (Exception ex)
            {
                e.Cancel = true;
                TraceHelper.DisplayError(this.ToIWindow(), ex, true);
            }

            if (!e.Cancel && QueryViewCaption != null)
                /// Raise event
                QueryViewCaption(this, e);
        }

        private void toolAggregate_Click(object sender, EventArgs e)
        {
            // The toolbar button has CheckOnClick, so its state is already toggled when it is the
            // sender. The menu entry has no such setting, so its click flips the button here, and
            // the menu entry is then synced from the button.
            if (sender is ToolStripMenuItem)
                toolAggregate.Checked = !toolAggregate.Checked;

            Aggregate = toolAggregate.Checked;
            toolAggregate2.Checked = toolAggregate.Checked;
        }

        private void toolRemoveTable_Click(object sender, EventArgs e)
        {
            if (joinedTables.SelectedTable == null)
                return;
            // Tables are removed by their source item; without a selection nothing happens.
            joinedTables.RemoveTable(joinedTables.SelectedTable.SourceItem);
        }

        /// <summary>
        /// Recomputes all enabled states by calling both selection handlers directly with a null
        /// sender.
        /// </summary>
        private void UpdateToolbars()
        {
            joinedTables_SelectedRelationChanged(null, EventArgs.Empty);
            aggregatedColumns_SelectedControlChanged(null, EventArgs.Empty);
        }

        private void joinedTables_SelectedTableChanged(object sender, EventArgs e)
        {
            // Remove-table depends on the table selection but is computed in the relation handler,
            // so one handler covers both.
            joinedTables_SelectedRelationChanged(sender, e);
        }

        private void joinedTables_SelectedRelationChanged(object sender, EventArgs e)
        {
            toolRemoveTable.Enabled = this.joinedTables.SelectedTable != null;
            toolRemoveRelation.Enabled = this.joinedTables.SelectedRelation != null;
            toolEditRelation.Enabled = toolRemoveRelation.Enabled;


            // Counts every child control of joinedTables; e.g. 3 controls allow at most 2
            // relations, so with 1 relation the button is enabled and with 2 it is not. With one
            // control or none the limit is 0 or less, so it stays disabled.
            toolAddRelation.Enabled = Host.Relations.Count < (joinedTables.Controls.Count - 1);
            // At most one spatial relation: the button is enabled only while adding a relation is
            // allowed and no relation is a spatial join.
            toolAddSpatialRelation.Enabled = toolAddRelation.Enabled && Host.Relations.Where(r => r.IsSpatialJoin()).Count() < 1;
        }


        private void aggregatedColumns_SelectedControlChanged(object sender, EventArgs e)
        {
            toolRemoveColumn.Enabled = aggregatedColumns.SelectedControl != null;
        }

        private void toolRemoveColumn_Click(object sender, EventArgs e)
        {
            if (aggregatedColumns.SelectedControl == null)
                return;

            var tmpCols = new List<AggregatedColumnItem>(aggregatedColumns.ColumnItems);
            tmpCols.Reverse();
            // The position is taken in reversed order, the order the items appear on screen, and
            // must be read before Delete changes the list.
            int iPos = tmpCols.IndexOf(aggregatedColumns.SelectedControl);

            // its important to delete the column after the tmpCols-List
            // gathers column items cause the delete method will remove the column
            // from the underlying parent
            aggregatedColumns.SelectedControl.Delete();

            // get new "visible-order" list
            tmpCols = new List<AggregatedColumnItem>(
                aggregatedColumns.ColumnItems);

            tmpCols.Reverse();

            if (tmpCols.Count > 0)
            {
                // Keeps the same visible position after deletion, clamped to the new range; e.g.
                // deleting the last of 4 items gives position 3, clamped to 2, which selects the
                // new last item.
                if (iPos >= tmpCols.Count)
                    iPos = tmpCols.Count - 1;

                // IndexOf returns -1 when the selected control is not in the list, which falls
                // back to the first item.
                if (iPos < 0)
                    iPos = 0;

                tmpCols[iPos].SelectTable();
            }
        }

        private void toolRemoveRelation_Click(object sender, EventArgs e)
        {
            if (joinedTables.SelectedRelation == null)
                return;

            Host.Relations.Remove(this.joinedTables.SelectedRelation);
            joinedTables.SelectedRelation = null;
        }

        private void toolAddRelation_Click(object sender, EventArgs e)
        {
            // Passing null opens the editor for a new relation; a null result means the user
            // cancelled, and nothing is added.
            Relation relation = joinedTables.EditRelation(null);
            if (relation == null)
                return;

            joinedTables.AddRelation(relation);
        }

        private void toolAddSpatialReleation_Click(object sender, EventArgs e)
        {
            Relation relation = joinedTables.EditSpatialRelation(null);
            if (relation == null)
                return;

            joinedTables.AddRelation(relation);
        }

        private void toolEditRelation_Click(object sender, EventArgs e)
        {
            if (joinedTables.SelectedRelation == null)
                return;

            // The relation returned by the editor is not used here.
            joinedTables.EditRelation(joinedTables.SelectedRelation);
        }
        void Host_StartAddingColumnDefinitions(object sender, EventArgs e)
        {
            // Paired with the end event below: the column control stays hidden while the host adds
            // several columns in a row.
            this.aggregatedColumns.Visible = false;
        }

        void Host_EndAddingColumnDefinitions(object sender, EventArgs e)
        {
            this.aggregatedColumns.Visible = true;
        }

        /// <summary>
        /// Builds a one-page wizard whose page raises AddTable once per chosen table. The handler
        /// is detached in finally before disposal, so a closed dialog keeps no link to this page.
        /// The startup timer calls this with a null sender.
        /// </summary>
        private void toolAddTables_Click(object sender, EventArgs e)
        {
            WizardDialog dlg = new WizardDialog();
            PageAddTable page = new PageAddTable();
            page.Descriptor = this.TableUITypeDescriptor;
            page.DataSource = Host.View.DataSources;
            dlg.SetHelpProvider("Dialog_Join");
            dlg.Pages.Add(page);

            page.AddTable += page_AddTable;
            // *** ADD TABLE EVENT ***

            try
            {
                dlg.Text = page.Caption;
                dlg.ShowDialog(this);
            }
            finally
            {
                page.AddTable -= page_AddTable;
                dlg.Dispose();
            }
        }

        private void page_AddTable(object sender, EventArgs e)
        {
            // Only components are accepted; each one is wrapped in a SourceItem bound to the
            // host's view before it is added and scrolled into view.
            if (!(sender is BriveVik.Common.ComponentModel.ILTComponent))
                return;

            SourceItem item = new SourceItem((BriveVik.Common.ComponentModel.ILTComponent)sender);
            item.View = Host.View;

            var control = joinedTables.AddTable(item);
            this.joinedTables.ScrollTableControlIntoview(control);
        }

        private void toolAddUnion_Click(object sender, EventArgs e)
        {
            var ed = new UnionViewItemTypeEditorWinforms();

            // The page is passed as the service provider, so the editor gets its editor service
            // from GetService below; a null result means cancelled.
            var union = (UnionViewItem)ed.EditValue(this, null);
            if (union != null)
            {
                var control = joinedTables.AddTable(union);
                this.joinedTables.ScrollTableControlIntoview(control);
            }
        }

        private void timerStartupShowAddTables_Tick(object sender, EventArgs e)
        {
            // Stopped before the modal dialog opens, because the dialog's message loop would
            // otherwise keep raising Tick and open further dialogs.
            this.timerStartupShowAddTables.Stop();
            toolAddTables_Click(null, EventArgs.Empty);
        }

        protected ColumnDefinition CreateDefaultExpressionColumn()
        {
            ColumnDefinition dc = new ColumnDefinition();
            dc.IsExpressionColumn = true;

            // Numbers the caption by existing expression columns: with none, the argument is empty
            // and Trim removes whitespace it leaves; with 2, the argument is "2". The definition
            // is not added here; callers add it only after editing is confirmed.
            int iCountCols = Host.ColumnDefinitions.Where(col => col.IsExpressionColumn).Count();
            dc.Caption = string.Format(ViewEditorResources.DefaultCalculatedColumnCaption,
                                (iCountCols > 0 ? iCountCols.ToString() : "") ).Trim();

            return dc;
        }

        /// <summary>
        /// The constructor hides this button in favour of the drop-down, which offers one entry per
        /// expression factory.
        /// </summary>
        private void toolAddCalculatedColumn_Click(object sender, EventArgs e)
        {
            joinedTables.Focus(); // Fix: Blur of edits

            ColumnDefinition def = CreateDefaultExpressionColumn();
            if (Host.EditExpression(this.ToIWindow(), def, null))
                AddColumnDefinition(def);
        }

        private void toolAddCalculatedColumn2_DropDownOpening(object sender, EventArgs e)
        {
            // Rebuilt on every opening so it matches the host's current factories.
            toolAddCalculatedColumn2.DropDownItems.Clear();

            // get the appropriate drop down item size
            var size = toolAddCalculatedColumn2.GetImageScalingSize().FromGDI();

            foreach (IExpressionFunction factory in Host.ExpressionFactories)
            {
                // Each factory must also implement IUITypeDescriptor, otherwise the cast throws;
                // factories whose description call returns false get no entry.
                var desc = (IUITypeDescriptor)factory;

                var desc2 = new TypeDescription();
                if (desc.GetTypeDescription(desc2, null, size))
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(desc2.Caption,
                        desc2.GetIcon(new IconProviderArgs(size, BackColor.FromGDI(), WinformsFactory.Default)).ToGDI());

                    item.Text += "...";
                    item.Click += new EventHandler(addExpressionWithFactory_Click);
                    // The factory travels in Tag so the shared click handler knows which one was
                    // chosen.
                    item.Tag = factory;
                    this.toolAddCalculatedColumn2.DropDownItems.Add(item);
                }
            }
        }

        private void addExpressionWithFactory_Click(object sender, EventArgs e)
        {
            joinedTables.Focus();

            // Unlike the plain button path, exceptions from editing the expression are caught and
            // shown here.
            IExpressionFunction factory = (IExpressionFunction)((ToolStripMenuItem)sender).Tag;

            ColumnDefinition def = CreateDefaultExpressionColumn();
            try
            {
                if (Host.EditExpression(this.ToIWindow(), def, factory))
                    AddColumnDefinition(def);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToIWindow(), ex, true);
            }
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IWindowsFormsEditorService))
            {
                // Each request gets a new editor service placed over this page's client area;
                // other service types go to the parent wizard, or null when it provides no
                // services.
                return new ControlBasedWindowsFormsEditorService(this, this.ClientRectangle);
            }
            else
            {
                return (ParentWizard as IServiceProvider)?.GetService(serviceType);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Drops all subscribers before disposal; the components container owns the startup
            // timer and disposes it.
            this.QueryViewCaption = null;

            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }
    }
}
