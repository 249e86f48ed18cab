/*
 * Shows a table in a map image by wrapping whatever object is assigned as its original data source
 * in a TableElementDataSource and binding that wrapper as the base table's DataSource. Assigning
 * OriginalDataSource, changing UseFilteredView and filtered-view change events all go through
 * SetOriginalDataSource, which may swap in a filtered view, retarget the wrapper and, when the
 * column names no longer line up, regenerate the columns while carrying over settings and
 * per-column type editors. Text fonts and brushes that differ per column are cached by font style
 * and property descriptor and disposed after each draw. XML persistence stores sort, filter,
 * grouping, type editor and wrapper state, and the sort read from XML waits until a bound list
 * exists.
 */
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using System.Linq;
using BriveVik.Drawing.Design;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Table;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common.Columns;
using BriveVik.WindowlessComponents;
using BriveVik.Data.Common.Interfaces;
using BriveVik.WindowlessComponents.Editor;
using BriveVik.Common.Help;
using System.Xml;
using BriveVik.Common.Logging;

using PropEditor = BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors.EMTableElementEditor;
using System;
using System.Xml.Serialization;
using BriveVik.Easymap.Controls.GridControl;
using DrawingStringAlignment = BriveVik.Drawing.StringAlignment;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.Collections;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	/// <summary> 
	/// Eine Tabelle in einem Kartenbild.
	/// </summary>
	[LTHelp("Tabellenelement")]
	[WindowlessComponentEditor(typeof(TableElementInternals.EMTableElementEditor))]
	[Editor(typeof(PropEditor), typeof(WinformsPropertyPageEditor))]
	public class EMTableElement : TableElement, IVisibilityGroup
	{
        /// <summary>
        /// The object as the caller assigned it, before any filtered-view substitution; the bound
        /// DataSource is the wrapper, not this object.
        /// </summary>
        private object m_originalDataSource;
        /// <summary>
        /// Created for the first non-null source and then reused and retargeted with SetDataSource,
        /// so column settings survive source changes; ReadXml can also replace it with the instance
        /// read from XML.
        /// </summary>
        private TableElementInternals.TableElementDataSource m_wrapperDataSource;
        /// <summary>
        /// Name of the inner component the wrapper's columns were last generated for;
        /// AutoMergeColumns compares against it to decide whether old column settings are copied
        /// back. Persisted as LastInnerDataSource.
        /// </summary>
        private string m_lastInnerDataSource;
        private string m_filterExpression;
        public const string DefaultVisibilityGroup = null;
		/// <summary>
		/// Factory handed to the wrapper; it is always set on a new wrapper, but when an existing
		/// wrapper is retargeted it only replaces the wrapper's factory if it is non-null.
		/// </summary>
		public Func<Data.Common.Specialized.GridViewDataSource, FilterRow> CreateFilterRowFunc { get; set; }

		/// <summary>
		/// Used only as a column-name to type-name map so m_customTypeEditor can be written to and
		/// read from XML.
		/// </summary>
		private class CustomTypeEditorDictionary : NotifyingDictionary<string, string> { }

		public EMTableElement()
		{
			// ReadXml falls back to this value when the attribute is missing.
			FilterToReportAreaByKopplung = true;
		}

        /// <summary>
        /// True only when the wrapper has exactly as many columns as the source and each wrapper
        /// column's InnerColumnName equals the source column name at the same position; e.g. source
        /// columns A,B against wrapper columns mapped to B,A gives false. A null wrapper or a value
        /// that does not convert to an IDataSource also gives false.
        /// </summary>
        private static bool MatchesInnerDataSource(TableElementInternals.TableElementDataSource wrapperDataSource, 
                                                   object originalDataSource)
        {
            var dataSource = originalDataSource.ToDataSource();
            if (dataSource == null || wrapperDataSource==null)
            {
                return false;
            }

            if (dataSource.Columns.Count != wrapperDataSource.Columns.Count)
            {
                return false;
            }

            for (int i = 0; i < wrapperDataSource.Columns.Count; i++)
            {
                var column = dataSource.Columns[i];
                var wcol = wrapperDataSource.Columns[i];
                if (wcol.InnerColumnName != column.Name)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Regenerates the wrapper's columns from its current inner list while keeping user
        /// settings: every existing column is cloned first, and after AutoGenerateColumns each
        /// clone is matched to a new column by caption and equal data type.
        /// </summary>
        private void AutoMergeColumns()
        {
            if (m_wrapperDataSource == null || m_wrapperDataSource.InnerList == null)
            {
                return;
            }

            // The inner list's component name identifies the source; it is null when the list is
            // not an ILTComponent.
            var ilt = m_wrapperDataSource.InnerList as Common.ComponentModel.ILTComponent;
            string newInnerName = ilt==null ? null : ilt.Name;

            // The snapshot must be taken before AutoGenerateColumns, which replaces the column
            // set.
            List<Column> copyCols = new List<Column>();
            foreach (Column oldcol in m_wrapperDataSource.Columns)
            {
                var newcol = new Column();
                newcol.HasIdentity = true;
                newcol.HasSettings = true;
                Column.CopySettings(oldcol, newcol, true);
                copyCols.Add(newcol);
            }

            // Compared before m_lastInnerDataSource is overwritten; e.g. last "Orders" and new
            // "Orders" gives false, so the old settings are restored onto the regenerated columns.
            bool isNewDataSource = m_lastInnerDataSource != newInnerName;
            m_wrapperDataSource.AutoGenerateColumns();
            
            m_lastInnerDataSource = newInnerName;

            foreach (var oldcol in copyCols)
            {
                var newcol = m_wrapperDataSource.Columns.FindByCaptionLocal(oldcol.Caption);
                // Columns whose caption disappeared or whose data type changed lose both their
                // settings and their type editor.
                if(newcol == null || newcol.DataType != oldcol.DataType)
                {
                    continue;
                }

                if (!isNewDataSource)
                {
                    // Um neue Styling-Regeln aus dem OriginalDataSource zu übernehmen.
                    Column.CopySettings(oldcol, newcol, false);
                }

                // Type editors are keyed by column name, so the editor is registered again under
                // the new column's name; a null editor removes any entry for that name.
                LTTypeEditor lte = this.GetCustomTypeEditor(oldcol.Name);
                this.SetCustomTypeEditor(newcol.Name, lte);
            }
        }

		/// <summary>
		/// Assigning the same reference does nothing. Otherwise the filtered-view subscription
		/// moves from the old source to the new one, the wrapper is rebound, the pending sort and
		/// the filter are applied, and a change with old and new values is raised.
		/// </summary>
		public object OriginalDataSource
		{
			get { return m_originalDataSource; }
			set
			{
				if(this.OriginalDataSource == value)
				{
					return;
				}

				object oldsource = this.OriginalDataSource;
				m_originalDataSource = value;
                // Only sources implementing both interfaces get subscribed, so the unsubscribe
                // uses the same condition as the subscribe below.
                if (oldsource is IFilteredViewSource && oldsource is IFilteredViewSourceChanged)
                {
                    IFilteredViewSourceChanged fs = (IFilteredViewSourceChanged)oldsource;
                    fs.FilteredViewChanged -= Flv_FilteredViewChanged;
                }
                if (value is IFilteredViewSource && value is IFilteredViewSourceChanged)
                {
                    IFilteredViewSourceChanged fs = (IFilteredViewSourceChanged)value;
                    fs.FilteredViewChanged += Flv_FilteredViewChanged;
                }

                this.SetOriginalDataSource(value);
				this.ApplyTempValuesToDataSource();
				this.RaisePropertyChanged("OriginalDataSource", oldsource, this.OriginalDataSource);
			}
		}

        /// <summary>
        /// Rebinds the unchanged original source so that a fresh filtered view is fetched from it.
        /// </summary>
        private void Flv_FilteredViewChanged(object sender, EventArgs e)
        {
            this.SetOriginalDataSource(this.OriginalDataSource);
        }
        /// <summary>
        /// A filtered view replaces the source only when this element's UseFilteredView is true and
        /// the source either lacks IFilteredViewSourceChanged or reports UseFilteredView as true.
        /// </summary>
        private void SetOriginalDataSource(object value)
        {
            if (value is IFilteredViewSource)
            {
                bool useFilteredView = true;
                if (value is IFilteredViewSourceChanged)
                {
                    useFilteredView = ((IFilteredViewSourceChanged)value).UseFilteredView;
                }
                if (useFilteredView && this.UseFilteredView)
                {
                    value = ((IFilteredViewSource)value).GetFilteredView();
                }
            }


            if (value != null)
            {
                if (m_wrapperDataSource != null)
                {
                    // Reference comparison: the wrapper is only retargeted when the resolved
                    // object differs, e.g. when a new filtered view instance was returned.
                    if (value != m_wrapperDataSource.InnerDataSource)
                    {
                        if (this.CreateFilterRowFunc != null)
                        {
                            m_wrapperDataSource.CreateFilterRowFunc = this.CreateFilterRowFunc;
                        }
                        m_wrapperDataSource.SetDataSource(value);
                    }

                    // The column layout is checked even when the inner source did not change.
                    if (!MatchesInnerDataSource(m_wrapperDataSource, value))
                    {
                        AutoMergeColumns();
                    }
                    else if (m_lastInnerDataSource==null)
                    {
                        // The columns already line up, so only the source name is recorded, and
                        // only if none was known yet.
                        Common.ComponentModel.ILTComponent ilt = value as Common.ComponentModel.ILTComponent;
                        if (ilt != null)
                        {
                            m_lastInnerDataSource = ilt.Name;
                        }
                    }
                }
                else
                {
                    // First non-null source: build the wrapper, whose columns then copy Visible
                    // and Hidden from their inner columns.
                    m_wrapperDataSource = new TableElementInternals.TableElementDataSource(value, true);
                    m_wrapperDataSource.CreateFilterRowFunc = this.CreateFilterRowFunc;

                    foreach (Column wcol in m_wrapperDataSource.Columns)
                    {
                        if (wcol.InnerColumn != null)
                        {
                            wcol.Visible = wcol.InnerColumn.Visible;
                            wcol.Hidden = wcol.InnerColumn.Hidden;
                        }
                    }

                    IDataSource ids = value.ToDataSource();

                    if (m_lastInnerDataSource == null)
                    {
                        Common.ComponentModel.ILTComponent ilt = value as Common.ComponentModel.ILTComponent;
                        if (ilt != null)
                        {
                            m_lastInnerDataSource = ilt.Name;
                        }
                    }
                }

                // In the non-null case the base element is bound to the wrapper, never to the raw
                // source.
                this.DataSource = m_wrapperDataSource;
            }
            else
            {
                // A null source unbinds the element but keeps the wrapper and its column settings,
                // only emptying its inner source.
                this.DataSource = null;
                if(m_wrapperDataSource != null)
                {
                    m_wrapperDataSource.SetDataSource(null);
                }
            }
        }

        private bool _UseFilteredView = true;
        /// <summary>
        /// Defaults to true; changing it resolves the source again so the filtered or unfiltered
        /// view takes effect at once.
        /// </summary>
        public bool UseFilteredView
        {
            get { return _UseFilteredView; }
            set { if (_UseFilteredView == value) { return; }
                _UseFilteredView = value;
                this.SetOriginalDataSource(this.OriginalDataSource);
            }
        }

        /// <summary>
        /// Stores the expression, pushes it to the bound list and raises the change even when the
        /// value is the same; an exception from the list propagates to the caller.
        /// </summary>
        public string FilterExpression
		{
			get { return m_filterExpression; }
			set
			{
                string oldValue = this.FilterExpression;
                m_filterExpression = value;
                if (value != null)
                {
                    value.Trim();
                }
                this.SetFilterExpressionForDataSource();
				this.RaisePropertyChanged("FilterExpression", oldValue, value);
			}
		}

        /// <summary>
        /// Does nothing while BindingList is not an IDataSource. Clears the list's filter before
        /// applying the element's; on failure the list is left with the expression "false" and an
        /// ArgumentException wrapping the cause is thrown.
        /// </summary>
        private void SetFilterExpressionForDataSource()
        {
            var ids = this.BindingList as IDataSource;
            if (ids == null)
            {
                return;
            }

            ids.FilterExpression = null;

            try
            {
                ids.FilterExpression = this.FilterExpression;
            }
            catch(Exception e)
            {
                ids.FilterExpression = "false";
                throw new ArgumentException(string.Format("70470649: Der Filterausdruck für {0} konnte nicht gesetzt werden.", this.Caption), e );
            }
        }

        protected override TextElement CreateHeaderElement()
		{
			return new GridHeaderElements.EMGridHeaderTextElement();
		}

		/// <summary>
		/// Uses the resource name, followed by the source caption in quotes when the source is an
		/// ILTComponent, then lets GetNextCaption adjust it against the other components under
		/// Parent.
		/// </summary>
		public void SetAutoCaption()
		{
			ILTComponent inner = this.OriginalDataSource as ILTComponent;
			string newCaption;
			if (inner == null)
			{
				newCaption = WindowlessComponents_Resources.Tabellenelement;
			}
			else
			{
				newCaption = string.Format("{0} \"{1}\"", WindowlessComponents_Resources.Tabellenelement, inner.Caption);
			}

			if (this.Parent != null)
			{
				newCaption = BriveVik.Common.ComponentModel.LTComponentHelper.GetNextCaption(this.Parent, newCaption);
			}

			this.Caption = newCaption;
		}


		/// <summary>
		/// Makes sure a header exists before setting its text to the source caption or, without an
		/// ILTComponent source, to the resource name.
		/// </summary>
		public void SetAutoHeader()
		{
			this.InsertHeader();

			ILTComponent inner = this.OriginalDataSource as ILTComponent;
			if (inner == null)
			{
				this.Header = WindowlessComponents_Resources.Tabellenelement;
				return;
			}
			this.Header = inner.Caption;
		}

        /// <summary>
        /// Disposes every cached font and drops the dictionary; InternalGetPixelFont creates a new
        /// one on the next call.
        /// </summary>
        protected void ClearPixelFontCache()
        {
            if (m_pixelFontCache != null)
            {
                foreach(var f in m_pixelFontCache.Values)
                {
                    if (f != null)
                    {
                        f.Dispose();
                    }
                }
                m_pixelFontCache.Clear();
            }
            m_pixelFontCache = null;
        }

        /// <summary>
        /// Looks the column up by the descriptor's name; null when there is no data source, no
        /// descriptor, or the data source does not convert to an IDataSource.
        /// </summary>
        private Column GetColumn(PropertyDescriptor pd)
        {
            if (this.DataSource == null || pd == null)
            {
                return null;
            }

            var ids = this.DataSource.ToDataSource();
            if (ids == null)
            {
                return null;
            }

            return ids.Columns[pd.Name];
        }

        /// <summary>
        /// Picks the header or the cell text style of the column style; null means the style sets
        /// none. The descriptor is not consulted.
        /// </summary>
        private ColumnStyle.TextStyleEnum? RetrieveDifferingTextStyle(ColumnStyle colStyle, FontStyles fs, PropertyDescriptor pd)
        {
            ColumnStyle.TextStyleEnum? tse = null;

            if (fs == FontStyles.Header)
            {
                tse = colStyle.HeaderTextStyle;
            }
            else
            {
                tse = colStyle.TextStyle;
            }

            return tse;
        }

        /// <summary>
        /// Caches fonts per font style and property descriptor until the next ClearCache. A cached
        /// null means no style override, so later calls go straight to the base font without
        /// checking the column style again; a non-null entry is a font created here and disposed by
        /// ClearPixelFontCache.
        /// </summary>
        protected override Font InternalGetPixelFont(ColumnStyle colStyle, FontStyles fs, PropertyDescriptor pd)
        {
            if (this.m_pixelFontCache == null)
            {
                this.m_pixelFontCache = new Dictionary<Tuple<FontStyles, PropertyDescriptor>, Font>();
            }

            var key = new Tuple<FontStyles, PropertyDescriptor>(fs, pd);

            Font toreturn = null;
            if (m_pixelFontCache.TryGetValue(key, out toreturn))
            {
                if (toreturn != null)
                {
                    return toreturn;
                }

                return base.InternalGetPixelFont(colStyle, fs, pd);
            }

            var tse = RetrieveDifferingTextStyle(colStyle, fs, pd);

            // No text style override: remember that and use the base font, which is never stored.
            if (tse.HasValue == false)
            {
                m_pixelFontCache[key] = null;
                toreturn = base.InternalGetPixelFont(colStyle, fs, pd);
                return toreturn;
            }

            // The derived font keeps the base family and size but uses the style mapped from the
            // column's text style, in pixels; e.g. a 12 px base font becomes a 12 px font with the
            // mapped style.
            var basefont = base.InternalGetPixelFont(colStyle, fs, pd);
            // When the base returns null nothing is cached, so the next call checks again.
            if (basefont != null)
            {
                var fstyle = (FontStyle)GridColumnHandler.GetFontStyleFromTextStyle(tse.Value);
                toreturn = new Font(basefont.FontFamily, basefont.Size, fstyle, GraphicsUnit.Pixel);
                m_pixelFontCache[key] = toreturn;
            }

            return toreturn;
        }

        /// <summary>
        /// Both caches hold disposable objects created by this class.
        /// </summary>
        public void ClearCache()
        {
            this.InvalidateDiffColorCache();
            this.ClearPixelFontCache();
        }

        /// <summary>
        /// Caches are dropped after every draw, so changed column styles show on the next paint;
        /// errors are traced and reported rather than rethrown, so the draw itself still completes.
        /// </summary>
        protected override void EndDraw(PaintArgs e)
        {
            base.EndDraw(e);

            try
            {
                ClearCache();
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex);
            }
        }

        /// <summary>
        /// Disposes every cached brush and drops the dictionary; InternalGetTextBrush creates a new
        /// one on the next call.
        /// </summary>
        protected void InvalidateDiffColorCache()
        {
            if (m_diffColorCache != null)
            {
                foreach (var b in m_diffColorCache.Values)
                {
                    if (b != null)
                    {
                        b.Dispose();
                    }
                }
            }
            m_diffColorCache = null;
        }

        /// <summary>
        /// Returns a new brush for the header or cell text colour, or null when the column style
        /// sets none; the cache takes ownership of the brush.
        /// </summary>
        private Brush RetrieveDifferingColor(ColumnStyle colStyle, FontStyles fs, PropertyDescriptor pd)
        {
            Color? color = null;

            if (fs == FontStyles.Header)
            {
                color = colStyle.HeaderTextColor;
            }
            else
            {
                color = colStyle.TextColor;
            }

            if (color.HasValue)
            {
                return new SolidBrush(color.Value);
            }

            return null;
        }
        /// <summary>
        /// Both keyed by font style and property descriptor; a null value means the base
        /// implementation applies.
        /// </summary>
        private Dictionary<Tuple<FontStyles, PropertyDescriptor>, Brush> m_diffColorCache;
        private Dictionary<Tuple<FontStyles, PropertyDescriptor>, Font> m_pixelFontCache;

        /// <summary>
        /// Same caching as InternalGetPixelFont: a null entry means use the base brush, which is
        /// never stored, so InvalidateDiffColorCache only disposes brushes created here.
        /// </summary>
        protected override Brush InternalGetTextBrush(ColumnStyle colStyle, FontStyles fs, PropertyDescriptor pd)
        {
            if (m_diffColorCache == null)
            {
                m_diffColorCache = new Dictionary<Tuple<FontStyles, PropertyDescriptor>, Brush>();
            }

            var key = new Tuple<FontStyles, PropertyDescriptor>(fs, pd);

            Brush toreturn = null;
            if (m_diffColorCache.TryGetValue(key, out toreturn))
            {
                if (toreturn != null)
                {
                    return toreturn;
                }

                return base.InternalGetTextBrush(colStyle, fs, pd);
            }

            toreturn = RetrieveDifferingColor(colStyle, fs, pd);
            if (toreturn == null)
            {
                m_diffColorCache[key] = null;
                toreturn = base.InternalGetTextBrush(colStyle, fs, pd);
            }
            else
            {
                m_diffColorCache[key] = toreturn;
            }

            return toreturn;
        }

        /// <summary>
        /// Alignment comes only from the column style's implicit text alignment; the descriptor is
        /// not used.
        /// </summary>
        protected override StringAlignment InternalGetStringAlignment(ColumnStyle colStyle, PropertyDescriptor pd)
        {
            return colStyle.TextAlignmentImplicit.ToStringAlignment();
        }

        protected override string GetObjectEditHints()
        {
            return WindowlessComponents_Resources.TableEditHint;
        }

        /// <summary>
        /// Sorts only when every descriptor is a ColumnPropertyDescriptor. Columns without an index
        /// are numbered after the highest existing one, in list order; e.g. indexes 0 and 3 plus
        /// two unindexed columns gives them 4 and 5. The indexes are written to the columns
        /// themselves.
        /// </summary>
        protected override void SortPropertyDescriptors(System.Collections.Generic.List<PropertyDescriptor> propertyDescriptors)
        {
            // Return das Original, sofern es keine Erweiterung aller PropertyDescriptors gibt. Z.B. Status wird unten extra angehängt.
            List<Column> colsWithoutIndex = new List<Column>();
            int maxIndex = 0;
            for (int i = 0; i < propertyDescriptors.Count; i++)
            {
                ColumnPropertyDescriptor pd = propertyDescriptors[i] as ColumnPropertyDescriptor;
                if (pd == null)
                {
                    // This return happens before any index has been assigned, so nothing is
                    // changed.
                    return;
                }
                int colIndex = pd.Column.GetColumnIndex();
                if (colIndex == -1)
                {
                    colsWithoutIndex.Add(pd.Column);
                }
                else
                {
                    maxIndex = Math.Max(maxIndex, colIndex);
                }
            }

            foreach (var col in colsWithoutIndex)
            {
                col.SetColumnIndex(++maxIndex);
            }

            propertyDescriptors.Sort(this.ComparePropDescriptors);
        }

        /// <summary>
        /// Orders by the GridColumnIndex extended property, which reads as 0 when absent; a
        /// negative index, including the -1 given to a first argument that is not a
        /// ColumnPropertyDescriptor, throws InvalidOperationException.
        /// </summary>
        private int ComparePropDescriptors(PropertyDescriptor pd1, PropertyDescriptor pd2)
        {
            ColumnPropertyDescriptor col1 = pd1 as ColumnPropertyDescriptor;
            ColumnPropertyDescriptor col2 = pd2 as ColumnPropertyDescriptor;
            int i1 = col1 == null ? -1 : col1.Column.ExtendedProperties["GridColumnIndex", 0];
            int i2 = col1 == null ? -1 : col2.Column.ExtendedProperties["GridColumnIndex", 0];

            if (i1 < 0 || i2 < 0)
            {
                throw new InvalidOperationException();
            }

            return i1.CompareTo(i2);
        }

        /// <summary>
        /// Editors keyed by column name that take precedence over the base lookup; WriteXml
        /// persists them by type name.
        /// </summary>
        private Dictionary<string, LTTypeEditor> m_customTypeEditor = new Dictionary<string, LTTypeEditor>();

        /// <summary>
        /// A null editor removes the entry. The base type-editor cache is cleared so the change
        /// takes effect on the next lookup.
        /// </summary>
        public void SetCustomTypeEditor(string columnName, LTTypeEditor te)
        {
            if (te == null)
            {
                m_customTypeEditor.Remove(columnName);
            }
            else
            {
                m_customTypeEditor[columnName] = te;
            }

            base.ClearTypeEditorCache();
        }

        /// <summary>
        /// Null when no editor is registered for the column name.
        /// </summary>
        public LTTypeEditor GetCustomTypeEditor(string columnName)
        {
            LTTypeEditor toreturn;
            if (m_customTypeEditor.TryGetValue(columnName, out toreturn))
            {
                return toreturn;
            }
            return null;
        }
        /// <summary>
        /// Also clears the base cache so the base editors apply again.
        /// </summary>
        public void ResetCustomTypeEditors()
        {
            m_customTypeEditor.Clear();
            base.ClearTypeEditorCache();
        }

        /// <summary>
        /// An editor registered under the descriptor's name wins; otherwise the base implementation
        /// decides.
        /// </summary>
        protected override LTTypeEditor GetTypeEditorFromPropertyDescriptor(PropertyDescriptor pd)
        {
            LTTypeEditor te = GetCustomTypeEditor(pd.Name);
            if (te != null)
            {
                return te;
            }


            return base.GetTypeEditorFromPropertyDescriptor(pd);
        }

        /// <summary>
        /// Only notifies subscribers; nothing in this class edits the filter itself.
        /// </summary>
        public event EventHandler EditFilterRequested;
        public void RaiseEditFilterRequested()
        {
            if (EditFilterRequested != null)
            {
                EditFilterRequested(this, EventArgs.Empty);
            }
        }

        /// <summary> 
        /// Filterausdruck für Tabellenelement verwenden.
        /// </summary>
        public bool FilterToReportAreaByKopplung { get; set; }
        /// <summary>
        /// Persisted as the GroupExclusive attribute; ReadXml sets it directly without raising a
        /// change.
        /// </summary>
        private string _GroupExclusive;
        /// <summary> 
        /// Die Tabelle wird nur angezeigt, wenn eine Tabelle dieser Gruppe angezeigt wird, und _GroupExclusive der aktuellen Tabelle auch
        /// dieser Gruppe entspricht.
        /// </summary>
        public string GroupExclusive
        {
            get { return _GroupExclusive; }
            // A RuntimeValue change is raised only when the value actually differs.
            set { var old = _GroupExclusive; _GroupExclusive = value;
                if (_GroupExclusive != old) { this.RaisePropertyChanged(ChangeCategory.RuntimeValue, "GroupExclusive", old, _GroupExclusive); } }
        }

        private string _GroupUniform;
        /// <summary> 
        /// Die Tabelle wird genau dann angezeigt, wenn _GroupUniform der aktuellen Tabelle auch
        /// dieser Gruppe entspricht. Wenn _GroupUniform=="a", _GroupExclusive==null und eine Tabelle mit
        /// _GroupExclusive=="b" angezeigt wird, dann wird "a" nicht angezeigt.
        /// </summary>
        public string GroupUniform
        {
            get { return _GroupUniform; }
            // A RuntimeValue change is raised only when the value actually differs.
            set { var old = _GroupUniform; _GroupUniform = value;
                if (_GroupUniform != old) { this.RaisePropertyChanged(ChangeCategory.RuntimeValue, "GroupUniform", old, _GroupUniform); } }
        }

        /// <summary>
        /// Sort read from XML, held until ApplyTempValuesToDataSource finds a bound list, then
        /// cleared.
        /// </summary>
        private string m_sortPropName;
        private ListSortDirection m_sortPropDirection;

		/// <summary>
		/// Writes attributes before the base class content and the child elements. The sort comes
		/// from the live bound list, not from the pending fields; custom type editors are stored as
		/// type names, and the wrapper is written last when one exists.
		/// </summary>
		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);

            if (this.BindingList != null && this.BindingList.SortProperty != null)
            {
                wh.WriteAttributeString("SortPropertyName", this.BindingList.SortProperty.Name);
                wh.WriteEnumValue("SortDirection", this.BindingList.SortDirection);
            }

			wh.WriteAttributeString("FilterExpression", this.FilterExpression);
			wh.WriteAttributeString("FilterToReportAreaByKopplung", this.FilterToReportAreaByKopplung);
			wh.WriteAttributeString("LastInnerDataSource", m_lastInnerDataSource);
            wh.WriteAttributeString("GroupExclusive", _GroupExclusive, null, false);
            wh.WriteAttributeString("GroupUniform", _GroupUniform, null, false);
            wh.WriteAttributeString("UseFilteredView", this._UseFilteredView);
			wh.WriteBaseClass(base.WriteXml);


            CustomTypeEditorDictionary dic = new CustomTypeEditorDictionary();
            foreach (var kv in this.m_customTypeEditor)
            {
                // Only the editor's type is stored, so ReadXml creates it again with a
                // parameterless constructor and no state of the editor is kept.
                dic[kv.Key] = XmlConvertDataType.ToString(kv.Value.GetType());
            }
            wh.Write("CustomTypeEditors", dic);

			if (m_wrapperDataSource != null)
			{
				wh.Write("WrapperTable", m_wrapperDataSource);
			}
		}

		/// <summary>
		/// Applies the pending sort and the current filter once both BindingList and TypedList
		/// exist; until then they stay pending for the next call. The sort name is cleared even
		/// when no property of that name is found, and filter errors are only traced here.
		/// </summary>
		private void ApplyTempValuesToDataSource()
		{
			if (this.BindingList == null || this.TypedList == null)
			{
				return;
			}

			if (this.m_sortPropName != null)
			{
                var pd = this.TypedList.GetItemProperties(null)[this.m_sortPropName];
                if (pd != null)
                {
                    this.BindingList.ApplySort(pd, this.m_sortPropDirection);
				}
				this.m_sortPropName = null;
			}

            try
            {
                SetFilterExpressionForDataSource();
            }
            catch (Exception e)
            {
                TraceHelper.TraceError(e);
            }
		}

		/// <summary>
		/// The pending sort is applied at once if a list is already bound, FilterExpression goes
		/// through its setter, and both group values bypass their setters so no change is raised.
		/// Custom type editors are collected while elements are read and created afterwards; types
		/// that fail to resolve or construct are skipped.
		/// </summary>
		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);

            this.m_sortPropName = rh.GetAttribute("SortPropertyName");
			this.m_sortPropDirection = rh.GetEnumValue<ListSortDirection>("SortDirection");
			this.ApplyTempValuesToDataSource();

			this.FilterExpression = rh.GetAttribute("FilterExpression");
			this.FilterToReportAreaByKopplung = rh.GetAttribute("FilterToReportAreaByKopplung", this.FilterToReportAreaByKopplung);
			m_lastInnerDataSource = rh.GetAttribute("LastInnerDataSource", m_lastInnerDataSource);

            // Reading expects a fresh element that has no group set yet.
            TraceHelper.Assert(this._GroupExclusive == null);
            _GroupExclusive = rh.GetAttribute("GroupExclusive", null);

            TraceHelper.Assert(this._GroupUniform == null);
            _GroupUniform = rh.GetAttribute("GroupUniform", null);

            // A missing attribute reads as false, not as the field's initial true.
            this._UseFilteredView = rh.GetAttribute("UseFilteredView", false);

            CustomTypeEditorDictionary dic = new CustomTypeEditorDictionary();
            rh.AddCustomHandler("CustomTypeEditors", dic.ReadXml);

            rh.ReadElements(base.ReadXml);

            foreach(var key in dic.Keys)
            {
                string type = dic[key];
                try
                {
                    var t = XmlConvertDataType.ToType(type);
                    m_customTypeEditor[key] = (LTTypeEditor)Activator.CreateInstance(t);
                }
                catch
                {
                }
            }

			// The current wrapper is passed to Read; only a non-null result replaces it.
			TableElementInternals.TableElementDataSource wrapperTable = rh.Read("WrapperTable", m_wrapperDataSource) as TableElementInternals.TableElementDataSource;
			if (wrapperTable != null)
			{
				m_wrapperDataSource = wrapperTable;
			}
		}

		/// <summary>
		/// Disposes the base first, then detaches the row-filter factory from the wrapper; setting
		/// OriginalDataSource to null removes the filtered-view subscription and unbinds the
		/// wrapper, and ClearCache disposes the cached fonts and brushes.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
            if (m_wrapperDataSource != null)
            {
                m_wrapperDataSource.CreateFilterRowFunc = null;
            }
            this.OriginalDataSource = null;
            this.CreateFilterRowFunc = null;
            this.ClearCache();
		}
	}
}
