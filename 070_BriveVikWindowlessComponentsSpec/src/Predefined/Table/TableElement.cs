/*
 * Fills a headered grid from a bound list, with one column per visible item property and one row
 * per list item, plus optional header, sum and row-limit indicator rows. Setting DataSource, a
 * list change or a layout setting only marks the children invalid. The next OnPerformLayout then
 * runs InsertChildElements, which rebuilds rows, columns and cells, measures widths and heights,
 * can transpose the grid and assigns border flags. Property descriptors and type editors are
 * cached per instance and dropped when the list's schema changes, while pixel fonts and margins
 * are recomputed from the paint transform. Settings, the header component and the brushes are
 * written to XML and read back from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Interfaces;
using BriveVik.Data.List;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special.Predefined.Table.Commands;
using BriveVik.WindowlessComponents.Special.Predefined.Table.Internal;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Table
{
    /// <summary>
    /// A table (<see cref="GridElement"/>), that is automatically populated with the data
    /// from a <see cref="DataSource"/>.
    ///
    /// <para/>
    /// Properties of the components in the grid are possible to adapt with a
    /// <see cref="PropertyDescriptor"/> object.
    /// </summary>
    [HideChildNodes]
    [PreventSerializeChilds]
    public class TableElement : HeaderedGrid, IIconProvider
    {
        #region constructors

        /// <summary>
        /// Runs once per type and registers the type description provider for TableElement before
        /// any instance's properties are described.
        /// </summary>
        static TableElement()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof (TableElement));
        }

        /// <summary>
        /// Registers the column-width reset command and hooks the font and inner-border change
        /// events, so widths, heights and borders are recalculated when either changes. The caption
        /// comes from a resource string and the anchor is set to left and top.
        /// </summary>
        public TableElement()
        {
            Commands.Add(new CommandResetColumnWidths(this));
            FontChanged += OnFontChanged;
            InnerBordersChanged += OnInnerBordersChanged;

            this.Caption = Properties.Resources.TableElement_Objekt_Defname;

            this.Anchor = Anchor.Left | Anchor.Top;
        }

        #endregion

        #region members

        /// <summary>
        /// The raw object assigned to DataSource. The two fields after it hold its typed-list view
        /// and, when that view also implements IBindingList, its binding-list view. The DataSource
        /// setter sets all three together.
        /// </summary>
        private object m_dataSource = null;
        private IBindingList m_dataSourceAsBindingList = null;
        private ITypedList m_dataSourceAsTypedList = null;

        // filter only for UI
        public Predicate<object> m_tmpRowFilter = null;

        /// <summary>
        /// cached brush for the current text color
        /// </summary>
        private SolidBrush m_currentTextBrush = null;

        /// <summary>
        /// Null means not computed yet, while an empty list means computed with no visible
        /// properties; PropertyDescriptors fills it on first access.
        /// </summary>
        private List<PropertyDescriptor> m_CachedPropertyDescriptors = null;

        // caches per editor type, whether the border of a cell has to be painted
        private static Dictionary<Type, bool> s_paintBorderForEditor = new Dictionary<Type, bool>();

        #endregion


        #region invalidierung

        /// <summary>
        /// Enumeration offered by the editor when a DataSource is picked; the LTComponentEnumerator
        /// attribute below names this property.
        /// </summary>
        public System.Collections.IEnumerable AvailableDataSourcesEnumerator { get; set; }

        [TypeConverter(typeof(LTComponentConverter))]
        [LTPropertyRes("Master")]
        [Editor(typeof(BriveVik.Common.Controls.TypeEditors.LTComponentTypeEditor),
            typeof(LTTypeEditor))]
        [LTComponentEnumerator("AvailableDataSourcesEnumerator")]
        public object DataSource
        {
            get { return m_dataSource; }
            // The order matters. DetachDataSource reads BindingList, which still holds the old
            // source's view, so it must run before the fields are overwritten. AttachDataSource
            // must run after them so it subscribes to the new list. A source whose typed list is
            // not an IBindingList leaves BindingList null, and InsertChildElements then builds no
            // rows or columns.
            set
            {
                object old = m_dataSource;
                DetachDataSource();
                m_dataSource = value;

                if (m_dataSource == null)
                {
                    m_dataSourceAsBindingList = null;
                    m_dataSourceAsTypedList = null;
                }
                else
                {
                    m_dataSourceAsTypedList = ListHelper.GetTypedList(m_dataSource);
                    m_dataSourceAsBindingList = m_dataSourceAsTypedList as IBindingList;
                }

                AttachDataSource();
                OnDataSourcePropertyChanged();
                this.RaisePropertyChanged("DataSource", old, DataSource);
            }
        }

        /// <summary>
        /// Filter for UI
        /// </summary>
        public Predicate<object> TemporaryRowFilter
        {
            get { return m_tmpRowFilter; }
            // An unchanged filter is ignored; any other value, including null to clear it,
            // schedules a rebuild. Rows the filter rejects are skipped in InsertChildElements and
            // do not count toward MaxRows.
            set
            {
                if (m_tmpRowFilter == value)
                {
                    return;
                }

                m_tmpRowFilter = value;
                InvalidateChildElements();
            }
        }

        public IBindingList BindingList
        {
            get { return m_dataSourceAsBindingList; }
        }

        public ITypedList TypedList
        {
            get { return m_dataSourceAsTypedList; }
        }

        /// <summary>
        /// Public entry for callers whose source changed without raising ListChanged. It drops the
        /// descriptor cache and schedules a rebuild, the same steps as OnDataSourcePropertyChanged.
        /// </summary>
        public void InvalidateDataSource()
        {
            InvalidateCachedPropertyDescriptors();
            InvalidateChildElements();
        }

        /// <summary>
        /// Hook run by the DataSource setter after re-attaching. Overrides should keep both steps,
        /// because a stale descriptor cache would keep the columns of the previous source.
        /// </summary>
        protected virtual void OnDataSourcePropertyChanged()
        {
            InvalidateCachedPropertyDescriptors();
            InvalidateChildElements();
        }

        /// <summary>
        /// Handler for the binding list's ListChanged event. Schema events and Reset also drop the
        /// cached property descriptors, so the columns are rebuilt from the new item properties.
        /// Plain item adds, deletes or changes keep the columns and only schedule a rebuild of the
        /// cells. Events that arrive after disposal are ignored.
        /// </summary>
        private void ListChanged(object sender, ListChangedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded ||
                e.ListChangedType == ListChangedType.PropertyDescriptorChanged ||
                e.ListChangedType == ListChangedType.PropertyDescriptorDeleted ||
                e.ListChangedType == ListChangedType.Reset)
            {
                InvalidateCachedPropertyDescriptors();
            }

            InvalidateChildElements();
        }

        /// <summary>
        /// Subscribes only when the source exposes IBindingList, since that interface carries the
        /// ListChanged event. DetachDataSource mirrors it so the handler is removed from the same
        /// list it was added to.
        /// </summary>
        private void AttachDataSource()
        {
            if (m_dataSource == null)
            {
                return;
            }

            if (BindingList != null)
            {
                BindingList.ListChanged += ListChanged;
            }
        }

        private void DetachDataSource()
        {
            if (m_dataSource == null)
            {
                return;
            }

            if (BindingList != null)
            {
                BindingList.ListChanged -= ListChanged;
            }
        }

        /// <summary>
        /// Create the columns
        /// (they are never dynamically changed here).
        /// </summary>
        private void AddColumns()
        {
            // Makes sure there is one grid column per visible property descriptor, then sets each
            // column's alignment and visibility in descriptor order, so column index i matches
            // GetColumnPropertyDescriptor(i). String properties align left and every other type
            // aligns right; a decimal amount column, for example, aligns right. Visibility comes
            // from ColumnPropertyDescriptor.Visible, and any other descriptor type is always
            // visible.
            EnsureColumnCount(PropertyDescriptors.Count());

            int nIndex = 0;
            foreach (PropertyDescriptor pd in PropertyDescriptors)
            {
                GridColumn gridcol = this.Columns[nIndex++];

                GridCellAlignment algn = pd.PropertyType == typeof (string) ? GridCellAlignment.Left : GridCellAlignment.Right;
                gridcol.HorizontalAlign = algn;

                gridcol.Visible = IsVisible(pd);
            }
        }

        #endregion


        #region Setzen des Inhalts

        #region Virtueller Content
        /// <summary>
        /// Turns a cell value into display text. Null gives an empty string, and a missing
        /// descriptor or converter gives ToString. A converter that throws also falls back to
        /// ToString, so one bad value cannot stop the table from painting.
        /// </summary>
        internal string FormatValue(PropertyDescriptor pd, object value, ITypeDescriptorContext context)
        {
            if (value == null)
            {
                return string.Empty;
            }

            if (pd?.Converter == null)
            {
                return value.ToString();
            }

            var converter = pd.Converter;
            string text = null;
            if (converter != null)
            {
                try
                {
                    text = converter.ConvertToString(context, value);
                }
                catch (Exception)
                {
                    text = value.ToString();
                }
            }
            else
            {
                text = value.ToString();
            }
            return text;
        }

        /// <summary>
        /// Gets the text brush (see <see cref="TextColor"/>).
        /// </summary>
        internal Brush TextBrush
        {
            // The brush is cached and rebuilt only when TextColor changes, and the old brush is
            // disposed. Callers share the returned brush and must not dispose it.
            get
            {
                if ((m_currentTextBrush == null) ||
                    (m_currentTextBrush.Color != TextColor))
                {
                    m_currentTextBrush?.Dispose();
                    m_currentTextBrush = new SolidBrush(TextColor);
                }

                return m_currentTextBrush;
            }
        }

        /// <summary>
        /// Overridable hook for per-column or per-font-style text brushes; the base class uses the
        /// shared TextBrush for every cell. The internal GetTextBrush wrapper below forwards to it,
        /// and the alignment, column style and pixel font pairs work the same way.
        /// </summary>
        protected virtual Brush InternalGetTextBrush(ColumnStyle colStyle, FontStyles fs, PropertyDescriptor pd)
        {
            return TextBrush;
        }
        internal Brush GetTextBrush(ColumnStyle colStyle, FontStyles fs, PropertyDescriptor pd)
        {
            return InternalGetTextBrush(colStyle, fs, pd);
        }
        /// <summary>
        /// Derives the body text alignment from the column style's implicit alignment.
        /// </summary>
        protected virtual StringAlignment InternalGetStringAlignment(ColumnStyle colStyle, PropertyDescriptor pd)
        {
            return colStyle.TextAlignmentImplicit.ToStringAlignment();
        }
        internal StringAlignment GetStringAlignment(ColumnStyle colStyle, PropertyDescriptor pd)
        {
            return InternalGetStringAlignment(colStyle, pd);
        }
        protected virtual ColumnStyle InternalGetColumnStyle(PropertyDescriptor pd)
        {
            return pd.GetColumnStyle();
        }
        internal ColumnStyle GetColumnStyle(PropertyDescriptor pd)
        {
            return InternalGetColumnStyle(pd);
        }
        #endregion

        #region Zugriff auf die Eigenschaften

        /// <summary>
        /// Rebuilds the descriptor cache from the typed list's item properties, skipping any that
        /// implement IHidable and are Hidden, then lets SortPropertyDescriptors reorder them. A
        /// null TypedList leaves an empty list, so later reads do not retry until the cache is
        /// invalidated.
        /// </summary>
        private void FillCachedPropertyDescriptors()
        {
            m_CachedPropertyDescriptors = new List<PropertyDescriptor>();

            if (TypedList == null)
            {
                return;
            }

            PropertyDescriptorCollection itemProperties = TypedList.GetItemProperties(null);
            foreach (PropertyDescriptor itemProperty in itemProperties)
            {
                IHidable desc = itemProperty as IHidable;
                if (desc != null && desc.Hidden)
                {
                    continue;
                }

                m_CachedPropertyDescriptors.Add(itemProperty);
            }

            SortPropertyDescriptors(m_CachedPropertyDescriptors);
        }

        /// <summary>
        /// Besides dropping the cache, this clears the descriptor on every
        /// TableCellBasicContentElement child, so no cell keeps a descriptor from the old schema.
        /// InsertChildElements assigns fresh descriptors when the cells are reinserted.
        /// </summary>
        internal void InvalidateCachedPropertyDescriptors()
        {
            m_CachedPropertyDescriptors = null;

            if (Childs == null)
            {
                return;
            }

            foreach (WindowlessComponent w in Childs)
            {
                TableCellBasicContentElement tcb = w as TableCellBasicContentElement;
                if (tcb != null)
                {
                    tcb.PropertyDescriptor = null;
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to reorder columns. The list passed in is the cache itself, so the
        /// order set here becomes the column order for every later access.
        /// </summary>
        protected virtual void SortPropertyDescriptors(List<PropertyDescriptor> propertyDescriptors)
        {
            // nothing here
        }

        /// <summary>
        /// Filled lazily; the same list instance is returned until
        /// InvalidateCachedPropertyDescriptors sets it back to null.
        /// </summary>
        protected IEnumerable<PropertyDescriptor> PropertyDescriptors
        {
            get
            {
                if (m_CachedPropertyDescriptors == null)
                {
                    FillCachedPropertyDescriptors();
                }

                return m_CachedPropertyDescriptors;
            }
        }

        /// <summary>
        /// Returns the <see cref="PropertyDescriptor"/> of the column number i.
        /// </summary>
        /// <param name="i">Column number.</param>
        /// <returns>The <see cref="PropertyDescriptor"/> of this column.</returns>
        public PropertyDescriptor GetColumnPropertyDescriptor(int i)
        {
            // An index past the last descriptor returns null; with three properties, for example,
            // i = 3 gives null. A negative i reaches ElementAt, which throws
            // ArgumentOutOfRangeException.
            if (i >= PropertyDescriptors.Count())
            {
                return null;
            }

            return PropertyDescriptors.ElementAt(i);
        }

        /// <summary>
        /// Only ColumnPropertyDescriptor carries a visibility flag; any other descriptor counts as
        /// visible.
        /// </summary>
        private bool IsVisible(PropertyDescriptor pd)
        {
            ColumnPropertyDescriptor cpd = pd as ColumnPropertyDescriptor;
            return cpd == null || cpd.Visible;
        }
        #endregion

        /// <summary>
        /// Empties the per-descriptor editor cache, so the next GetTypeEditor call queries each
        /// descriptor again.
        /// </summary>
        protected void ClearTypeEditorCache()
        {
            m_typeEditors.Clear();
        }

        /// <summary>
        /// Asks the descriptor for an LTTypeEditor. A bool property with no editor and a boolean
        /// converter (BooleanFormatSetting or the framework BooleanConverter) gets a paint-only
        /// bool editor instead. Other property types without an editor return null.
        /// </summary>
        protected virtual LTTypeEditor GetTypeEditorFromPropertyDescriptor(PropertyDescriptor pd)
        {
            LTTypeEditor editor = pd.GetEditor(typeof(LTTypeEditor)) as LTTypeEditor;

            if (editor == null && pd.PropertyType == typeof (bool))
            {
                if (pd.Converter is BriveVik.Data.FormatSettings.BooleanFormatSetting ||
                    pd.Converter is System.ComponentModel.BooleanConverter)
                {
                    editor = new BoolPaintOnlyEditor();
                }
            }

            return editor;
        }

        /// <summary>
        /// Returns the editor cached for the descriptor. A miss is resolved once and the result is
        /// cached, including null results; an editor that cannot paint values is stored as null.
        /// The context of that first call therefore decides the paint check, and later answers from
        /// GetPaintValueSupported are not seen until ClearTypeEditorCache runs.
        /// </summary>
        internal LTTypeEditor GetTypeEditor(PropertyDescriptor pd, ITypeDescriptorContext context)
        {
            LTTypeEditor editor = null;

            if (pd == null)
            {
                return null;
            }

            if (m_typeEditors.TryGetValue(pd, out editor))
            {
                return editor;
            }
            
            LTTypeEditor typeEditor = GetTypeEditorFromPropertyDescriptor(pd);
            if (typeEditor != null && typeEditor.GetPaintValueSupported(context) == false)
            {
                typeEditor = null;
            }

            m_typeEditors[pd] = typeEditor;
            return typeEditor;
        }

        private Dictionary<PropertyDescriptor, LTTypeEditor> m_typeEditors = new Dictionary<PropertyDescriptor, LTTypeEditor>();

        /// <summary>
        /// Static cache shared by all tables and keyed by editor type. The attribute lookup runs
        /// once per type, and its answer, true or false, is reused afterwards.
        /// </summary>
        internal static bool IsBorderPaintRequired(Type tEditor)
        {
            bool ret;
            if (s_paintBorderForEditor.TryGetValue(tEditor, out ret))
            {
                return ret;
            }

            ret = BriveVik.Common.Controls.TypeEditors.Attributes.NoBorderPaintRequiredAttribute.IsBorderPaintRequired(tEditor);
            s_paintBorderForEditor[tEditor] = ret;
            return ret;
        }

        #endregion

        #region Einfügen von Componenten (Zellen)

        /// <summary>
        /// Creates a headerrow and fill the cells.
        /// </summary>
        /// <param name="zeile">Number of the new row.</param>
        private void AddColumnHeaders(int zeile)
        {
            // The row is added before its cells so that SetChild can address row zeile. Minimum
            // height is a third of the preferred height, so 18 gives 6. Every property descriptor
            // gets a header cell, including descriptors whose columns are hidden.
            int nSpalte = 0;

            GridRow gridrow = new GridRow();
            gridrow.PreferredHeight = TableCellElement.GetPreferredHeight(this, null);
            gridrow.MinimumHeight = gridrow.PreferredHeight / 3f;
            gridrow.VerticalAlign = GridCellAlignment.Center;
            this.Rows.Add(gridrow);

            foreach (PropertyDescriptor pd in PropertyDescriptors)
            {
                InsertHeaderCell(nSpalte, zeile, pd);
                nSpalte++;
            }
        }

        /// <summary>
        /// Creates a summarizing row and fill the cells.
        /// </summary>
        /// <param name="zeile">Number of the new row.</param>
        private void AddSumRow(int zeile)
        {
            // Same layout as the header row but without vertical centering; each column gets a sum
            // cell bound to the binding list.
            int nSpalte = 0;

            GridRow gridrow = new GridRow();
            gridrow.PreferredHeight = TableCellElement.GetPreferredHeight(this, null);
            gridrow.MinimumHeight = gridrow.PreferredHeight / 3f;
            this.Rows.Add(gridrow);

            foreach (PropertyDescriptor pd in PropertyDescriptors)
            {
                InsertSumRowCell(nSpalte, zeile, pd);
                nSpalte++;
            }
        }

        /// <summary>
        /// When true, GetDefaultLineSpacing returns 0.
        /// </summary>
        public bool UseCustomPaddings { get; set; }

        /// <summary>
        /// Uses the table's own Font rather than the font argument; LineSpacing 0.5 with a font
        /// size of 10 gives 5. A positive LineSpacing also makes every cell draw its bottom border
        /// in CalcBorderPaintParts.
        /// </summary>
        protected override float GetDefaultLineSpacing(Font font)
        {
            if (UseCustomPaddings)
            {
                return 0;
            }
            return this.LineSpacing * this.Font.Size;
        }

        protected override float GetDefaultPaddingRight(Font font)
        {
            return 0;
        }

        protected override bool SetAlwaysFireStructuralChangesAtInsertSubItem
        {
            get { return false; }
        }

        #endregion

        #region Recalculate Event Handling

        /// <summary>
        /// A new font changes margins, text widths and heights. The margin cache is invalidated
        /// first, then widths (keeping stored user widths), heights and border flags are
        /// recalculated in that order.
        /// </summary>
        private void OnFontChanged(object sender, EventArgs e)
        {
            m_bCellCoordMarginsValid = false;
            CalcColumnWidths(false);
            CalcRowHeights();
            CalcBorderPaintParts();
        }

        /// <summary>
        /// Border flags depend on SortOrder through ChkVMirr, so they are rebuilt after the base
        /// handling.
        /// </summary>
        protected override void OnSortOrderChanged()
        {
            base.OnSortOrderChanged();
            CalcBorderPaintParts();
        }

        /// <summary>
        /// The inner border width is part of CellCoordMargins, so the cache is invalidated before
        /// the widths are measured again. Row heights are left as they are.
        /// </summary>
        private void OnInnerBordersChanged(object sender, EventArgs e)
        {
            m_bCellCoordMarginsValid = false;
            CalcColumnWidths(false);
        }

        /// <summary>
        /// To force recalculate column widths
        /// (should only be called after an user issue, because the stored widths will be overridden).
        /// </summary>
        internal void RecalcColumnWidths()
        {
            // Force mode ignores stored user widths. In UserDefined mode the freshly measured
            // widths are then written back to the columns' extended properties and replace the
            // stored ones.
            CalcColumnWidths(true);
            CalcRowHeights();
        }

        /// <summary>
        /// To calculate the widths of the columns.
        /// </summary>
        private void CalcColumnWidths(bool bForceRecalc)
        {
            // rowIndex marks the header row: 0 when the header is shown above, the last row when
            // it is shown below, and -1 (no row) when it is hidden. bRowMustBeVisible is false
            // only when the header is below, which keeps the Headers mode from stopping early.
            int rowIndex = 0;
            bool bRowMustBeVisible = true;
            if (this.ShowHeader == SumRowModes.Hide)
            {
                rowIndex = -1;
            }
            else if (this.ShowHeader == SumRowModes.ShowBelow)
            {
                rowIndex = this.Rows.Count - 1;
                bRowMustBeVisible = false;
            }

            for (int i = 0; i < this.Columns.Count; i++)
            {
                float fMaxWidth = 0;

                // In an untransposed table with UserDefined sizing, a stored non-zero width from
                // the column's extended properties is used directly and no measuring happens,
                // unless bForceRecalc is set. Transposed tables skip this and always measure.
                if (!Transponieren)
                {
                    ColumnPropertyDescriptor pd = GetColumnPropertyDescriptor(i) as ColumnPropertyDescriptor;

                    if (pd?.Column != null
                        && !bForceRecalc
                       )
                    {
                        float size = pd.Column.ExtendedProperties["CustomTableElementColumnSize", 0f];
                        if (size != 0 && ColumnSizeMode == ColumnSizeModes.UserDefined)
                        {
                            this.Columns[i].PreferredWidth = size;
                            continue;
                        }
                    }
                }

                if (ColumnSizeMode == ColumnSizeModes.None)
                {
                    fMaxWidth = this.Font.Size * 5;
                }
                else
                {
                    var lcsm = ColumnSizeMode;
                    // UserDefined measures the same way as FirstCells when no stored width
                    // applies.
                    if (lcsm == ColumnSizeModes.UserDefined)
                    {
                        lcsm = ColumnSizeModes.FirstCells;
                    }

                    for (int j = 0; j < this.Rows.Count; j++)
                    {
                        // The header row is skipped only in the two ExceptHeader modes.
                        if (j == rowIndex)
                        {
                            if (lcsm == ColumnSizeModes.AllCellsExceptHeader
                             || lcsm == ColumnSizeModes.FirstCellsExceptHeader)
                            {
                                continue;
                            }
                        }

                        // The FirstCells modes measure rows 0 through 20, so at most 21 rows
                        // affect the width.
                        if (j > 20 && (lcsm == ColumnSizeModes.FirstCells ||
                            lcsm == ColumnSizeModes.FirstCellsExceptHeader))
                        {
                            break;
                        }

                        // In Headers mode with the header above, the loop stops after row
                        // rowIndex, so a header at row 0 means only row 0 is measured. With the
                        // header hidden, rowIndex is -1, so the loop stops at row 0 and the width
                        // stays 0. With the header below, bRowMustBeVisible is false and every row
                        // is measured.
                        if (j > rowIndex && lcsm == ColumnSizeModes.Headers
                            && bRowMustBeVisible)
                        {
                            break;
                        }

                        // Table cells report their own preferred width, and any other content
                        // contributes its current location width. Cells of 40, 55 and 48, for
                        // example, give 55.
                        var cell = GetChild(i, j);
                        if (cell != null && cell.Content != null)
                        {
                            TableCellElement tc = cell.Content as TableCellElement;
                            if (tc != null)
                            {
                                fMaxWidth = Math.Max(fMaxWidth, tc.GetPreferredWidth());
                                continue;
                            }

                            fMaxWidth = Math.Max(fMaxWidth, cell.Content.Location.Width);
                        }
                    }

                    Columns[i].PreferredWidth = fMaxWidth;
                    // In UserDefined mode a positive measured width is stored on the data column,
                    // so later non-forced passes reuse it.
                    if (ColumnSizeMode == ColumnSizeModes.UserDefined &&
                        fMaxWidth > 0)
                    {
                        ColumnPropertyDescriptor pd = GetColumnPropertyDescriptor(i) as ColumnPropertyDescriptor;
                        if (pd?.Column != null)
                        {
                            pd.Column.ExtendedProperties["CustomTableElementColumnSize", 0f] = Columns[i].PreferredWidth;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Berechnet die Hoehen der Zeilen neu.
        /// </summary>
        private void CalcRowHeights()
        {
            // Each visible row gets the largest preferred height among its cells in visible
            // columns, and never less than Font.Height. Hidden rows keep their previous height.
            for (int i = 0; i < Rows.Count; i++)
            {
                if (Rows[i].Visible)
                {
                    float fMaxHeight = Font.Height;
                    for (int j = 0; j < Columns.Count; j++)
                    {
                        if (Columns[j].Visible)
                        {
                            var cell = GetChild(j, i);
                            if (cell != null && cell.Content != null)
                            {
                                TableCellElement tc = cell.Content as TableCellElement;
                                if (tc != null)
                                {
                                    fMaxHeight = Math.Max(fMaxHeight, tc.GetPreferredHeight());
                                }
                            }
                        }
                    }

                    Rows[i].PreferredHeight = fMaxHeight;
                }
            }
        }

        /// <summary>
        /// When SortOrder is Descending, the single flags Top and Bottom are swapped with each
        /// other. Any other value, including a combination of flags, is returned unchanged, so
        /// callers pass one flag at a time.
        /// </summary>
        private TableCellElement.BorderPaintParts ChkVMirr(TableCellElement.BorderPaintParts input)
        {
            if (SortOrder != SortOrder.Descending)
            {
                return input;
            }

            if (input == TableCellElement.BorderPaintParts.Bottom)
            {
                return TableCellElement.BorderPaintParts.Top;
            }
            if (input == TableCellElement.BorderPaintParts.Top)
            {
                return TableCellElement.BorderPaintParts.Bottom;
            }

            return input;
        }

        private void CalcBorderPaintParts()
        {
            // First and last visible row and column indexes. When nothing is visible,
            // FirstOrDefault and LastOrDefault both give 0.
            int firstRow = Rows.Where(r => r.Visible).Select(rw => rw.Index).FirstOrDefault();
            int firstCol = Columns.Where(c => c.Visible).Select(cw => cw.Index).FirstOrDefault();
            int lastRow = Rows.Where(r => r.Visible).Select(rw => rw.Index).LastOrDefault();
            int lastCol = Columns.Where(c => c.Visible).Select(cw => cw.Index).LastOrDefault();
            for (int i = 0; i < Rows.Count; i++)
            {
                for (int j = 0; j < Columns.Count; j++)
                {
                    GridCell cell = GetChild(j, i);

                    if (cell?.Content is TableCellElement tc)
                    {
                        // Each cell paints its top and left edges. The bottom edge is added only
                        // on the last visible row, or on every row when LineSpacing is positive,
                        // and the right edge only on the last visible column. An edge shared by
                        // two neighbouring cells is therefore drawn by only one of them.
                        var bpp = ChkVMirr(TableCellElement.BorderPaintParts.Top) | TableCellElement.BorderPaintParts.Left;

                        if (i == lastRow || LineSpacing > 0)
                        {
                            bpp |= ChkVMirr(TableCellElement.BorderPaintParts.Bottom);
                        }
                        if (j == lastCol)
                        {
                            bpp |= TableCellElement.BorderPaintParts.Right;
                        }

                        // The frame style then filters the flags: no frames clears them all, the
                        // horizontal-only styles keep Top and Bottom, and the vertical-only styles
                        // keep Left and Right. For example, a middle cell with Top|Left under
                        // HorizontalLinesOnly keeps only Top.
                        if (CellFrameStyle == CellFrameStyles.DrawNoFrames)
                        {
                            bpp = TableCellElement.BorderPaintParts.None;
                        }
                        else if (CellFrameStyle == CellFrameStyles.HorizontalLinesOnly ||
                            CellFrameStyle == CellFrameStyles.HorizontalLinesOnlyWithBoundary)
                        {
                            bpp &= TableCellElement.BorderPaintParts.Top | TableCellElement.BorderPaintParts.Bottom;
                        }
                        else if (CellFrameStyle == CellFrameStyles.VerticalLinesOnly ||
                            CellFrameStyle == CellFrameStyles.VerticalLinesOnlyWithBoundary)
                        {
                            bpp &= TableCellElement.BorderPaintParts.Left | TableCellElement.BorderPaintParts.Right;
                        }

                        // --- Add boundaries
                        if (CellFrameStyle == CellFrameStyles.HorizontalLinesOnlyWithBoundary &&
                            j == lastCol)
                        {
                            bpp |= TableCellElement.BorderPaintParts.Right;
                        }

                        if (CellFrameStyle == CellFrameStyles.HorizontalLinesOnlyWithBoundary &&
                            j == firstCol)
                        {
                            bpp |= TableCellElement.BorderPaintParts.Left;
                        }

                        if (CellFrameStyle == CellFrameStyles.VerticalLinesOnlyWithBoundary && i == lastRow)
                        {
                            bpp |= ChkVMirr(TableCellElement.BorderPaintParts.Bottom);
                        }

                        if (CellFrameStyle == CellFrameStyles.VerticalLinesOnlyWithBoundary && i == firstRow)
                        {
                            bpp |= ChkVMirr(TableCellElement.BorderPaintParts.Top);
                        }

                        tc.BorderPaintPart = bpp;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Deletes every invisible child. InsertChildElements hides all table cells first and shows
        /// the ones it reuses, so this removes cells that no longer have a place in the grid, along
        /// with any other hidden child.
        /// </summary>
        private void ZellenPruefen()
        {
            HashSet<WindowlessComponent> deleteList =
                new HashSet<WindowlessComponent>(Childs.Cast<WindowlessComponent>().Where(_c => !_c.Visible));
            DeleteComponents(deleteList);
        }

        /// <summary>
        /// Reorders Childs to match the grid in row-major order. In a 2x2 grid, for example, the
        /// cells at (row 0, col 0), (0, 1), (1, 0) and (1, 1) get ranks 0 to 3. Children not placed
        /// in any cell rank -1 and sort before all cells.
        /// </summary>
        private void ZellenSortieren()
        {
            Dictionary<WindowlessComponent, int> componentOrder = new Dictionary<WindowlessComponent, int>();
            int i = 0;
            for (int zeile = 0; zeile < Rows.Count; zeile++)
            {
                for (int coll = 0; coll < Columns.Count; coll++)
                {
                    var cell = GetChild(coll, zeile);
                    if (cell?.Content != null)
                    {
                        componentOrder[cell.Content] = i++;
                    }
                }
            }

            Func<WindowlessComponent, int> checkNull = (WindowlessComponent _w) =>
            {
                int j;
                return componentOrder.TryGetValue(_w, out j) ? j : -1;
            };

            Comparison<WindowlessComponent> c = (WindowlessComponent w1, WindowlessComponent w2) =>
            {
                return checkNull(w1).CompareTo(checkNull(w2));
            };

            // Sorting is skipped when Childs is already in order. int.CompareTo returns only -1, 0
            // or 1, so a result of 1 marks the first pair that is out of order. Failures are
            // reported through TraceHelper instead of escaping the rebuild.
            try
            {
                bool b = true;
                for (int j = 1; j < Childs.Count; j++)
                {
                    b = b && (c(Childs[j - 1], Childs[j]) != 1);
                    if (b == false)
                        break;
                }

                if (b == false)
                {
                    Childs.Sort(c);
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
            }
        }

        /// <summary>
        /// Full rebuild of rows, columns and cells. It is reached through OnPerformLayout after
        /// InvalidateChildElements, and directly from RebuildAll. A table without a Location does
        /// nothing and stays marked valid.
        /// </summary>
        protected virtual void InsertChildElements()
        {
            if (this.Location == null)
            {
                return;
            }

            IInteractiveWindowlessHost host = this.Control as IInteractiveWindowlessHost;

            // BeginInit/EndInit and the host's component action bracket the whole rebuild. The
            // finally block closes them even on the early return or an exception, so the init
            // counter stays balanced.
            this.BeginInit();

            if (host != null)
            {
                host.BeginComponentAction("$InsertChildElements: Füllen der Legende");
            }
            try
            {
                Rows.Clear();
                Columns.Clear();
                Childs.BeginInit();

                // All existing table cells are hidden first; the Insert methods make the reused
                // ones visible again, and ZellenPruefen deletes the rest. The header component is
                // shown again if it was hidden.
                foreach (WindowlessComponent _wc in Childs)
                {
                    if (_wc is TableCellElement)
                        _wc.Visible = false;
                }
                if (HeaderComponent != null && !HeaderComponent.Visible)
                {
                    HeaderComponent.Visible = true;
                }

                // Without both views of the source nothing is built. The grid stays empty, the
                // hidden cells are not deleted and Rebuild is not called, because the return runs
                // only the finally block.
                if (BindingList == null || TypedList == null)
                {
                    return;
                }

                AddColumns();

                // zeile is the next grid row index, and header and sum rows above the data use
                // indexes first. With both shown above, the header is at 0, the sum row at 1 and
                // the first item at 2.
                int zeile = Rows.Count;

                if (ShowHeader == SumRowModes.ShowAbove)
                {
                    AddColumnHeaders(zeile++);
                }

                if (SumRowMode == SumRowModes.ShowAbove)
                {
                    AddSumRow(zeile++);
                }

                int nRows = 0;

                // Only items that pass TemporaryRowFilter count. Once MaxRows items are placed,
                // one more row is added with the indicator in every cell if MaxRowIndicator is
                // non-empty, and then the loop stops. MaxRows 20 with "..." gives 20 item rows
                // plus one indicator row; with an empty indicator the loop stops after 20.
                for (int i = 0; i < BindingList.Count; i++)
                {
                    var row = BindingList[i];

                    if (TemporaryRowFilter == null || TemporaryRowFilter(row))
                    {
                        bool bLastRow = (nRows == MaxRows && !string.IsNullOrEmpty(MaxRowIndicator));
                        if (nRows >= MaxRows && !bLastRow)
                        {
                            break;
                        }

                        GridRow gridrow = new GridRow();
                        gridrow.PreferredHeight = TableCellElement.GetPreferredHeight(this, null);
                        gridrow.MinimumHeight = gridrow.PreferredHeight / 3f;
                        gridrow.VerticalAlign = GridCellAlignment.Center;

                        this.Rows.Add(gridrow);

                        int nSpalte = 0;
                        foreach (PropertyDescriptor pd in PropertyDescriptors)
                        {
                            if (bLastRow)
                            {
                                InsertMaxRowCell(nSpalte, zeile, pd, row);
                            }
                            else
                            {
                                InsertTableCell(nSpalte, zeile, pd, row);
                            }
                            nSpalte++;
                        }

                        zeile++;
                        nRows++;
                    }
                }

                if (SumRowMode == SumRowModes.ShowBelow)
                {
                    AddSumRow(zeile++);
                }

                if (ShowHeader == SumRowModes.ShowBelow)
                {
                    AddColumnHeaders(zeile++);
                }

                // Widths are measured before transposing, and heights and borders after it, so the
                // latter see the final row and column layout. DoTransponieren measures the
                // transposed columns itself.
                CalcColumnWidths(false);

                if (Transponieren)
                    DoTransponieren();

                CalcRowHeights();
                CalcBorderPaintParts();

                // Unused cells are deleted before ZellenSortieren runs, so only live cells are
                // ordered.
                ZellenPruefen();

                ZellenSortieren();
            }
            finally
            {
                this.Childs.EndInit();

                if (host != null)
                {
                    host.EndComponentAction();
                }

                this.EndInit();
            }

            // Runs outside the try block and after EndInit, so the layout is rebuilt once the init
            // state is released.
            Rebuild();
        }

        /// <summary>
        /// GetSubItem supplies the cell component for this position, and bNew is not used. The cell
        /// is reset for the item: visible, bound to the descriptor and the item, and with no
        /// override text. Alternate coloring uses the grid row index, so header and sum rows above
        /// shift it. With a header at row 0, the first item (row 1) gets UseSecondColor false and
        /// the second item (row 2) gets true.
        /// </summary>
        private void InsertTableCell(int spalte, int zeile, PropertyDescriptor pd, object component)
        {
            bool bNew;
            TableCellContentElement tccv = GetSubItem<TableCellContentElement>(spalte, zeile, out bNew);
            TraceHelper.Assert(!tccv.Deleted, false);

            tccv.Visible = true;
            tccv.PropertyDescriptor = pd;
            tccv.Component = component;
            tccv.OverriddenZellwert = null;
            tccv.UseSecondColor = CellColorScheme == CellColorSchemes.Alternate
                && (zeile % 2) == 0;

            SetChild(spalte, zeile, tccv);
        }

        /// <summary>
        /// Builds a normal cell for the item, then replaces its displayed value with
        /// MaxRowIndicator.
        /// </summary>
        private void InsertMaxRowCell(int spalte, int zeile, PropertyDescriptor pd, object component)
        {
            InsertTableCell(spalte, zeile, pd, component);

            TableCellContentElement zelle = GetChild(spalte, zeile).Content as TableCellContentElement;
            zelle.OverriddenZellwert = this.MaxRowIndicator;
        }

        /// <summary>
        /// Header cells are bound only to the descriptor and have no item.
        /// </summary>
        private void InsertHeaderCell(int spalte, int zeile, PropertyDescriptor pd)
        {
            bool bNew;
            TableHeaderCellElement thc = GetSubItem<TableHeaderCellElement>(spalte, zeile, out bNew);

            thc.Visible = true;
            thc.PropertyDescriptor = pd;

            SetChild(spalte, zeile, thc);
        }

        /// <summary>
        /// Sum cells get the whole binding list. The first column shows SumDescription instead of a
        /// sum when that text is non-empty.
        /// </summary>
        private void InsertSumRowCell(int spalte, int zeile, PropertyDescriptor pd)
        {
            bool bNew;
            TableCellSumElement tcs = GetSubItem<TableCellSumElement>(spalte, zeile, out bNew);

            tcs.Visible = true;
            tcs.PropertyDescriptor = pd;
            tcs.List = BindingList;
            tcs.OverriddenZellwert = (spalte == 0 && !String.IsNullOrEmpty(SumDescription)) ?
                                     SumDescription : null;

            SetChild(spalte, zeile, tcs);
        }

        #region child element layout

        /// <summary>
        /// True means the children match the current data and settings. InvalidateChildElements
        /// clears it, and OnPerformLayout rebuilds while it is false.
        /// </summary>
        private bool m_bChildElementsValid = true;

        /// <summary>
        /// Also drops the cached sums of the sum cells, then requests layout and a repaint. The
        /// rebuild itself waits for the next layout pass, so several setter calls in a row lead to
        /// one rebuild.
        /// </summary>
        protected void InvalidateChildElements()
        {
            m_bChildElementsValid = false;
            TableCellSumElement.InvalidateCachedSums(this.Childs);
            this.InvalidateLayout();
            this.Invalidate();
        }

        protected override bool OnPerformLayout()
        {
            var retVal = base.OnPerformLayout();

            // The flag is set before rebuilding, so a layout pass started from inside
            // InsertChildElements does not rebuild again. A rebuild that fails is not retried
            // until the next invalidation.
            if (m_bChildElementsValid == false)
            {
                m_bChildElementsValid = true;
                InsertChildElements();
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Marks as Deleted every table cell in Childs that no grid cell refers to.
        /// </summary>
        private void DeleteInvalidCells()
        {
            HashSet<WindowlessComponent> validComponents = 
                new HashSet<WindowlessComponent>(
                    this.Cells.Where(z => z.Content != null)
                        .Select(z => z.Content));

            // alle ungültigen Components löschen:
            foreach (ILTComponent com in Childs.ToArray())
            {
                if ((com is TableCellElement)
                    && (validComponents.Contains<ILTComponent>(com) == false))
                {
                    com.Deleted = true;
                }
            }
        }

        /// <summary>
        /// Immediate rebuild, unlike InvalidateChildElements. Orphaned cells are marked deleted,
        /// the source is reset when it converts to a data source, and then the grid is filled
        /// again.
        /// </summary>
        internal void RebuildAll()
        {
            DeleteInvalidCells();
            DataSource?.ToDataSource()?.Reset();
            InsertChildElements();
        }
        #endregion

        #region init/reinit handling

        /// <summary>
        /// For Init and Reinit
        /// </summary>
        protected bool PreventInsertChildElements
        {
            // True while at least one BeginInit has no matching EndInit yet.
            get { return m_nPreventInsertChildElements > 0; }
        }

        /// <summary>
        /// Each BeginInit must be paired with one EndInit. The counter is raised after the base
        /// call and lowered before it, so nesting stays symmetric.
        /// </summary>
        public override void BeginInit()
        {
            base.BeginInit();
            m_nPreventInsertChildElements++;
        }

        public override void EndInit()
        {
            m_nPreventInsertChildElements--;
            base.EndInit();
        }

        private int m_nPreventInsertChildElements = 0;

        #endregion

        #region xml serialization

        protected override bool WriteContents()
        {
            return false;
        }

        /// <summary>
        /// Settings are written as attributes first, since an XmlWriter accepts attributes only
        /// before child content. The base class then writes its part, followed by the header
        /// component as Items and the four brushes as elements. CellColorScheme and CellFrameStyle
        /// are written only when they differ from their defaults.
        /// </summary>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            var wxml = new LTXmlWriterHelper(writer);
            wxml.WriteAttributeString("MaxRows", MaxRows);
            wxml.WriteAttributeString("MaxRowIndicator", MaxRowIndicator);
            wxml.WriteAttributeString("CellRelativeMargins", CellRelativeMargins);
            wxml.WriteEnumValue<ColumnSizeModes>("ColumnSizeMode", ColumnSizeMode);
            wxml.WriteAttributeString("MaxCharsForColumnSizeCalculation", MaxCharsForColumnSizeCalculation);
            wxml.WriteEnumValue<SumRowModes>("SumRowMode", SumRowMode);
            wxml.WriteAttributeString("SumDescription", SumDescription);
            wxml.WriteEnumValue<SumRowModes>("ShowHeader", ShowHeader);
            wxml.WriteAttributeString("Transponieren", Transponieren);
            wxml.WriteAttributeString("HeaderAngle", HeaderAngle);
            if (CellColorScheme != CellColorSchemes.Default)
            {
                wxml.WriteEnumValue<CellColorSchemes>("CellColorScheme", CellColorScheme);
            }
            if (CellFrameStyle != CellFrameStyles.DrawAllFrames)
            {
                wxml.WriteEnumValue<CellFrameStyles>("CellFrameStyle", CellFrameStyle);
            }

            wxml.WriteBaseClass(base.WriteXml);

            var extraItems = new LTComponentCollection(this);
            extraItems.Add(HeaderComponent);
            
            wxml.Write("Items", extraItems);

            wxml.Write("ColumnHeaderBrush", ColumnHeaderBrush);
            wxml.Write("SumRowBrush", SumRowBrush);
            wxml.Write("CellBrush", CellBrush);
            wxml.Write("CellBrush2", CellBrush2);
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            // Each attribute read uses the current value as its fallback, so a missing attribute,
            // such as an omitted CellColorScheme, keeps the default. Brushes are read through
            // callbacks registered before ReadElements runs, and base.ReadXml handles the
            // remaining elements, including the header component.
            var rxml = new LTXmlReaderHelper(reader);
            MaxRows = rxml.GetAttribute("MaxRows", MaxRows);
            MaxRowIndicator = rxml.GetAttribute("MaxRowIndicator", MaxRowIndicator);
            CellRelativeMargins = rxml.GetAttribute("CellRelativeMargins", CellRelativeMargins);
            ColumnSizeMode = rxml.GetEnumValue("ColumnSizeMode", ColumnSizeMode);
            MaxCharsForColumnSizeCalculation = rxml.GetAttribute("MaxCharsForColumnSizeCalculation", MaxCharsForColumnSizeCalculation);
            SumRowMode = rxml.GetEnumValue("SumRowMode", SumRowMode);
            SumDescription = rxml.GetAttribute("SumDescription", SumDescription);
            ShowHeader = rxml.GetEnumValue("ShowHeader", ShowHeader);
            Transponieren = rxml.GetAttribute("Transponieren", Transponieren);
            HeaderAngle = rxml.GetAttribute("HeaderAngle", HeaderAngle);
            CellColorScheme = rxml.GetEnumValue("CellColorScheme", CellColorScheme);
            CellFrameStyle = rxml.GetEnumValue("CellFrameStyle", CellFrameStyle);

            rxml.ReadDelayed("ColumnHeaderBrush", (Brush _brCh) => this.ColumnHeaderBrush = _brCh);
            rxml.ReadDelayed("SumRowBrush", (Brush _brSr) => this.SumRowBrush = _brSr);
            rxml.ReadDelayed("CellBrush", (Brush _brC1) => this.CellBrush = _brC1);
            rxml.ReadDelayed("CellBrush2", (Brush _brC2) => this.CellBrush2 = _brC2);

            rxml.ReadElements(base.ReadXml);    // Items now is a regular component and will be deserialized here
        }
        #endregion

        /// <summary>
        /// Calculates the pixel font before the children are drawn.
        /// </summary>
        protected internal override bool BeforeDrawChilds(PaintArgs e)
        {
            // Each paint rebuilds the pixel font from the current graphics transform and disposes
            // the previous one; a Font.Size of 10 under a transform that scales by 2 gives a
            // 20-pixel font. The margin cache is invalidated as well, so GetCellPixelMargins
            // recomputes it for this paint.
            if (this.Font != null)
            {
                float size = e.Graphics.Transform.TransformSize(this.Font.Size);
                m_pixFont?.Dispose();
                m_pixFont = new Font(this.Font.FontFamily, size, this.Font.Style, GraphicsUnit.Pixel);
            }

            m_bCellCoordMarginsValid = false;
            return base.BeforeDrawChilds(e);
        }

        protected internal override bool AfterDrawChilds(PaintArgs e)
        {
            return base.AfterDrawChilds(e);
        }

        internal Font DefaultPixelFont
        {
            // Creates the pixel font lazily from CompositeTransform when no paint has done so yet,
            // and returns null when the table has no font.
            get
            {
                if (m_pixFont == null && Font != null)
                {
                    float size = CompositeTransform.TransformSize(this.Font.Size);
                    m_pixFont = new Font(this.Font.FontFamily, size, this.Font.Style, GraphicsUnit.Pixel);
                }

                return m_pixFont;
            }
        }

        private Font m_pixFont = null;
        private float m_cellCoordMargins = float.NaN;
        private bool m_bCellCoordMarginsValid = false;
        private float m_fHeaderAngle = 0;

        /// <summary>
        /// An explicit header alignment in the column style wins. Otherwise header text is
        /// centered, or near-aligned when the table is transposed.
        /// </summary>
        protected virtual StringAlignment InternalGetHeaderCellAlignment(ColumnStyle colStyle, FontStyles fs, PropertyDescriptor pd)
        {
            if (colStyle.HeaderTextAlignmentExplicit != ColumnStyle.TextAlignmentEnum.None)
            {
                return colStyle.HeaderTextAlignmentExplicit.ToStringAlignment();
            }
            return Transponieren ? StringAlignment.Near : StringAlignment.Center;
        }
        public virtual StringAlignment GetHeaderCellAlignment(ColumnStyle colStyle, FontStyles fs, PropertyDescriptor pd)
        {
            return InternalGetHeaderCellAlignment(colStyle, fs, pd);
        }
        protected virtual Font InternalGetPixelFont(ColumnStyle colStyle, FontStyles fs, PropertyDescriptor pd)
        {
            return DefaultPixelFont;
        }
        internal Font GetPixelFont(ColumnStyle colStyle, FontStyles fs, PropertyDescriptor pd)
        {
            return InternalGetPixelFont(colStyle, fs, pd);
        }

        /// <summary>
        /// Selects the font or brush variant for a kind of cell; Header is another name for
        /// Ueberschrift.
        /// </summary>
        public enum FontStyles
        {
            Ueberschrift,
            Inhalt,
            Summenzeile,
            Header = Ueberschrift,
        }

        /// <summary>
        /// Shared by ShowHeader and SumRowMode to choose whether a row is left out, placed before
        /// the items or placed after them.
        /// </summary>
        public enum SumRowModes
        {
            Hide, 
            ShowAbove,
            ShowBelow,
            // Other names the callers use for the values above.
            No = Hide,
            None = Hide,
            FirstRow = ShowAbove,
            First = ShowAbove,
            LastRow = ShowBelow,
            Last = ShowBelow,
        }

        /// <summary>
        /// just cached value
        /// </summary>
        internal float CellCoordMargins
        {
            get
            {
                // Margin in table coordinates: CellRelativeMargins times the font size, plus the
                // inner border width. For example, 0.2 × 10 + 1 = 3. Without a control or a font
                // the last value is returned, which is NaN before the first computation.
                if (!m_bCellCoordMarginsValid && this.Control != null && Font != null)
                {
                    m_cellCoordMargins = CellRelativeMargins * Font.Size;
                    if (InnerBorders != null) // reuse for padding 
                        m_cellCoordMargins += InnerBorders.Width;

                    m_bCellCoordMarginsValid = true;
                }

                return m_cellCoordMargins;
            }
        }

        /// <summary>
        /// The default header background is the system control color. The setter has no equality
        /// check, so every assignment raises PropertyChanged and repaints.
        /// </summary>
        private Brush m_ColumnHeaderBrush = new SolidBrush(SystemColors.Control);
        public Brush ColumnHeaderBrush
        {
            get { return m_ColumnHeaderBrush; }
            set
            {
                var old = ColumnHeaderBrush;
                m_ColumnHeaderBrush = value;
                this.RaisePropertyChanged("ColumnHeaderBrush", old, ColumnHeaderBrush);
                this.Invalidate();
            }
        }
        
        /// <summary>
        /// The default puts the header above the items. A change rebuilds the cells because the
        /// header row moves or disappears.
        /// </summary>
        private SumRowModes m_showHeader = SumRowModes.ShowAbove;
        public SumRowModes ShowHeader
        {
            get { return m_showHeader; }
            set
            {
                if (ShowHeader == value)
                    return;
                var old = ShowHeader;
                m_showHeader = value;
                InvalidateChildElements();
                this.RaisePropertyChanged("ShowHeader", old, ShowHeader);
            }
        }

        public float HeaderAngle
        {
            get { return m_fHeaderAngle; }
            // A change schedules a full rebuild of the cells.
            set
            {
                if (HeaderAngle == value)
                    return;

                var old = HeaderAngle;
                m_fHeaderAngle = value;
                InvalidateChildElements();
                this.RaisePropertyChanged("HeaderAngle", old, HeaderAngle);
            }
        }

        /// <summary>
        /// The default cell background is transparent. The setter ignores the same brush instance
        /// and otherwise only repaints.
        /// </summary>
        private Brush m_CellBrush = new SolidBrush(Color.Transparent);
        public Brush CellBrush
        {
            get { return m_CellBrush; }
            set
            {
                var old = CellBrush;
                if (old == value)
                {
                    return;
                }
                m_CellBrush = value;
                this.RaisePropertyChanged("CellBrush", old, CellBrush);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Background for alternate rows when CellColorScheme is Alternate.
        /// </summary>
        private Brush m_CellBrush2 = new SolidBrush(Color.FromArgb(0x99, 0xCC, 0xFF));
        public Brush CellBrush2
        {
            get { return m_CellBrush2; }
            set
            {
                var old = CellBrush2;
                if (old == value)
                {
                    return;
                }
                m_CellBrush2 = value;
                this.RaisePropertyChanged("CellBrush2", old, CellBrush2);
                this.Invalidate();
            }
        }

        private CellColorSchemes m_CellColorScheme = CellColorSchemes.Default;
        public CellColorSchemes CellColorScheme
        {
            get { return m_CellColorScheme; }
            // There is no equality check, so every assignment rebuilds, since UseSecondColor is
            // set per cell during insertion.
            set
            {
                var old = CellColorScheme;
                m_CellColorScheme = value;
                InvalidateChildElements();
                this.RaisePropertyChanged("CellColorScheme", old, CellColorScheme);
            }
        }

        private ColumnSizeModes m_ColumnSizeMode = ColumnSizeModes.AllCells;
        public ColumnSizeModes ColumnSizeMode
        {
            get { return m_ColumnSizeMode; }
            set
            {
                // Switching into UserDefined first stores the current column widths, so the
                // rebuild keeps them instead of measuring again.
                var old = ColumnSizeMode;
                m_ColumnSizeMode = value;
                if (value == ColumnSizeModes.UserDefined
                    && old != ColumnSizeModes.UserDefined)
                {
                    SetToUserDefined();
                }
                InvalidateChildElements();
                this.RaisePropertyChanged("ColumnSizeMode", old, ColumnSizeMode);
            }
        }

        /// <summary>
        /// Writes each column's current preferred width into the extended properties of its data
        /// column, for columns backed by a ColumnPropertyDescriptor that has a Column.
        /// </summary>
        private void SetToUserDefined()
        {
            for (int i = 0; i < Columns.Count; ++i)
            {
                ColumnPropertyDescriptor pd = GetColumnPropertyDescriptor(i) as ColumnPropertyDescriptor;
                if (pd?.Column != null)
                {
                    pd.Column.ExtendedProperties["CustomTableElementColumnSize", 0f] = Columns[i].PreferredWidth;
                }
            }
        }


        private int m_maxCharsForColumnSizeCalculation = 30;
        public int MaxCharsForColumnSizeCalculation
        {
            get { return m_maxCharsForColumnSizeCalculation; }
            set
            {
                // Values below 1 throw ArgumentOutOfRangeException before anything changes.
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException(Properties.Resources.WertMussGroesser0Sein);
                }
                var old = MaxCharsForColumnSizeCalculation;
                m_maxCharsForColumnSizeCalculation = value;
                InvalidateChildElements();
                this.RaisePropertyChanged("MaxCharsForColumnSizeCalculation", old, MaxCharsForColumnSizeCalculation);
            }
        }

        private float m_cellRelativeMargins = 0.2f;
        public float CellRelativeMargins
        {
            get { return m_cellRelativeMargins; }
            set
            {
                // Also invalidates the margin cache, since the margins are derived from this
                // factor.
                var old = CellRelativeMargins;
                m_cellRelativeMargins = value;
                m_bCellCoordMarginsValid = false;
                InvalidateChildElements();
                this.RaisePropertyChanged("CellRelativeMargins", old, CellRelativeMargins);
            }
        }

        private float m_lastCellPixelMargins;      // cache
        private float m_fLastScale = 0;

        /// <summary>
        /// Gets the cellpixelmargins, transform with the given matrix
        /// (normally CompositeTransform Matrix).
        /// </summary>
        public float GetCellPixelMargins(Matrix m)
        {
            // The cache looks at the matrix's X scale element and the margin validity. A different
            // matrix with the same X scale returns the cached margin.
            if (m_fLastScale == m.Elements[0] && m_bCellCoordMarginsValid)
            {
                return m_lastCellPixelMargins;
            }

            // On a miss, transforms the coordinate margin by the matrix and remembers the X scale
            // it was computed for.
            m_lastCellPixelMargins = m.TransformSize(CellCoordMargins);
            m_fLastScale = m.Elements[0];

            return m_lastCellPixelMargins;
        }

        private int m_nMaxCols = 20;
        /// <summary>
        /// Backed by m_nMaxCols, with a default of 20. The equality test comes before the range
        /// test, so reassigning the current value returns without the check.
        /// </summary>
        public int MaxRows
        {
            get { return m_nMaxCols; }
            set
            {
                if (MaxRows == value)
                {
                    return;
                }
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException(Properties.Resources.WertMussGroesser0Sein);
                }

                var old = MaxRows;
                m_nMaxCols = value;
                this.InvalidateChildElements();
                this.RaisePropertyChanged("MaxRows", old, MaxRows);
            }
        }

        private string m_maxRowIndicator = "...";
        /// <summary>
        /// An empty or null indicator drops the extra row, so the table shows at most MaxRows items
        /// and no hint that more exist.
        /// </summary>
        public string MaxRowIndicator
        {
            get { return m_maxRowIndicator; }
            set
            {
                if (value == MaxRowIndicator)
                    return;
                var old = MaxRowIndicator;
                m_maxRowIndicator = value;
                this.InvalidateChildElements();
                this.RaisePropertyChanged("MaxRowIndicator", old, MaxRowIndicator);
            }
        }

        #region summenzeile
        /// <summary>
        /// The default sum row background is the system info color.
        /// </summary>
        private Brush m_SumRowBrush = new SolidBrush(SystemColors.Info);
        public Brush SumRowBrush
        {
            get { return m_SumRowBrush; }
            set
            {
                var old = SumRowBrush;
                m_SumRowBrush = value;
                this.RaisePropertyChanged("SumRowBrush", old, SumRowBrush);
                this.Invalidate();
            }
        }

        public SumRowModes m_sumRowMode = SumRowModes.Hide;
        public SumRowModes SumRowMode
        {
            get { return m_sumRowMode; }
            // A change rebuilds, since the sum row is then added above, below or not at all.
            set
            {
                if (SumRowMode == value)
                    return;
                var old = SumRowMode;
                m_sumRowMode = value;
                this.InvalidateChildElements();
                this.RaisePropertyChanged("SumRowMode", old, SumRowMode);
            }
        }
        public string m_sumDescription = null;
        public string SumDescription
        {
            get { return m_sumDescription; }
            // Shown in the first column of the sum row; a change rebuilds so that the cell text is
            // replaced.
            set
            {
                if (SumDescription == value)
                    return;
                var old = SumDescription;
                m_sumDescription = value;
                this.InvalidateChildElements();
                this.RaisePropertyChanged("SumDescription", old, SumDescription);
            }
        }
        #endregion

        bool m_bTransponieren = false;
        public bool Transponieren
        {
            get { return m_bTransponieren; }
            set
            {
                // The early return guarantees the value changed, so !Transponieren is the old
                // value in the notification.
                if (m_bTransponieren == value)
                    return;
                m_bTransponieren = value;
                this.InvalidateChildElements();
                this.RaisePropertyChanged("Transponieren", !Transponieren, Transponieren);
            }
        }

        private CellFrameStyles m_cellFrameStyle = CellFrameStyles.DrawAllFrames;
        public CellFrameStyles CellFrameStyle
        {
            get { return m_cellFrameStyle; }
            // The frame style only alters border flags, so the border parts are recomputed and
            // repainted without rebuilding the cells.
            set
            {
                if (m_cellFrameStyle == value)
                    return;
                var old = CellFrameStyle;
                m_cellFrameStyle = value;
                CalcBorderPaintParts();
                this.Invalidate();
                this.RaisePropertyChanged("CellFrameStyle", old, CellFrameStyle);
            }
        }

        #region icon

        /// <summary>
        /// Returns the Table-Icon.
        /// </summary>
        public IImage GetIcon(IconProviderArgs args)
        {
            // Every instance returns the same static icon, built from a XAML resource keyed by the
            // full type name at the requested size and background color.
            return GetStaticIcon(args);
        }

        /// <summary>
        /// Returns the Table-Icon.
        /// </summary>
        public static IImage GetStaticIcon(IconProviderArgs args)
        {
            return IconHelper.GeticonFromXamlDef(typeof(TableElement).FullName,
                Properties.Resources.TabelleXaml, args.Size, args.BackColor);
        }
        #endregion

        /// <summary>
        /// Transpose the rows and columns.
        /// </summary>
        public void DoTransponieren()
        {
            // Swaps rows and columns. It takes a snapshot of the cells and of the row and column
            // definitions, clears the grid, then creates one column per old row and one row per
            // old column. For example, 3 columns × 5 rows become 5 columns × 3 rows, and the cell
            // from old column 2, row 4 lands in new column 4, row 2.
            GridCell[,] childs = new GridCell[Columns.Count, Rows.Count];

            GridColumn[] condef = new GridColumn[Columns.Count];
            GridRow[] rowdef = new GridRow[Rows.Count];
            for (int colIndex = 0; colIndex < this.Columns.Count; colIndex++)
            {
                condef[colIndex] = Columns[colIndex];
                for (int rowIndex = 0; rowIndex < this.Rows.Count; rowIndex++)
                {
                    childs[colIndex, rowIndex] = GetChild(colIndex, rowIndex);
                }
            }
            for (int rowIndex = 0; rowIndex < this.Rows.Count; rowIndex++)
            {
                rowdef[rowIndex] = Rows[rowIndex];
            }

            for (int colIndex = 0; colIndex < this.Columns.Count; colIndex++)
            {
                for (int rowIndex = 0; rowIndex < this.Rows.Count; rowIndex++)
                {
                    SetChild(colIndex, rowIndex, (WindowlessComponent)null);
                }
            }
            Columns.Clear();
            Rows.Clear();

            for (int colIndex = 0; colIndex < rowdef.Length; colIndex++)
            {
                GridColumn gridcol = new GridColumn();
                // Visibility and spacing carry over with the axes swapped: a row's padding below
                // becomes the column's right padding, and a column's right padding becomes the
                // row's padding below.
                gridcol.Visible = rowdef[colIndex].Visible;
                gridcol.PaddingRight = rowdef[colIndex].PaddingBelow;
                this.Columns.Add(gridcol);
            }

            for (int rowIndex = 0; rowIndex < condef.Length; rowIndex++)
            {
                GridRow gridrow = new GridRow();
                gridrow.Visible = condef[rowIndex].Visible;
                gridrow.PaddingBelow = condef[rowIndex].PaddingRight;
                gridrow.PreferredHeight = TableCellElement.GetPreferredHeight(this, null);
                gridrow.MinimumHeight = gridrow.PreferredHeight / 3f;
                gridrow.VerticalAlign = GridCellAlignment.Left;

                this.Rows.Add(gridrow);
            }

            // Only visible new columns get their cells placed and their widths measured. The width
            // is the largest preferred width among the cells in visible rows, and each such column
            // also gets the table's minimum width.
            for (int colIndex = 0; colIndex < this.Columns.Count; colIndex++)
            {
                float fMaxWidth = 0;
                if (Columns[colIndex].Visible)
                {
                    for (int rowIndex = 0; rowIndex < this.Rows.Count; rowIndex++)
                    {
                        SetChild(colIndex, rowIndex, childs[rowIndex, colIndex]);

                        TableCellElement tc = childs[rowIndex, colIndex].Content as TableCellElement;
                        if (tc != null && Rows[rowIndex].Visible)
                        {
                            fMaxWidth = Math.Max(fMaxWidth, tc.GetPreferredWidth());
                        }
                    }

                    Columns[colIndex].PreferredWidth = fMaxWidth;
                    Columns[colIndex].MinimumWidth = TableCellElement.GetMinimumWidth(this);
                }
            }
        }
    }
}
