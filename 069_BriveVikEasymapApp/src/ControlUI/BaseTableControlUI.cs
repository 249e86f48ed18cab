/*
 * Hosts a grid control as a docked panel of the document and routes the grid's row edits, row
 * additions and row removals into the document's undo manager, each as one undo container. Bind
 * casts the bound component to the grid, makes this object its icon provider, and subscribes to
 * global style and table-font settings, applying both at once. BindGrid then attaches the grid
 * handlers and the zoom-to-mark command, and Dispose detaches the same subscriptions. Subclasses
 * adjust behaviour through virtual hooks, and may add the calculated-column and query-from-filter
 * commands only after binding.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Editor;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Undo;
using CommandSupport = BriveVik.Common.CommandSupport;
using PropertyView = BriveVik.Easymap.Controls.PropertyView;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.ControlUI;

[BoundProperty("ControlName", BindingType.forceDeletion)]
public class BaseTableControlUI : DockingControlUI, IIconProvider

{
    /// <summary>
    /// Set by Bind and cleared by Dispose, so it is null before binding and after disposal; most
    /// handlers check for that.
    /// </summary>
    protected GridControl m_Grid;

    /// <summary>
    /// Created in the constructor without a document; BindGrid gives it the document and adds it to
    /// the grid, and Dispose clears the document again.
    /// </summary>
    protected CommonCommands.GridControlCommands.CommandZoomToMark cmdZoomToMark;

    /// <summary>
    /// Nesting depth of begin/end set-data pairs: two begins followed by one end leave 1, so
    /// SettingData stays true until the outermost end.
    /// </summary>
    private int m_nSetDataCnt;

    private CommonCommands.GridControlCommands.CommandAddCalculatedColumn cmdAddColumn;

    private CommonCommands.GridControlCommands.CommandCreateQueryFromFilter cmdQueryFromFilter;

    /// <summary>
    /// Kept separately so that a ShowCommandAddColumn call made before the command exists still
    /// takes effect when InsertAddCalculatedColumnCommand creates it.
    /// </summary>
    private bool _CommandAddColumnDisabled = false;


    public BaseTableControlUI() :
        base()
    {
        AddZoomToMarkCommand();
    }

    protected override bool InsertTabImages()
    {
        return true;
    }

    // docking
    public override Type[] DockingFindWindow
    {
        get
        {
            return new Type[]
            {
                typeof (GridControl)
            };
        }
    }

    public override Type[] DockingFindZone
    {
        get
        {
            return new Type[]
            {
                typeof (GridControl),
                typeof (PropertyView.PropertyView)
            };
        }
    }

    public override Crownwood.DotNetMagic.Docking.State DockingState
    {
        get
        {
            // Every arrangement except Std2 docks on the right; Std2 docks on the left.
            if (Document.StandardAnordnung != GlobalSettingsClasses.EMStandardAnordnung.Std2)
                return Crownwood.DotNetMagic.Docking.State.DockRight;
            else
                return Crownwood.DotNetMagic.Docking.State.DockLeft;
        }
    }

    public override bool DockingAutoHiddenDefault
    {
        get
        {
            // The panel starts auto-hidden only for the KarteMaximiert and KarteUndSteuerung
            // arrangements.
            return Document.StandardAnordnung == GlobalSettingsClasses.EMStandardAnordnung.KarteMaximiert
                || Document.StandardAnordnung == GlobalSettingsClasses.EMStandardAnordnung.KarteUndSteuerung;
        }
    }

    public override Crownwood.DotNetMagic.Docking.State[] DockingFindZoneExcludeStates
    {
        get
        {
            // An empty array excludes no dock states from the zone search.
            return new Crownwood.DotNetMagic.Docking.State[0];
        }
    }

    protected virtual int GetZoomToMarkCommandInsertPos()
    {
        return -1;
    }

    private void AddZoomToMarkCommand()
    {
        cmdZoomToMark = new CommonCommands.GridControlCommands.CommandZoomToMark(null);
    }


    /// <summary>
    ///     gebunden wurde
    /// </summary>
    public sealed override void Bind(ILTComponent o)
    {
        // Throws InvalidCastException if the bound component is not a GridControl.
        m_Grid = (GridControl)o;

        OnInitIcons(m_Grid);

        base.Bind(o);

        // Params ++++++++++++++++
        GlobalSettings.VisualStyleChanged += GlobalSettings_VisualStyleChanged;
        GlobalSettings.TableSettingsChanged += GlobalSettings_TableSettingsChanged;

        // Calling both handlers directly applies the current visual style and table font now,
        // instead of waiting for the next settings change; the sender is null here.
        GlobalSettings_VisualStyleChanged(null, EventArgs.Empty);
        GlobalSettings_TableSettingsChanged(null, EventArgs.Empty);

        // Runs after m_Grid is assigned, because BindGrid adds the command through m_Grid while it
        // subscribes through its parameter.
        BindGrid(m_Grid);

        // von UndoManager besorgt das hier
        Document.UndoManager.BeginUndo += UndoManager_BeginUndo;
    }

    protected virtual void BindGrid(GridControl grid)
    {
        grid.CellContextMenu.Opening += CellContextMenu_Opening;
        grid.CellContextMenu.Closed += CellContextMenu_Closed;

        grid.SettingsDialogCanceled += gridControl_SettingsDialogCanceled;
        grid.SettingsDialogQueryShow += grid_SettingsDialogQueryShow;

        grid.Changed += m_Grid_Changed;
        grid.OnBeginSetData += m_Grid_OnBeginSetData;
        grid.OnEndSetData += m_Grid_OnEndSetData;

        grid.BeforeAddNewItem += m_Grid_BeforeAddNewItem;
        grid.AfterAddNewItem += m_Grid_AfterAddNewItem;

        grid.BeforeRemoveItems += m_Grid_BeforeRemoveItems;
        grid.AfterRemoveItems += m_Grid_AfterRemoveItems;

        cmdZoomToMark.Document = Document;
        m_Grid.AddCommand(cmdZoomToMark, true, -1);

        // With no document the grid gets a null performance monitor.
        grid.PerformanceMonitor = Document?.PerformanceMonitor;
    }

    protected override void Dispose(bool disposing)
    {
        // The global settings handlers are removed inside this block, so they are detached only
        // when a grid was bound, which is also the only case in which Bind attached them.
        if (m_Grid != null)
        {
            m_Grid.CellContextMenu.Opening -= CellContextMenu_Opening;
            m_Grid.CellContextMenu.Closed -= CellContextMenu_Closed;

            m_Grid.SettingsDialogCanceled -= gridControl_SettingsDialogCanceled;
            m_Grid.SettingsDialogQueryShow -= grid_SettingsDialogQueryShow;

            m_Grid.Changed -= m_Grid_Changed;
            m_Grid.OnBeginSetData -= m_Grid_OnBeginSetData;
            m_Grid.OnEndSetData -= m_Grid_OnEndSetData;

            m_Grid.BeforeAddNewItem -= m_Grid_BeforeAddNewItem;
            m_Grid.AfterAddNewItem -= m_Grid_AfterAddNewItem;

            m_Grid.BeforeRemoveItems -= m_Grid_BeforeRemoveItems;
            m_Grid.AfterRemoveItems -= m_Grid_AfterRemoveItems;

            GlobalSettings.VisualStyleChanged -= GlobalSettings_VisualStyleChanged;
            GlobalSettings.TableSettingsChanged -= GlobalSettings_TableSettingsChanged;
        }

        if (Document != null)
            Document.UndoManager.BeginUndo -= UndoManager_BeginUndo;

        // The zoom command exists from construction, so it needs no null check here.
        cmdZoomToMark.Document = null;

        m_Grid = null;

        base.Dispose(disposing);
    }



    void GlobalSettings_VisualStyleChanged(Object sender, EventArgs e)
    {
        // Maps the application theme to a grid style, then has the grid redraw with it.
        m_Grid.Grid.VisualStyle = Theming.Flexgrid.FlexgridStyleHelper.GetFlexgridStyle();
        m_Grid.UpdateVisualStyle();
    }

    void GlobalSettings_TableSettingsChanged(Object sender, EventArgs e)
    {
        if (m_Grid == null)
            return;

        // Converts the configured table font into a GDI font for the grid.
        m_Grid.GridFont = GlobalSettings.Current.TableFont.ToGDI(false);
    }

    protected override bool WantsFreezeUIEvents()
    {
        return true;
    }

    protected override void OnBeginFreezeUI(Doc.FreezeUIContext context)
    {
        base.OnBeginFreezeUI(context);

        if (m_Grid != null)
        {
            // The grid is disabled and hidden while the UI is frozen; OnEndFreezeUI restores it in
            // reverse order before calling base, mirroring this method, which calls base first.
            m_Grid.Enabled = false;
            m_Grid.Grid.Visible = false;
        }
    }

    protected override void OnEndFreezeUI(Doc.FreezeUIContext context)
    {
        if (m_Grid != null)
        {
            m_Grid.Grid.Visible = true;
            m_Grid.Enabled = true;
        }

        base.OnEndFreezeUI(context);
    }

    /// <summary>
    /// Before an undo runs, commits a pending added row on filters that support ICancelAddNew, so
    /// the undo does not act on a half-added row.
    /// </summary>
    private void UndoManager_BeginUndo(object sender, BeginUndoEventArgs e)
    {
        if (m_Grid == null || m_Grid.Grid == null)
            return;

        if (!(m_Grid.Filter is ICancelAddNew))
            return;

        // Only rows from 1 up to Rows.Count - 1 are handled; for example, Row 3 with DataIndex 2
        // leads to EndNew(2).
        if (m_Grid.Grid.Row > 0 && m_Grid.Grid.Row < m_Grid.Grid.Rows.Count)
        {
            int nIndex = m_Grid.Grid.Rows[m_Grid.Grid.Row].DataIndex;

            if (nIndex < 0) // newRow
                return;

            try
            {
                ((ICancelAddNew)m_Grid.Filter).EndNew(nIndex);
            }
            catch (Exception ex)
            {
                // If committing the row fails, the undo is cancelled and the error is shown to the
                // user.
                e.Cancel = true;
                TraceHelper.DisplayError(Document.Form.ToIWindow(), ex, true);
            }
        }
    }

    protected virtual void OnInitIcons(GridControl grid)
    {
        // Registers this object as the grid's icon source, so that the grid's icon requests reach
        // GetIcon.
        if (grid != null)
            grid.ExternalIconProvider = this;
    }

    protected virtual void OnGridContextMenuOpening(ContextMenuStrip contextMenu)
    {
    }

    private void CellContextMenu_Opening(object sender, CancelEventArgs e)
    {
        OnGridContextMenuOpening((ContextMenuStrip)sender);
    }

    protected virtual void OnGridContextMenuClosed(ContextMenuStrip contextMenu)
    {
    }

    private void CellContextMenu_Closed(
      object sender,
      ToolStripDropDownClosedEventArgs e)
    {
        OnGridContextMenuClosed((ContextMenuStrip)sender);
    }

    protected virtual void OnGridSettingsDialogCanceled()
    {
        // The settings dialog records its changes in the document's undo manager (see
        // grid_SettingsDialogQueryShow), so cancelling it undoes them there.
        Document.UndoManager.Undo(true);
    }

    private void gridControl_SettingsDialogCanceled(object sender, EventArgs e)
    {
        OnGridSettingsDialogCanceled();
    }

    private void grid_SettingsDialogQueryShow(object sender, SettingsDialogQueryShowEventArgs e)
    {
        e.SettingsDialog.UndoManager = Document.UndoManager;
    }

    protected virtual void OnGridChanged(LTComponentChangedEventArgs e)
    {
        // Only comp-category changes refresh the docked title from the grid caption, and only once
        // docking content exists.
        if (e.Category == ChangeCategory.comp)
        {
            if (dockingContent != null)
            {
                dockingContent.FullTitle = m_Grid.Caption;
                dockingContent.Title = m_Grid.Caption;
            }
        }
    }

    private void m_Grid_Changed(object sender, LTComponentChangedEventArgs e)
    {
        OnGridChanged(e);
    }

    public bool SettingData
    {
        get
        {
            return m_nSetDataCnt > 0;
        }
    }

    protected virtual void OnGridEndSetData()
    {
        // Closes the container opened in OnGridBeginSetData before the counter drops; both steps
        // are skipped for the container when there is no document, but the counter still moves.
        if (Document != null)
            Document.UndoManager.EndContainer();

        --m_nSetDataCnt;
    }

    private void m_Grid_OnEndSetData(object sender, EventArgs e)
    {
        OnGridEndSetData();
    }

    protected virtual void OnGridBeginSetData()
    {
        // The counter rises before the container opens, so SettingData is already true while the
        // container is being set up.
        ++m_nSetDataCnt;

        if (Document != null)
            Document.UndoManager.BeginContainer(ControlUI_GridControlUI_Resources.ZeilenAendern, null);
    }

    private void m_Grid_OnBeginSetData(object sender, EventArgs e)
    {
        OnGridBeginSetData();
    }

    protected virtual void OnGridAfterAddNewItem()
    {
        // Pairs with OnGridBeforeAddNewItem so that adding one row forms a single undo step.
        if (Document != null)
            Document.UndoManager.EndContainer();
    }

    private void m_Grid_AfterAddNewItem(object sender, EventArgs e)
    {
        OnGridAfterAddNewItem();
    }

    protected virtual void OnGridBeforeAddNewItem()
    {
        if (Document != null)
            Document.UndoManager.BeginContainer(ControlUI_GridControlUI_Resources.HinzufuegenEinerNeuenTabellenzeile, null);
    }

    private void m_Grid_BeforeAddNewItem(object sender, EventArgs e)
    {
        OnGridBeforeAddNewItem();
    }

    protected virtual void OnGridAfterRemoveItems()
    {
        // Pairs with OnGridBeforeRemoveItems so that a multi-row delete is undone as one step.
        if (Document != null)
            Document.UndoManager.EndContainer();
    }

    private void m_Grid_AfterRemoveItems(object sender, EventArgs e)
    {
        OnGridAfterRemoveItems();
    }

    protected virtual void OnGridBeforeRemoveItems()
    {
        if (Document != null)
            Document.UndoManager.BeginContainer(ControlUI_GridControlUI_Resources.LoeschenVonTabellenzeilen, null);
    }

    private void m_Grid_BeforeRemoveItems(object sender, EventArgs e)
    {
        OnGridBeforeRemoveItems();
    }

    public override void WriteXml(XmlWriter writer)
    {
        // Writes only the base class content through the helper; this class adds no XML data of
        // its own.
        LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
        h.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
    }

    public override void ReadXml(XmlReader reader)
    {
        LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
        h.ReadElements(new XmlReaderDelegate(base.ReadXml));
    }

    protected void InsertAddCalculatedColumnCommand()
    {
        // Calling this more than once is harmless: after the first call it returns at once.
        if (cmdAddColumn != null)
            return;

        // Requires a bound grid and a document; calling it before Bind throws.
        if (m_Grid == null || Document == null)
            throw new InvalidOperationException();

        cmdAddColumn = new CommonCommands.GridControlCommands.CommandAddCalculatedColumn(null);

        cmdAddColumn.GridControl = m_Grid;
        cmdAddColumn.Document = Document;
        // Applies any visibility set earlier by ShowCommandAddColumn, then Update refreshes the
        // command against the grid.
        cmdAddColumn.Disabled = _CommandAddColumnDisabled;
        cmdAddColumn.Update(m_Grid);

        m_Grid.AddCommand(cmdAddColumn, true, -1);
    }

    protected void InsertCreateQueryFromFilter()
    {
        // Follows the same pattern as InsertAddCalculatedColumnCommand: it is created once and
        // requires a bound grid and a document.
        if (cmdQueryFromFilter != null)
            return;

        if (m_Grid == null || Document == null)
            throw new InvalidOperationException();

        cmdQueryFromFilter = new CommonCommands.GridControlCommands.CommandCreateQueryFromFilter(null);

        cmdQueryFromFilter.GridControl = m_Grid;
        cmdQueryFromFilter.Document = Document;

        cmdQueryFromFilter.Update(m_Grid);

        m_Grid.AddCommand(cmdQueryFromFilter, true, -1);
    }


    protected void ShowCommandAddColumn(bool b)
    {
        // Passing false disables the command; the flag is stored so that a command inserted later
        // respects it as well.
        _CommandAddColumnDisabled = !b;

        if (cmdAddColumn != null)
        {
            cmdAddColumn.Disabled = _CommandAddColumnDisabled;

            if (m_Grid != null)
                cmdAddColumn.Update(m_Grid);
        }
    }


    protected Column ClickedCol
    {
        get
        {
            try
            {
                // Maps the grid column under the context click to the data source column of the
                // same name; any exception in this lookup yields null instead of propagating.
                GridColumn gridCol = m_Grid.GridColumns[m_Grid.CurrentContextColumn];
                IDataSource dataSource = DataSourceBase.GetDataSourceFromObject(m_Grid.DataSource);

                if (dataSource == null)
                    return null;

                Column clickedCol = dataSource.Columns[gridCol.Name];

                return clickedCol;
            }
            catch
            {
                return null;
            }
        }
    }

    protected Column ClickedColIsCalculated
    {
        get
        {
            Column col = ClickedCol;

            // Returns null for non-calculated columns, so callers can use a null check as the
            // test.
            if (col == null || !col.IsCalculated)
                return null;

            return col;
        }
    }

    protected void AddCalculatedColumnCommandsToContextMenu(ContextMenuStrip strip, int nStart, Column col)
    {
        ICalculatedColumnEditor c = col as ICalculatedColumnEditor;

        if (c == null)
            return;

        if (!c.CanGetCalculatedColumnEditor())
            return;

        CommandSupport.ICommandSupport cs = c.GetCalculatedColumnEditor() as CommandSupport.ICommandSupport;

        if (cs == null)
            return;

        foreach (CommandSupport.Command cmd in cs.Commands)
        {
            ToolStripMenuItem mi = cmd.CreateMenuItem();
            // Tagging each item with the grid is what lets
            // RemoveCalculatedColumnCommandsFromContextMenu find and remove it later.
            mi.Tag = m_Grid;

            // The pre-increment places the first item at nStart + 1; with nStart 2 and three
            // commands, the items go to positions 3, 4 and 5.
            strip.Items.Insert(++nStart, mi);
        }

        strip.UpdateItems();
    }

    protected void RemoveCalculatedColumnCommandsFromContextMenu(ContextMenuStrip strip)
    {
        // Iterates over a copy because removing from strip.Items while enumerating it would alter
        // the collection being walked.
        ArrayList list = new ArrayList(strip.Items);

        foreach (ToolStripItem item in list)
        {
            if (item.Tag == m_Grid)
                strip.Items.Remove(item);
        }
    }

    protected virtual string InternalGetTableIconXamlDef()
    {
        return null;
    }

    protected virtual IImage InternalGetTableIcon(IconProviderArgs args)
    {
        string xaml = InternalGetTableIconXamlDef();
        // A null XAML definition from a subclass means the table has no icon.
        if (xaml == null)
            return null;

        // Cached images are looked up by the runtime type name together with the requested size
        // and background colour.
        return Common.Graphics.XamlImageCache.Instance.GetBitmap(GetType().FullName, xaml, args.Size, args.BackColor);
    }

    public IImage GetIcon(IconProviderArgs args)
    {
        return InternalGetTableIcon(args);
    }
};
