/*
 * Connects a named GridControl in the document to a named data source and adds toolbar buttons for
 * the view's edit command and for the analysis filter. Bind looks up the grid from BindTo only
 * once and hooks its FilterExpressionChanging event there. It looks up BindFrom on every call,
 * sets up icons and filter settings, and assigns the data source last. The _FilterActive flag is
 * shared by the analysis-filter button, the FilterActive property, undo entries and XML, and it is
 * pushed into the view when the button is created. UnBind removes the buttons and may switch the
 * view's filtered mode off; Dispose sets _IsDisposed first so that step is skipped, then unhooks
 * the grid.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms.Graphics;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.UI;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.ControlUI.CommonCommands.GridControlCommands;
using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.DataBinding
{
    [BoundProperty("BindFrom", BindingType.normal)]
    [BoundProperty("BindTo", BindingType.forceDeletion)]
    public class GridControlDataBinder : BaseDataBinder, IUpdateSupport
    {
        /// <summary>
        /// Resolved from BindTo on the first Bind and kept until Dispose, so the event subscription
        /// made there happens once.
        /// </summary>
        GridControl m_Grid;
        /// <summary>
        /// Resolved from BindFrom on every Bind; after a successful Bind it holds an IDataSource or
        /// IDataSourceSource.
        /// </summary>
        ILTComponent _DataSource;

        /// <summary>
        /// Buttons this binder inserts into the grid's toolbar; they are non-null only while
        /// inserted, and UnBind removes and clears them.
        /// </summary>
        Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton m_ToolViewProperties;
        Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton m_ToolAnalyseFilter;

        public GridControlDataBinder()
        {
            // Defaults to on, so a new binder enables the analysis filter when the button is first
            // added; ReadXml replaces this with the stored value, which falls back to false.
            _FilterActive = true;
        }

        public GridControl GridControl
        {
            get
            {
                return m_Grid;
            }
        }

        public ILTComponent DataSource
        {
            get
            {
                return _DataSource;
            }
        }

        public override void Bind()
        {
            if (Deleted)
            {
                return;
            }
            if (Document == null)
            {
                TraceHelper.Assert();
                return;
            }
            // Only the first Bind looks up the grid and subscribes to it; later calls reuse
            // m_Grid, so the handler is not attached twice. A component that is missing or is not
            // a GridControl throws ObjectBindingException.
            if (m_Grid == null)
            {
                ILTComponent dc = this.Document.NodeManager.FindComponentByName(BindTo);
                if (dc == null || !(dc is GridControl))
                {
                    throw new ObjectBindingException(BindTo, "GridControlDataBinder: GridControl");
                }
                m_Grid = dc as GridControl;
                m_Grid.FilterExpressionChanging += m_Grid_FilterExpressionChanging;

                m_Grid.Refresh();
            }

            // The data source is looked up again on every call, so a rebind picks up a replaced
            // object; anything that is neither IDataSource nor IDataSourceSource throws.
            _DataSource = Document.FindNamedObject(BindFrom);

            if (_DataSource == null || (!(_DataSource is IDataSource) && !(_DataSource is IDataSourceSource)))
            {
                throw new ObjectBindingException(BindFrom, "GridControlDataBinder: Detenquelle");
            }

            m_Grid.CanRenameColumn = true;
            // Toolbar items, icons and the filter-row factory are all set up before the data
            // source is assigned to the grid.
            AddEMViewItems();

            CheckShowFilterModified(_DataSource);
            GridControlUI.InitIcons(Document, m_Grid, _DataSource);

            // Only views that can switch between filtered and unfiltered data get the
            // analysis-filter button.
            if (_DataSource is IFilteredViewSourceChanged)
            {
                AddAnalyseFilterItems(DataSource);
            }

            // Each filter row the grid creates is an EMFilterRow tied to this document;
            // Grid_EditFilter uses one as its scripting context.
            m_Grid.CreateFilterRowFunc = (tDs) =>
            {
                return new CalculatedData.EMFilterRow(Document, tDs);
            };

            m_Grid.DataSource = _DataSource;

            // The grid becomes read-only unless its filter allows both adding and removing rows;
            // for example, AllowNew true with AllowRemove false still gives ReadOnly true.
            if (m_Grid.Filter != null)
            {
                m_Grid.ReadOnly = !(m_Grid.Filter.AllowNew && m_Grid.Filter.AllowRemove);
            }
        }

        /// <summary>
        /// Opens the filter expression editor for the GridControl passed as sender, filled with its
        /// current expression and previewing its data source. The dialog can be shown more than
        /// once. An OK whose expression fails to apply shows the error and reopens the dialog,
        /// while an OK that applies returns. Any other result writes the saved expression back
        /// through InternalFilterExpression. Nothing is shown when the grid's data source yields no
        /// IDataSource.
        /// </summary>
        public static void Grid_EditFilter(object sender, EventArgs e)
        {
            {
                GridControl grid = (GridControl)sender;
                using (SimpleDialog dlg = new SimpleDialog())
                {

                    dlg.ShowCaptionBar = true;
                    dlg.FormBorderStyle = FormBorderStyle.Sizable;

                    {
                        DlgEditExpressionColumn page = new DlgEditExpressionColumn();
                        dlg.AddPage(page);
                        dlg.ConstantHeader = true;
                        {
                            page.UseReplaceColumnNames = false;
                            dlg.Title = DataBinding_Resources.EditFilterCaption;
                            dlg.Caption = DataBinding_Resources.EditFilterCaption;
                            dlg.Description = DataBinding_Resources.EditFilterDescription;
                            dlg.SetHelpProvider("Dialog_Filter_Bearbeiten");

                            page.Expression = grid.FilterExpression;

                            page.ColumnCaption = null;
                            page.CaptionToolStripVisible = false;
                            page.AggregationFunctionsVisible = true;

                            IDataSource ds = grid.DataSource.ToDataSource();
                            if (ds == null)
                            {
                                return;
                            }
                            page.PreviewDataSource = ds;
                            page.AvailableColumns = ds.Columns.ColumnsNotHidden().PropertyDescriptors();
                            string filter = grid.FilterExpression;
                            try
                            {
                                // The filter row serves as the scripting context for the
                                // expression page; the finally block disposes it if it is
                                // IDisposable, however the dialog ends.
                                page.ScriptingContext = grid.Filter.CreateFilterRow() as IScriptingContext;

                                while (dlg.ShowDialog(grid) == DialogResult.OK)
                                {
                                    try
                                    {
                                        // FireBeginUpdate and FireEndUpdate group the change under
                                        // the dialog caption; EndUpdate runs even when the
                                        // assignment throws.
                                        grid.FireBeginUpdate(DataBinding_Resources.EditFilterCaption);
                                        try
                                        {
                                            grid.FilterExpression = page.Expression;
                                            return;
                                        }
                                        finally
                                        {
                                            grid.FireEndUpdate();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        TraceHelper.DisplayError(grid.ToIWindow(), ex, true);
                                    }
                                }
                                // Reached when the dialog is closed without OK; the expression
                                // saved before the dialog opened is written back.
                                try
                                {
                                    grid.InternalFilterExpression = filter;
                                    return;
                                }
                                catch (Exception ex)
                                {
                                    TraceHelper.DisplayError(grid.ToIWindow(), ex, true);
                                }
                            }
                            finally
                            {
                                if (page.ScriptingContext is IDisposable)
                                    ((IDisposable)page.ScriptingContext).Dispose();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// BeginUpdate and EndUpdate are the IUpdateSupport events; the Raise helpers below invoke
        /// them only when a handler is attached.
        /// </summary>
        public event BeginUpdateEventHandler BeginUpdate;

        void RaiseBeginUpdate(string ActionName)
        {
            if (BeginUpdate != null)
            {
                BeginUpdate(this, new BeginUpdateEventArgs(ActionName));
            }
        }

        public event EventHandler EndUpdate;

        void RaiseEndUpdate()
        {
            if (EndUpdate != null)
            {
                EndUpdate(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Adjusts the grid toolbar for the bound source. An EMView disables the
        /// add-calculated-column command, and a source offering IEMEditCommand gets a properties
        /// button. Both steps are skipped when there is no grid or toolbar.
        /// </summary>
        void AddEMViewItems()
        {
            if (m_Grid == null)
            {
                return;
            }
            ToolStrip toolstrip = m_Grid.ToolStrip;
            if (toolstrip == null)
            {
                return;
            }
            //EMView
            if (_DataSource is EMView)
            {
                // The toolbar item is found by its key, which is the command's full type name.
                var ctrled = toolstrip.Items["BriveVik.Easymap.App.ControlUI.CommonCommands.GridControlCommands.CommandAddCalculatedColumn"] as BriveVik.Common.CommandSupport.Controls.ICommandBoundToolstripItem;
                var cmd = ctrled?.Command as BriveVik.Easymap.App.ControlUI.CommonCommands.GridControlCommands.CommandAddCalculatedColumn;
                if (cmd != null)
                {
                    cmd.Disabled = true;
                }
            }

            var edit = _DataSource as Document.IEMEditCommand;
            if (edit != null)
            {
                // Edit info
                using (var cmd = edit.CreateEditCommand(Document))
                {
                    // The command is created only to copy its text and image onto the button and
                    // is disposed afterwards. The button goes right after the properties-dialog
                    // button; if that button is absent, index 0 places it at position 1.
                    int index = toolstrip.Items.IndexOfKey("BriveVik.Easymap.Controls.GridControl.Commands.CommandShowPropertiesDialog");
                    if (index < 0)
                    {
                        index = 0;
                    }

                    // If the toolbar already holds this button, no duplicate is added.
                    if (toolstrip.Items.ContainsKey("toolViewProperties"))
                    {
                        return;
                    }
                    {
                        m_ToolViewProperties = new Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();

                        m_ToolViewProperties.Text = cmd.Text;
                        m_ToolViewProperties.XamlImageDefinition = cmd.XamlImageContent;

                        m_ToolViewProperties.Name = "toolViewProperties";
                        m_ToolViewProperties.DisplayStyle = ToolStripItemDisplayStyle.Image;
                        m_ToolViewProperties.Click += toolViewProperties_Click;
                        toolstrip.Items.Insert(index + 1, m_ToolViewProperties);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a check button that toggles the filtered view. It is placed at the filter
        /// separator's index, or before the last item when there is no separator. The view is set
        /// to _FilterActive first and the button's check state is read back from the view, so both
        /// match what the view accepted.
        /// </summary>
        void AddAnalyseFilterItems(object dataSource)
        {
            // Toolstrip suchen           
            int pos = m_Grid.ToolStrip.Items.IndexOfKey("toolStripSeparatorFilter");
            if (pos < 0)
                // Ansonsten ans letzte anhängen
                pos = m_Grid.ToolStrip.Items.Count - 1;

            // Eigenen Toolstrip suchen
            if (m_Grid.ToolStrip.Items.ContainsKey("toolAnalyseFilter"))
            {
                return;
            }
            {
                // Neues Element erzeugen
                m_ToolAnalyseFilter = new Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();

                m_ToolAnalyseFilter.Text = DataBinding_Resources.FilterAnalyse;
                m_ToolAnalyseFilter.XamlImageDefinition = BriveVik.Common.Resources.Analysefilter;

                m_ToolAnalyseFilter.Name = "toolAnalyseFilter";
                m_ToolAnalyseFilter.DisplayStyle = ToolStripItemDisplayStyle.Image;
                m_ToolAnalyseFilter.Click += m_ToolAnalyseFilter_Click;

                // CheckOnClick toggles Checked before Click fires, so the click handler reads the
                // new state.
                m_ToolAnalyseFilter.CheckOnClick = true;

                if (dataSource is IFilteredViewSourceChanged)
                {
                    ((IFilteredViewSourceChanged)dataSource).UseFilteredView = _FilterActive;
                    m_ToolAnalyseFilter.Checked = ((IFilteredViewSourceChanged)dataSource).UseFilteredView;
                }

                // An gefundene Position einfügen
                m_Grid.ToolStrip.Items.Insert(pos, m_ToolAnalyseFilter);
            }
        }

        bool _FilterActive;
        /// <summary>
        ///  Analysefilter aktiviert/deaktiviert (darf nur in Abhängigkeit vom iFilteredViewSourceChanged-View funktionieren)
        /// </summary>
        public bool FilterActive
        {
            get
            {
                // Without a filtered view the property reads false, whatever _FilterActive holds.
                if (!(_DataSource is IFilteredViewSourceChanged))
                {
                    return false;
                }
                return _FilterActive;
            }
            set
            {
                IFilteredViewSourceChanged fview = _DataSource as IFilteredViewSourceChanged;
                if (fview == null)
                {
                    return;
                }
                fview.UseFilteredView = value;
                // Reading the value back keeps _FilterActive equal to what the view actually
                // accepted, which may differ from the requested value.
                _FilterActive = fview.UseFilteredView;
            }
        }
        /// <summary>
        /// Handles button clicks; it does nothing when the grid's current source is not a filtered
        /// view.
        /// </summary>
        void m_ToolAnalyseFilter_Click(object sender, EventArgs e)
        {
            var dataSource = m_Grid.DataSource as IFilteredViewSourceChanged;
            if (dataSource == null)
            {
                return;
            }

            EnableAnalyseFilter(m_ToolAnalyseFilter.Checked);
        }

        /// <summary>
        /// Applies the analysis-filter state and, only when it changes, records an undo entry that
        /// sets FilterActive back. Example: old false and enable true give
        /// PropertyChangeUndo(FilterActive, false, true).
        /// </summary>
        void EnableAnalyseFilter(bool enable)
        {
            bool old = FilterActive;
            // Datenänderung an der zugrundeliegenden View
            FilterActive = enable;
            if (old != enable)
            {
                // When switching on while the grid uses an implicit-visible filter expression, the
                // grid's column filter is first applied in FilterVisible mode.
                if (enable && m_Grid.CurrentFilterMode == GridControl.FilterMode.FilterImplicitVisible && GridControl.IsImplicitVisibleFilterExpression(m_Grid.FilterExpression))
                {
                    m_Grid.ApplyColumnFilter(BriveVik.Easymap.Controls.GridControl.GridControl.FilterMode.FilterVisible, false);
                }
                Document.UndoManager.AddUndo(m_ToolAnalyseFilter.Text, new PropertyChangeUndo(this, "FilterActive", !enable, enable));
            }
        }

        /// <summary>
        /// Turns the analysis filter off when the grid's filter is about to become an explicit- or
        /// implicit-visible expression, provided the button exists and is enabled and visible.
        /// </summary>
        void m_Grid_FilterExpressionChanging(object sender, FilterExpressionChangingEventArgs e)
        {
            BriveVik.Easymap.Controls.GridControl.GridControl.FilterMode fm = BriveVik.Easymap.Controls.GridControl.GridControl.GetFilterMode(e.Expression);
            // filter to analyse
            if (fm == BriveVik.Easymap.Controls.GridControl.GridControl.FilterMode.FilterExplicitVisible || fm == BriveVik.Easymap.Controls.GridControl.GridControl.FilterMode.FilterImplicitVisible)
            {
                if (m_ToolAnalyseFilter != null && m_ToolAnalyseFilter.Enabled && m_ToolAnalyseFilter.Visible)
                {
                    // ist es dabei wirklich implizit sichtbar angelegt worden?
                    if (m_Grid.CurrentFilterMode == BriveVik.Easymap.Controls.GridControl.GridControl.FilterMode.FilterImplicitVisible && !BriveVik.Easymap.Controls.GridControl.GridControl.IsImplicitVisibleFilterExpression(e.Expression))
                    {
                        // Skipped when the grid is already in implicit-visible mode and the new
                        // expression is not itself an implicit-visible expression.
                        return;
                    }
                    // The button is unchecked here because this change did not come from a click.
                    EnableAnalyseFilter(false);
                    m_ToolAnalyseFilter.Checked = false;
                }

            }
        }

        /// <summary>
        /// Runs the data source's edit command inside one undo container. A serialization snapshot
        /// of the grid is added first, so undoing the container restores the grid. A cancelled
        /// command discards the container, and EndContainer runs in every case.
        /// </summary>
        async void toolViewProperties_Click(object sender, EventArgs e)
        {
            if (m_Grid == null)
            {
                return;
            }
            var edit = m_Grid.DataSource as Document.IEMEditCommand;
            if (edit == null)
                return;
            Document.UndoManager.BeginContainer(string.Format(Properties.Resources.UndoTextEditQuery, m_Grid.Caption));
            try
            {
                {
                    var withBlock = new SerializationUndo(m_Grid);
                    withBlock.SaveUndoState();
                    Document.UndoManager.AddUndo("", withBlock);
                }
                // A new command is created for each click and disposed after it finishes.
                using (var cmd = edit.CreateEditCommand(Document))
                {
                    await cmd.ExecuteAsync(Document.Form);

                    if((cmd.CommandResult == BriveVik.Common.CommandSupport.CommandResult.Cancelled)) {
                        Document.UndoManager.CancelCurrentContainer();
                    }
                }
            }
            finally
            {
                Document.UndoManager.EndContainer();
            }           
        }

        /// <summary>
        /// Decides whether the grid shows its filter-modified indicator. It is true for
        /// AggregationStructure, for IAggregationStructuralDataSource, or for any type whose full
        /// name contains DynamicBasisdatenView, and false for null and everything else.
        /// </summary>
        bool CalcShowFilterModified(ILTComponent ds)
        {
            if (ds == null)
                return false;

            if (ds is AggregationStructure)
                return true;

            if (ds is IAggregationStructuralDataSource)
                return true;

            if (ds.GetType().FullName.Contains("DynamicBasisdatenView"))
                return true;

            return false;

        }

        void CheckShowFilterModified(ILTComponent ds)
        {
            if (m_Grid != null)
            {
                m_Grid.ShowFilterModified = CalcShowFilterModified(ds);
            }
        }

        /// <summary>
        /// Set by Dispose before it calls UnBind, so UnBind can tell a disposal from an ordinary
        /// unbind.
        /// </summary>
        bool _IsDisposed;

        /// <summary>
        /// Detaches the grid from its source and removes the toolbar buttons, but keeps m_Grid and
        /// its event handler so a later Bind can reuse them.
        /// </summary>
        public override void UnBind()
        {
            if (m_Grid != null)
            {
                m_Grid.DataSource = null;
            }
            if (_DataSource != null)
            {
                IFilteredViewSourceChanged fview = _DataSource as IFilteredViewSourceChanged;
                if (fview != null)
                {
                    // The document setting decides whether the view keeps its filter.
                    fview.PreserveFilter = Document.DocumentSettings.PreserveAnalysisFilter;

                    // Eigenschaft Verwendung des Filters bei Dispose nicht vollständig durchhalten, also ausschalten
                    if (!fview.PreserveFilter && !_IsDisposed)
                    {
                        // On an ordinary unbind without preservation, the current filtered-view
                        // state is saved into _FilterActive and the view is switched off, so the
                        // next Bind's new button restores that state; on Dispose the view is left
                        // as it is.
                        _FilterActive = fview.UseFilteredView;
                        fview.UseFilteredView = false;
                    }
                }
            }
            if (m_ToolViewProperties != null)
            {
                m_ToolViewProperties.Click -= toolViewProperties_Click;
                if (m_Grid != null)
                {
                    // Removing the button lets the next Bind insert a fresh one instead of finding
                    // it already present.
                    m_Grid.ToolStrip.Items.Remove(m_ToolViewProperties);
                }
                m_ToolViewProperties = null;
            }
            if (m_ToolAnalyseFilter != null)
            {
                m_ToolAnalyseFilter.Click -= m_ToolAnalyseFilter_Click;
                if (m_Grid != null)
                {
                    m_Grid.ToolStrip.Items.Remove(m_ToolAnalyseFilter);
                }
                m_ToolAnalyseFilter = null;
            }
        }

        #region XML

        /// <summary>
        /// Reads FilterActive, which defaults to false when absent, before the base class reads the
        /// child elements; WriteXml writes in the same order.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            BriveVik.Common.Xml.LTXmlReaderHelper xrh = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);
            _FilterActive = xrh.GetAttribute("FilterActive", false);
            xrh.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            BriveVik.Common.Xml.LTXmlWriterHelper xwh = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);
            xwh.WriteAttributeString("FilterActive", _FilterActive);
            xwh.WriteBaseClass(base.WriteXml);
        }

        #endregion

        /// <summary>
        /// Marks the binder disposed before UnBind so the view's filter state is left alone. It
        /// then detaches the grid completely, including the FilterExpressionChanging handler that
        /// UnBind leaves in place.
        /// </summary>
        public override void Dispose()
        {
            if (BriveVik.Common.ComponentModel.LTComponent.ShouldTraceDispose)
                Trace.TraceInformation("IDataSourceDataBinder.Dispose()");
            _IsDisposed = true;

            UnBind();

            if (m_Grid != null)
            {
                m_Grid.DataSource = null;
                m_Grid.FilterExpressionChanging -= m_Grid_FilterExpressionChanging;
                m_Grid = null;
            }
            _DataSource = null;
            base.Dispose();
        }
    }
}
