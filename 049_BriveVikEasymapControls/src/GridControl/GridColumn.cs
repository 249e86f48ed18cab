/*
 * Wraps one C1FlexGrid column and keeps it in step with a data column reached through a
 * PropertyDescriptor, or with the locally saved s-fields while there is none. Attach links the
 * wrapper to a grid column through UserData and gives it a handler, a TextColumnHandler unless one
 * was restored from XML. Setting PropertyDescriptor pushes saved state into the data column,
 * copies data-column settings into the flex column and then picks a handler from the descriptor's
 * EditorAttribute. ReadXml only fills the s-fields and sets m_HasSavedState, and these values are
 * applied later by Attach or by a new descriptor. WriteXml first copies the flex column's current
 * state back into the s-fields and the data column. Widths are divided by the auto-scale factor on
 * write and multiplied by it on read.
 */
using C1.Win.C1FlexGrid;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Winforms;
using BriveVik.Drawing.Winforms;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Column = C1.Win.C1FlexGrid.Column;

namespace BriveVik.Easymap.Controls.GridControl;

[DebuggerDisplay("Caption = {Caption}, Type = {GetType()}")]
public class GridColumn : IXmlSerializable
{
    protected GridControl m_GridControl;
    protected Column m_Col;
    protected C1FlexGrid m_Grid;
    protected GridColumnHandler m_Handler;
    protected PropertyDescriptor m_PropertyDescriptor;
    /// <summary>
    /// Backing field for Filter; its setter moves the previous value to LastFilter.
    /// </summary>
    private Filter.IColumnFilterExpression _Filter;

    public GridColumn()
    {
    }

    /// <summary>
    /// Used by GridColumnCollection.Find to wrap a grid column that has no wrapper yet.
    /// </summary>
    internal GridColumn(GridControl grid, Column col)
    {
        Attach(grid, col);
    }

    /// <summary>
    /// A wrapper can be attached only once, and a second call without Detach throws even with the
    /// same arguments. The grid column's UserData points back to this wrapper, which is how
    /// GridColumnCollection.Find recognises it. State read by ReadXml is applied to the column
    /// before the handler attaches.
    /// </summary>
    public void Attach(GridControl grid, Column col)
    {
        if (m_Col != null || m_Grid != null)
            throw new InvalidOperationException("Column wurde schon gesetzt");

        m_GridControl = grid;
        m_Grid = grid.Grid;
        m_Col = col;

        m_Col.UserData = this;
        if (m_HasSavedState)
            UpdateFlexgridColumn(m_Col);

        if (m_Handler == null)
            m_Handler = new TextColumnHandler();
        m_Handler.Attach(this);
    }

    /// <summary>
    /// Reverses Attach. The handler is detached but kept in m_Handler, and the grid column's
    /// back-reference is cleared so that a later lookup creates a new wrapper, while this one can
    /// be attached again.
    /// </summary>
    public void Detach()
    {
        if (m_Handler != null)
            m_Handler.Detach();
        m_GridControl = null;
        if (m_Col != null)
        {
            m_Col.UserData = null;
            m_Col = null;
        }
        m_Grid = null;
    }

    public PropertyDescriptor PropertyDescriptor
    {
        get => m_PropertyDescriptor;
        set
        {
            // Assigning the same descriptor returns early, so no state is saved and no
            // reinitialisation runs.
            if (m_PropertyDescriptor == value)
                return;

            //Die alten Daten aus der Column in das PropertyDescriptorChen sichern bevor der Column mit der neuen PropertyDescriptor überschrieben wird
            //Besonders wichtig, wenn neu geladen wird.
            if (m_PropertyDescriptor != null && value == null)
                UpdateSavedColumnStateFromPropertyDescriptor();

            m_PropertyDescriptor = value;

            // Asserts that a new descriptor does not carry a converter that
            // Column.IsSystemTypeConverter accepts.
            TraceHelper.Assert(m_PropertyDescriptor == null || !BriveVik.Data.Common.Column.IsSystemTypeConverter(m_PropertyDescriptor.Converter), false);

            //Diese sollte von der TypeConverter abhänige Eigenschaft als letztes gesetzt werden, 
            //da sie die Datenbankanbindung verändert.
            if (value != null)
                InitializePropertyDescriptor(value);
        }
    }

    /// <summary>
    /// Like PropertyDescriptor, but throws InvalidOperationException when none is set, for callers
    /// that require one.
    /// </summary>
    public PropertyDescriptor PropertyDescriptorVerify
    {
        get
        {
            var pd = PropertyDescriptor;
            if (pd == null)
                throw new InvalidOperationException("Column not found.");

            return pd;
        }
    }

    /// <summary>
    /// Only a ColumnPropertyDescriptor yields a data column. Any other descriptor type, or none,
    /// gives null, which makes Visible, Hidden and the update methods fall back to the s-fields.
    /// </summary>
    public BriveVik.Data.Common.Column Column
    {
        get
        {
            if (!(PropertyDescriptor is ColumnPropertyDescriptor))
                return null;
            return ((ColumnPropertyDescriptor)PropertyDescriptor).Column;
        }
    }

    public BriveVik.Data.Common.Column ColumnVerify
    {
        get
        {
            if (Column == null)
                throw new InvalidOperationException("Column not found");

            return Column;
        }
    }

    /// <summary>
    /// Type Converter der Datenbankspalte.
    /// </summary>
    public TypeConverter TypeConverter
    {
        get
        {
            if (PropertyDescriptor == null)
                return null;
            return PropertyDescriptorVerify.Converter;
        }
    }

    /// <summary>
    /// Wird aufgerufen, nachdem die Spalte rekonstruiert wurde, z.B. wenn ein Undo auf die qSelection-Spalte ausgeführt wurde.
    /// </summary>
    /// <param name="pd"></param>
    internal void ReinitColumnAfterUndo(PropertyDescriptor pd)
    {
        // The field is assigned directly, which bypasses the PropertyDescriptor setter: no state
        // is saved and no handler is chosen from the editor attribute. Instead the flex column's
        // current settings are pushed into the data column.
        m_PropertyDescriptor = pd;
        UpdateDataColumn();
        // die UserData kann beim Undo glöscht werden!
        // stattdessen starken Bezug angeben.
        if (m_Col != null)
            m_Col.UserData = this;
        if (m_Handler != null)
            m_Handler.Init();
    }

    /// <summary>
    /// While no descriptor is set, this falls back to the name saved by ReadXml, WriteXml or the
    /// descriptor-removal path.
    /// </summary>
    public string Name
    {
        get
        {
            if (PropertyDescriptor == null)
                return sName;
            return PropertyDescriptorVerify.Name;
        }
    }

    public string Caption
    {
        get
        {
            if (PropertyDescriptor == null)
                return sCaption;
            return PropertyDescriptorVerify.DisplayName;
        }
    }

    /// <summary>
    /// Without a data column the value comes from sVisible.
    /// </summary>
    public bool Visible
    {
        get
        {
            if (Column != null)
                return ColumnVerify.Visible;
            return sVisible;
        }

        // A hidden column can never become visible: the stored value is value && !Hidden, so
        // setting true while Hidden is true stores false. The flex column then mirrors the stored
        // value, so an attached grid column is needed.
        set
        {
            if (Column == null)
                sVisible = value && !Hidden;
            else
                ColumnVerify.Visible = value && !Hidden;

            m_Col.Visible = Visible;
        }
    }

    public bool Hidden
    {
        get
        {
            if (Column != null)
                return ColumnVerify.Hidden;
            return sHidden;
        }
        // Changing Hidden alters neither Visible nor the flex column; it only takes effect on the
        // next Visible assignment or UpdateFlexgridColumn.
        set
        {
            if (Column == null)
                sHidden = value;
            else
                ColumnVerify.Hidden = value;
        }
    }

    /// <summary>
    /// Reading needs a descriptor and writing needs a data column. The flex column takes the type
    /// back from the data column, so the grid shows whatever value the data column ends up holding.
    /// </summary>
    public Type DataType
    {
        get => PropertyDescriptorVerify.PropertyType;

        set
        {
            ColumnVerify.DataType = value;
            m_Col.DataType = ColumnVerify.DataType;
        }
    }

    // Diese Properties werden für das Zuweisen auf neue Columns verwendet, solange Column != null gilt
    protected string sName = "";
    protected string sCaption = "";
    protected bool sVisible = true;
    protected bool sReadOnly;
    protected int sWidth = 50;
    protected int sWidthDisplay = 50;
    protected Type sDataType = typeof(string);
    protected bool sAllowSorting = true;
    protected bool sSelected;
    protected SortFlags sSort;
    protected bool sHidden;
    protected string m_TypeConverterName;

    /// <summary>
    /// The getter reads the flex column's AllowEditing. The setter writes through the data column
    /// and copies the result back, so it needs both a data column and an attached grid column.
    /// </summary>
    public bool ReadOnly
    {
        get => !m_Col.AllowEditing;

        set
        {
            ColumnVerify.ReadOnly = value;
            m_Col.AllowEditing = !ColumnVerify.ReadOnly;
        }
    }

    public C1FlexGrid FlexGrid => m_Grid;

    public Column FlexGridColumn => m_Col;

    public GridControl GridControl => m_GridControl;

    /// <summary>
    /// The handler sizes the flex column first, then the new width and the other settings are
    /// copied into the data column.
    /// </summary>
    public void AutoSize(bool fast)
    {
        ColumnHandler.AutoSizeColumn(fast);
        UpdateDataColumn();
    }

    public GridColumnHandler ColumnHandler
    {
        get => m_Handler;
        // Replacing the handler detaches the old one and runs Attach, Init and Update on the new
        // one, in that order. Assigning null only detaches.
        set
        {
            if (m_Handler != null)
                m_Handler.Detach();
            m_Handler = value;
            if (m_Handler != null)
            {
                m_Handler.Attach(this);
                m_Handler.Init();
                m_Handler.Update();
            }
        }
    }

    public Filter.IColumnFilterExpression LastFilter { get; set; }
    public Filter.IColumnFilterExpression Filter
    {
        get => _Filter;
        // LastFilter keeps the previous filter only when the value changes; assigning the same
        // filter twice leaves LastFilter untouched.
        set
        {
            if (_Filter != value)
            {
                LastFilter = _Filter;
            }

            _Filter = value;
        }
    }

    /// <summary>
    /// The editor attribute that led to a TypeEditorColumnHandler being used, or null. Update
    /// compares it with the descriptor's current editor to detect a change.
    /// </summary>
    private System.ComponentModel.EditorAttribute m_LastEditor;
    private EditorAttribute GetEditor(PropertyDescriptor pd)
    {
        if (pd == null)
            return null;
        return ColumnPropertyDescriptor.GetEditorAttribute(pd);
    }
    /// <summary>
    /// A handler other than TextColumnHandler is kept and only re-initialised. With no editor
    /// attribute the current handler is re-initialised. Otherwise an existing
    /// TypeEditorColumnHandler takes the new attribute, or a new one replaces the text handler.
    /// </summary>
    protected void InitColumnHandlerFromPropertyDescriptor(PropertyDescriptor pd)
    {
        m_LastEditor = null;
        if (ColumnHandler != null && !(ColumnHandler is TextColumnHandler))
        {
            if (ColumnHandler != null)
                ColumnHandler.Init();
            return;
        }

        System.ComponentModel.EditorAttribute edatt = GetEditor(pd);
        if (edatt == null)
        {
            ColumnHandler.Init();
            return;
        }

        // This handler is only used if the current one is not already a TypeEditorColumnHandler.
        // Installing it through ColumnHandler runs Attach, Init and Update.
        var cell = new TypeEditorColumnHandler();
        cell.EditorAttribute = edatt;

        m_LastEditor = edatt;
        if (ColumnHandler is TypeEditorColumnHandler)
            ((TypeEditorColumnHandler)ColumnHandler).EditorAttribute = edatt;
        else
            ColumnHandler = cell;

        if (ColumnHandler != null)
            ColumnHandler.InitColumnStyle();
    }

    /// <summary>
    /// Reapplies descriptor and data-column settings to the flex column. If the descriptor's editor
    /// attribute differs from the last one used, the handler is chosen again instead of merely
    /// updated. Two missing editors compare equal as null.
    /// </summary>
    public void Update()
    {
        UpdateFlexgridColumn(m_Col);

        // das ist für den TabControlColumnHandler
        var ed = GetEditor(PropertyDescriptor);
        if (m_LastEditor != ed)
        {
            InitColumnHandlerFromPropertyDescriptor(PropertyDescriptor);
            return;
        }
        if (m_Handler != null)
            m_Handler.Update();
    }

    /// <summary>
    /// The order matters. Saved XML state goes into the data column first, then the data column is
    /// copied into the flex column, and only then is the handler chosen, so the handler sees the
    /// final column settings.
    /// </summary>
    protected void InitializePropertyDescriptor(PropertyDescriptor c)
    {
        if (c == null)
            return;

        m_Col.StyleDisplay.WordWrap = true;

        UpdateDataColumnFromSavedState();

        // Column from BriveVik.Data.Common.Data
        UpdateFlexgridColumn(m_Col);


        InitColumnHandlerFromPropertyDescriptor(c);
    }

    /// <summary>
    /// Copies the flex column's current state into the data column, with sort flags stored as int.
    /// It does nothing without a data column or an attached grid column.
    /// </summary>
    public void UpdateDataColumn()
    {
        var col = Column;
        if (col == null || m_Col == null)
            return;

        col.Name = m_Col.Name;
        col.Caption = m_Col.Caption;
        col.Visible = m_Col.Visible;
        col.SetDisplayWidth(m_Col.Width);
        col.SetAllowSorting(m_Col.AllowSorting);
        col.SetSelected(m_Col.Selected);
        col.SetSortFlags((int)m_Col.Sort);
    }

    /// <summary>
    /// Set by ReadXml and cleared once the saved values have reached a data column, or once
    /// WriteXml has taken a fresh snapshot.
    /// </summary>
    protected bool m_HasSavedState = false;

    /// <summary>
    /// Without a data column the flag stays set, so the values are applied when a
    /// ColumnPropertyDescriptor with a column arrives. The name is not copied here.
    /// </summary>
    protected void UpdateDataColumnFromSavedState()
    {
        if (!m_HasSavedState)
            return;
        var col = Column;
        if (col == null)
            return;

        m_HasSavedState = false;
        col.Caption = sCaption;
        col.Visible = sVisible;
        col.SetDisplayWidth(sWidth);
        col.SetAllowSorting(sAllowSorting);
        col.SetSelected(sSelected);
        col.SetSortFlags((int)sSort);
    }

    /// <summary>
    /// Fills the flex column in layers: descriptor identity first, then data-column layout and
    /// styles, then s-fields for whatever is missing. When a data column exists, the s-fields serve
    /// only as the defaults passed to its Get methods. The s-field branches run only when a name
    /// has been saved in sName.
    /// </summary>
    protected void UpdateFlexgridColumn(Column c)
    {
        var col = Column;
        var pd = PropertyDescriptor;
        // Database Column
        if (pd != null)
        {

            c.Caption = pd.DisplayName;
            c.Name = pd.Name;
            c.DataType = pd.PropertyType;
            c.AllowEditing = !pd.IsReadOnly;
        }

        if (col != null)
        {
            c.AllowSorting = col.GetAllowSorting(sAllowSorting);
            c.Selected = col.GetSelected(sSelected);
            c.Sort = (SortFlags)col.GetSortFlags((int)sSort);
            var visibility = col.Visible && !col.Hidden;
            c.Visible = visibility;
            // A hidden column also gets a display width of 0. Its Width is still assigned below,
            // and visibility is applied once more after that.
            if (!visibility && c.WidthDisplay != 0)
                c.WidthDisplay = 0;

            c.Width = col.GetDisplayWidth(sWidth);
            c.Visible = col.Visible && !col.Hidden;

            //Column.Custom-Text-Style
            var nst = FlexGrid.Styles[CellStyleEnum.Normal];
            var cs = col.GetColumnStyle();
            if (cs.TextColor != null)
                c.StyleDisplay.ForeColor = cs.TextColor.Value.ToGDI();
            else
                c.StyleDisplay.ForeColor = nst.ForeColor;

            if (cs.TextStyle != null)
                c.StyleDisplay.Font = new Font(c.StyleDisplay.Font, GridColumnHandler.GetFontStyleFromTextStyle(cs.TextStyle.Value));
            else
                c.StyleDisplay.Font = nst.Font;

            c.TextAlign = cs.TextAlignmentImplicit.ToTextAlign();

            var hst = FlexGrid.Styles[CellStyleEnum.Fixed];
            // The column's header style starts from a clone of the grid's Fixed style, and the
            // header colour and font are then set on the column.
            c.StyleFixed = hst.Clone();
            if (cs.HeaderTextColor != null)
                c.StyleFixedDisplay.ForeColor = cs.HeaderTextColor.Value.ToGDI();
            else
                c.StyleFixedDisplay.ForeColor = hst.ForeColor;

            if (cs.HeaderTextStyle != null)
                c.StyleFixedDisplay.Font = new Font(c.StyleFixedDisplay.Font, GridColumnHandler.GetFontStyleFromTextStyle(cs.HeaderTextStyle.Value));
            else
                c.StyleFixedDisplay.Font = hst.Font;

            c.TextAlignFixed = cs.HeaderTextAlignmentExplicit.ToTextAlign();
        }

        // Virtual
        if (pd == null && !string.IsNullOrEmpty(sName))
        {
            c.Caption = sCaption;
            c.Name = sName;
            c.AllowEditing = !sReadOnly;
            c.DataType = sDataType;
        }
        // Real
        if (col == null && !string.IsNullOrEmpty(sName))
        {
            c.AllowSorting = sAllowSorting;
            c.Selected = sSelected;
            c.Sort = sSort;

            c.Visible = sVisible;
            if (!sVisible && c.WidthDisplay != 0)
                c.WidthDisplay = 0;
            c.Width = sWidth;
            c.Visible = sVisible;
        }
    }

    /// <summary>
    /// Snapshots the flex column into the s-fields and clears m_HasSavedState, so older XML values
    /// are not applied again. The snapshot is then pushed into the data column, and failures there
    /// are reported rather than thrown. sHidden is not taken from the column.
    /// </summary>
    protected void UpdateSavedColumnState(Column c)
    {
        sCaption = c.Caption;
        sName = c.Name;
        sVisible = c.Visible;
        sReadOnly = !c.AllowEditing;
        sWidth = c.Width;
        sDataType = c.DataType;
        sAllowSorting = c.AllowSorting;
        sSelected = c.Selected;
        sSort = c.Sort;

        m_HasSavedState = false;
        try
        {
            //Falls die Data-Columns mit Werten überschrieben werden sollen,
            //dürfen diese nicht gesetzt/gelöscht werden => siehe diese Routine
            UpdateDataColumn();
        }
        catch (Exception ex)
        {
            // Manche Werte dürfen nur einmalig gesetzt werden
            TraceHelper.TraceAndReportError(ex, true, true);
        }
    }

    /// <summary>
    /// Keeps the descriptor's name and caption in the s-fields and the flex column before the
    /// descriptor goes away. A ColumnPropertyDescriptor without a data column is skipped so its
    /// values do not overwrite saved ones. Any exception while reading them is ignored.
    /// </summary>
    protected void UpdateSavedColumnStateFromPropertyDescriptor()
    {
        if (m_PropertyDescriptor == null)
            return;

        if (m_PropertyDescriptor is ColumnPropertyDescriptor)
        {
            if (((ColumnPropertyDescriptor)m_PropertyDescriptor).Column == null)
            {
                //Es wurde noch keine Column geladen/zugewiesen => Überschreiben bzw. löschen der Werte soll vermieden werden
                return;
            }
        }

        try
        {
            sCaption = m_PropertyDescriptor.DisplayName;
            sName = m_PropertyDescriptor.Name;
            if (FlexGridColumn != null)
            {
                FlexGridColumn.Name = sName;
                FlexGridColumn.Caption = sCaption;
            }
        }
        catch
        {
        }
    }

    #region IXmlSerializable Members

    public System.Xml.Schema.XmlSchema GetSchema()
    {

        throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// Only fills the s-fields, the handler and the filter; nothing reaches a grid column here. The
    /// current handler is dropped first, so a missing Handler element leaves m_Handler null and
    /// Attach creates a TextColumnHandler. m_HasSavedState is set last.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
        if (m_Handler != null)
        {
            m_Handler.Detach();
            m_Handler = null;
        }
        LTXmlReaderHelper xrh = new LTXmlReaderHelper(reader);

        sName = xrh.GetAttribute("Name");
        sCaption = xrh.GetAttribute("Caption");
        sVisible = xrh.GetAttribute("Visible", true);
        sHidden = xrh.GetAttribute("Hidden", false);
        sReadOnly = xrh.GetAttribute("ReadOnly", sReadOnly);
        sWidth = xrh.GetAttribute("Width", 50);
        {
            // The stored width is unscaled and is multiplied by the auto-scale factor, so 100 at
            // factor 1.5 becomes 150.
            var dif = HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null);
            sWidth = (int)(sWidth * dif.Width);
        }
        sDataType = xrh.GetAttribute("DataType", typeof(string));
        sAllowSorting = xrh.GetAttribute("AllowSorting", true);
        sSelected = xrh.GetAttribute("Selected", false);
        sSort = (SortFlags)xrh.GetAttribute("Sort", (Enum)SortFlags.None);

        xrh.ReadElements(null);

        m_Handler = (GridColumnHandler)xrh.Read("Handler", (IXmlSerializable)null);
        // The current filter is passed as the fallback value. If the read value differs, the
        // Filter setter moves the old filter to LastFilter.
        Filter = (Filter.IColumnFilterExpression)xrh.Read("Filter", (IXmlSerializable)Filter);

        m_HasSavedState = true;
    }

    /// <summary>
    /// Refreshes the s-fields from the flex column first, so the written values are the grid's
    /// current ones; this needs an attached grid column.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
        UpdateSavedColumnState(m_Col);

        var xwh = new LTXmlWriterHelper(writer);
        xwh.WriteAttributeString("Name", sName);
        xwh.WriteAttributeString("Caption", sCaption);
        xwh.WriteAttributeString("Visible", sVisible);
        xwh.WriteAttributeString("Hidden", sHidden);
        xwh.WriteAttributeString("ReadOnly", sReadOnly);
        {
            // Width is divided by the auto-scale factor, the reverse of ReadXml, so 150 at factor
            // 1.5 is written as 100.
            var dif = HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null);
            xwh.WriteAttributeString("Width", (int)(sWidth / dif.Width));
        }
        xwh.WriteAttributeString("DataType", sDataType);
        xwh.WriteAttributeString("AllowSorting", sAllowSorting);
        xwh.WriteAttributeString("Sort", (Enum)sSort);
        xwh.WriteAttributeString("Selected", sSelected);

        xwh.Write("Handler", m_Handler);
        xwh.Write("Filter", this.Filter);
    }

    #endregion IXmlSerializable Members
}
