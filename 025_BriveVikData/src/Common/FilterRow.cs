/*
 * Evaluates user-written filter and calculated-column expressions one row at a time. A compiled
 * delegate receives this object with Row set to the current row, and calls its members to read
 * cells, aggregate whole columns and test conditions. Column-wide results such as sums, thresholds
 * and correlations are computed once and stored in m_Cache under the column name and a function
 * key, so the following rows reuse them. Stateful helpers for full-text search, regular
 * expressions and ranking keep their state in the ExpressionContext passed in. The class also
 * rewrites column tags between internal and caption form, and builds filter text from a column, a
 * value and an operator.
 */
using RowState = BriveVik.Data.Common.Columns.RowState;
using Resources = BriveVik.Data.Common.Properties.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using System.Threading;

using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Comparison;
using BriveVik.Common.Conversion;
using BriveVik.Common.Threading;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Spatial;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Utilities;

using BriveVik.Data;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Aggregation.Statistics;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Expressions;
using BriveVik.Data.Common.Linq;
using BriveVik.Data.Common.Properties;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.Worker;
using BriveVik.Data.Common.Views.Editors;

namespace BriveVik.Data.Common
{
    /// <summary>
    /// Every cell read goes through whatever object Row holds at the moment, so a caller assigns
    /// Row before each delegate call. Cached aggregates are not tied to a row and stay in m_Cache
    /// until Dispose replaces the whole cache with null.
    /// </summary>
    [DefaultResourceClass("BriveVik.Data.Common.Scripting.Resources")]
    public class FilterRow : BaseScriptingContext, IDynamicDataSource, IScriptingRuntimeContext, IDisposable, IErrorProvider, IScriptingContextExpressionExecutor, IScriptingContextFilterExecutor
    {
        #region Properties

        /// <summary>
        /// Culture starts as the current culture and can be replaced later. The constructor accepts
        /// a null data source, but members that read m_DataSource.Columns need a non-null one.
        /// Columns.Reset(false) runs once, here, when a source is given.
        /// </summary>
        protected internal FilterRow(IDataSource dataSource)
        {
            Culture = CultureInfo.CurrentCulture;
            m_DataSource = dataSource;
            if(m_DataSource != null)
                m_DataSource.Columns.Reset(false);
        }

        /// <summary>
        /// Runs once, before the type is first used. It registers CommonBrushComparer for Brush so
        /// that DefaultComparer can order or equate brush values.
        /// </summary>
        static FilterRow()
        {
            BriveVik.Common.Comparison.DefaultComparer.AddComparer(typeof(Drawing.Brush), CommonBrushComparer.Instance);
        }

        /// <summary>
        /// The null check sits outside the try, so a missing delegate throws to the caller. Any
        /// exception raised while the expression runs is caught and stored in CurrentException, and
        /// a fallback value is returned.
        /// </summary>
        T IScriptingContextExpressionExecutor.ExecuteExpression<T>(Delegate lambdaExpressionDelegate)
        {
            if(lambdaExpressionDelegate == null)
                throw new ArgumentNullException("lambdaExpressionDelegate");
            // Both error fields are cleared before the run, so after the call they describe only
            // this evaluation and not an earlier row.
            this.CurrentException = null;
            this.CurrentError = null;
            try
            {
                return this.ExecuteExpressionDelegate<T>(lambdaExpressionDelegate);
            }
            catch(Exception ex)
            {
                this.CurrentException = ex;
                // The fallback depends on T. For object it is DBNull.Value, so the caller sees a
                // database null. For any other T it is default(T), e.g. null for double? or 0 for
                // int.
                return (typeof(T) == typeof(object) ? ((T)(object)System.DBNull.Value) : default(T));
            }
        }

        /// <summary>
        /// Overridable hook that runs the delegate. The delegate must be a Func&lt;FilterRow,
        /// T&gt;; any other delegate type fails the cast with InvalidCastException, which
        /// ExecuteExpression catches and stores.
        /// </summary>
        protected virtual T ExecuteExpressionDelegate<T>(Delegate lambdaExpressionDelegate)
        {
            return ((Func<FilterRow, T>)lambdaExpressionDelegate)(this);
        }

        /// <summary>
        /// Filter counterpart of ExecuteExpression. An exception inside the delegate is stored in
        /// CurrentException, and the row then counts as not matching.
        /// </summary>
        bool IScriptingContextFilterExecutor.ExecuteFilter(Delegate lambdaExpressionDelegate)
        {
            if(lambdaExpressionDelegate == null)
                throw new ArgumentNullException("lambdaExpressionDelegate");
            this.CurrentException = null;
            this.CurrentError = null;
            try
            {
                return this.ExecuteFilterDelegate(lambdaExpressionDelegate);
            }
            catch(Exception ex)
            {
                this.CurrentException = ex;
                return false;
            }
        }

        /// <summary>
        /// Overridable hook; the delegate must be a Func&lt;FilterRow, bool&gt;.
        /// </summary>
        protected virtual bool ExecuteFilterDelegate(Delegate lambdaExpressionDelegate)
        {
            return ((Func<FilterRow, bool>)lambdaExpressionDelegate)(this);
        }

        /// <summary>
        /// Used by ToColor(string) when parsing, and by ConvertFromString, which installs it as the
        /// thread culture while it converts.
        /// </summary>
        public CultureInfo Culture { get; set; }

        /// <summary>
        /// The current row object. Column indexers read cells from it, Rank passes it to the
        /// ranking worker, and the row-state properties look it up.
        /// </summary>
        public object Row { get; set; }

        public IDataSource DataSource => m_DataSource;

        public ColumnCollection Columns => DataSource.Columns;

        /// <summary>
        /// Returns the data source itself, typed as ITypedList.
        /// </summary>
        ITypedList IDynamicDataSource.TypedList => DataSource;

        public bool IsTestingExpression { get; set; }

        /// <summary>
        /// True only when the data source implements IDataSourceFilter and reports that it is
        /// calculating a filter right now. This switches aggregation to inner columns and makes
        /// Rank pick its separate filter worker.
        /// </summary>
        protected bool IsCalculatingFilter => m_DataSource is IDataSourceFilter dataSourceFilter && dataSourceFilter.IsCalculatingFilter;

        /// <summary>
        /// A handler already in the list, by Contains, is not added again. Every registered handler
        /// is disposed once in Dispose.
        /// </summary>
        protected void AddEventHandler(IDisposable handler)
        {
            if(this._EventHandlers.Contains(handler))
                return;
            this._EventHandlers.Add(handler);
        }

        /// <summary>
        /// The outer key is a column name; for CorPearson it is two names joined by a newline. The
        /// inner key is a function key such as "Sum" or "Top10". Null results are stored as well,
        /// so an aggregate that yields null is not computed again either.
        /// </summary>
        protected Dictionary<string, Dictionary<string, object>> m_Cache = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>
        /// A null column gives null. While the data source calculates a filter and the column has
        /// an InnerColumn, the aggregate reads that inner column instead of the column passed in.
        /// </summary>
        protected Column GetColumnForAggregation(Column col)
        {
            if(col == null)
                return null;
            if(IsCalculatingFilter && col.InnerColumn != null)
                return col.InnerColumn;
            return col;
        }


        /// <summary>
        /// A null column returns null without calling aggFunc. A null key skips the cache entirely.
        /// The cache is keyed by the Name of the column passed in, not by the column
        /// GetColumnForAggregation substitutes.
        /// </summary>
        private Nullable<T> CalcAggregate<T>(Column column, string key, Func<IEnumerable, Nullable<T>> aggFunc) where T : struct
        {
            if(column == null)
                return null;

            if(aggFunc == null)
                throw new ArgumentNullException("aggFunc");

            Nullable<T> ret;
            // Example: the first Sum(col) on row 1 enumerates the column and stores the result
            // under [col.Name]["Sum"]. Rows 2 to n get that stored value without enumerating the
            // column again.
            if(key != null && TryGetCache(column.Name, key, out ret))
                return ret;

            // The column is handed to aggFunc as an IEnumerable of its cell values, so the
            // aggregation functions enumerate it themselves.
            ret = aggFunc(GetColumnForAggregation(column));
            if(key != null)
                SetCache(column.Name, key, ret);
            return ret;
        }

        /// <summary>
        /// Reference-type twin of CalcAggregate, used by List and by the Top/Bottom thresholds. It
        /// follows the same null-column, null-key and caching rules.
        /// </summary>
        private T CalcAggregateVt<T>(Column column, string key, Func<IEnumerable, T> aggFunc) where T : class
        {
            if(column == null)
                return null;

            if(aggFunc == null)
                throw new ArgumentNullException("aggFunc");

            T ret;
            if(key != null && TryGetCache(column.Name, key, out ret))
                return ret;
            ret = aggFunc(GetColumnForAggregation(column));
            if(key != null)
                SetCache(column.Name, key, ret);
            return ret;
        }

        /// <summary>
        /// Needs both the column entry and the key to be present. The stored object is cast to T;
        /// each inner key is written only by one method with one result type, so the cast matches.
        /// A stored null comes back as a hit with val null.
        /// </summary>
        private bool TryGetCache<T>(string columnName, string key, out T val)
        {
            Dictionary<string, object> cache;
            object cachedValue;
            if(m_Cache.TryGetValue(columnName, out cache) && cache.TryGetValue(key, out cachedValue))
            {
                val = (T)cachedValue;
                return true;
            }
            val = default(T);
            return false;
        }

        /// <summary>
        /// Creates the inner dictionary for a column on first use. A value already stored under the
        /// same key is overwritten.
        /// </summary>
        private void SetCache<T>(string columnName, string key, T val)
        {
            Dictionary<string, object> cache;
            if(!m_Cache.TryGetValue(columnName, out cache))
            {
                cache = new Dictionary<string, object>();
                m_Cache.Add(columnName, cache);
            }
            cache[key] = val;
        }

        /// <summary>
        /// Converts only when the value's runtime type is primitive or generic. Example: an int
        /// minimum of 3 becomes 3.0. A string, decimal or DateTime minimum becomes null, as do null
        /// and DBNull.
        /// </summary>
        private static Nullable<T> ConvertResult<T>(object aggregateResult) where T : struct
        {
            if(aggregateResult != null && aggregateResult != System.DBNull.Value && (aggregateResult.GetType().IsPrimitive || aggregateResult.GetType().IsGenericType))
            {
                return new Nullable<T>((T)Convert.ChangeType(aggregateResult, typeof(T)));
            }
            return null;
        }

        /// <summary>
        /// Lazy iterator over m_Cache. It yields only column keys whose inner dictionary has at
        /// least one entry.
        /// </summary>
        private IEnumerable<string> CachedColumnNames()
        {
            foreach(KeyValuePair<string, Dictionary<string, object>> kvp in m_Cache)
            {
                if(kvp.Value.Count > 0)
                    yield return kvp.Key;
            }
        }


        #endregion

        #region Aggregation

        /// <summary>
        /// Column sum, cached under "Sum". The alias methods below forward to it, so all of them
        /// share one cache entry.
        /// </summary>
        [LTPropertyRes("F_Sum", "F_Sum_Description")]
        [CategoryRes("Cat_Aggregation")]
        [Syntax("Summe(«spalte»)"), SyntaxEn("Sum(«column»)")]
        [SyntaxParam("Summe({0})")]
        [SyntaxParamEn("Sum({0})")]
        public double? Sum(Column column)
        {
            return CalcAggregate<double>(column, "Sum", BriveVik.Data.Aggregation.Sum.CalcSum);
        }

        public double? Summe(Column column)
        {
            return Sum(column);
        }

        [LTPropertyRes("F_Count", "F_Count_Description")]
        [CategoryRes("Cat_Aggregation")]
        [Syntax("Anzahl(«spalte»)"), SyntaxEn("Count(«column»)")]
        [SyntaxParam("Anzahl({0})")]
        [SyntaxParamEn("Count({0})")]
        public int Count(Column column)
        {
            // CalcAggregate yields null for a null column; Count turns that into 0, so its result
            // is never null.
            int? ret = CalcAggregate<int>(column, "Count", enm => CountValues.CalcCountValues(enm));
            return ret == null ? 0 : ret.Value;
        }

        public int Anzahl(Column column)
        {
            return Count(column);
        }

        [LTPropertyRes("F_Avg", "F_Avg_Description")]
        [CategoryRes("Cat_Aggregation")]
        [Syntax("Durchschnitt(«spalte»)"), SyntaxEn("Avg(«column»)")]
        [SyntaxParam("Durchschnitt({0})")]
        [SyntaxParamEn("Avg({0})")]
        public double? Avg(Column column)
        {
            // Mean over the column, cached under "Avg". AboveAverage and BelowAverage reuse this
            // entry.
            return CalcAggregate<double>(column, "Avg", Average.CalcAvg);
        }

        public double? Durchschnitt(Column column)
        {
            return Avg(column);
        }

        /// <summary>
        /// Alias that forwards to Avg.
        /// </summary>
        public double? Ø(Column column)
        {
            return Avg(column);
        }

        [LTPropertyRes("F_Min2", "F_Min2_Description")]
        [CategoryRes("Cat_Aggregation")]
        [Syntax("Min(«spalte»)"), SyntaxEn("Min(«column»)")]
        [SyntaxParam("Min({0})")]
        [SyntaxParamEn("Min({0})")]
        public double? Min(Column column)
        {
            // The raw minimum goes through ConvertResult, so non-numeric minima such as text or
            // dates yield null instead of throwing.
            return CalcAggregate<double>(column, "Min", enm => ConvertResult<double>(Minimum.CalcMinimum(enm)));
        }

        [LTPropertyRes("F_Max2", "F_Max2_Description")]
        [CategoryRes("Cat_Aggregation")]
        [Syntax("Max(«spalte»)"), SyntaxEn("Max(«column»)")]
        [SyntaxParam("Max({0})")]
        [SyntaxParamEn("Max({0})")]
        public double? Max(Column column)
        {
            // Same conversion rules as Min; the result is cached under "Max".
            return CalcAggregate<double>(column, "Max", enm => ConvertResult<double>(Maximum.CalcMaximum(enm)));
        }

        [LTPropertyRes("F_Median", "F_Median_Description")]
        [CategoryRes("Cat_Aggregation")]
        [Syntax("Median(«spalte»)"), SyntaxEn("Median(«column»)")]
        [SyntaxParam("Median({0})")]
        [SyntaxParamEn("Median({0})")]
        public double? Median(Column column)
        {
            // Median over the column, made numeric by ConvertResult; a non-numeric median gives
            // null.
            return CalcAggregate<double>(column, "Median", enm => ConvertResult<double>(BriveVik.Data.Aggregation.Median.CalcMedian(enm)));
        }

        [LTPropertyRes("F_Mode", "F_Mode_Description")]
        [CategoryRes("Cat_Aggregation")]
        [Syntax("Modalwert(«spalte»)"), SyntaxEn("Mode(«column»)")]
        [SyntaxParam("Modalwert({0})")]
        [SyntaxParamEn("Mode({0})")]
        public double? Mode(Column column)
        {
            // The most frequent value, from Often.CalcOften, cached under "Mode"; a non-numeric
            // result gives null.
            return CalcAggregate<double>(column, "Mode", enm => ConvertResult<double>(Often.CalcOften(enm)));
        }

        public double? Modalwert(Column column)
        {
            return Mode(column);
        }

        [LTPropertyRes("F_First", "F_First_Description")]
        [CategoryRes("Cat_Aggregation")]
        [Syntax("ErsterWert(«spalte»)"), SyntaxEn("First(«column»)")]
        [SyntaxParam("ErsterWert({0})")]
        [SyntaxParamEn("First({0})")]
        public double? First(Column column)
        {
            // The first value, from First.CalcFirst, passed through ConvertResult and cached under
            // "First".
            return CalcAggregate<double>(column, "First", enm => ConvertResult<double>(BriveVik.Data.Aggregation.First.CalcFirst(enm)));
        }

        public double? ErsterWert(Column column)
        {
            return First(column);
        }

        [LTPropertyRes("F_Last", "F_Last_Description")]
        [CategoryRes("Cat_Aggregation")]
        [Syntax("LetzterWert(«spalte»)"), SyntaxEn("Last(«column»)")]
        [SyntaxParam("LetzterWert({0})")]
        [SyntaxParamEn("Last({0})")]
        public double? Last(Column column)
        {
            // The last value, from Last.CalcLast, passed through ConvertResult and cached under
            // "Last".
            return CalcAggregate<double>(column, "Last", enm => ConvertResult<double>(BriveVik.Data.Aggregation.Last.CalcLast(enm)));
        }

        public double? LetzterWert(Column column)
        {
            return Last(column);
        }

        // Maximal maxLen Zeichen zurückgeben, mit Auslassung gekenznet
        private static string CutString(string s, int maxLen)
        {
            // Example: with maxLen 1024, a 2000-character text becomes its first 1021 characters
            // plus "...", 1024 in total. Text of 1024 characters or fewer is returned unchanged.
            if(s == null)
                return null;
            return s.Length <= maxLen ? s : s.Substring(0, maxLen - 3) + "...";
        }

        [LTPropertyRes("F_List", "F_List_Description")]
        [CategoryRes("Cat_Aggregation")]
        [Syntax("Liste(«spalte»)"), SyntaxEn("List(«column»)")]
        [SyntaxParam("Liste({0})")]
        [SyntaxParamEn("List({0})")]
        public string List(Column column)
        {
            // The joined list is truncated before it is cached, so the cache holds the shortened
            // text and every row gets the same string.
            const int maxLen = 1024;
            // 1K Zeichen maximal
            return CalcAggregateVt<string>(column, "List", enm => CutString(Convert.ToString(SeparatedList.CalcSeparatedList(enm)), maxLen));
        }

        public string Liste(Column column)
        {
            return List(column);
        }
        #endregion

        #region Standard-Funktionen

        /// <summary>
        /// Parses the text with Culture. A result of Color.Empty gives null instead of a brush; any
        /// other color is wrapped in a new SolidBrush.
        /// </summary>
        public EditableBrush ToColor(string htmlColor)
        {
            var c = (Color)ColorConverter.StaticConvertFromString(null, htmlColor, Culture);
            if(c == Color.Empty)
                return null;
            return new SolidBrush(c);
        }

        /// <summary>
        /// The arguments are handed to Color.FromArgb in alpha, red, green, blue order.
        /// </summary>
        public EditableBrush ToColor(int a, int r, int g, int b)
        {
            return new SolidBrush(Color.FromArgb(a, r, g, b));
        }

        /// <summary>
        /// Same as the four-argument overload with alpha fixed at 255, i.e. fully opaque.
        /// </summary>
        public EditableBrush ToColor(int r, int g, int b)
        {
            return new SolidBrush(Color.FromArgb(255, r, g, b));
        }

        #endregion

        #region Bedingungen

        #region Muster

        public bool Wie(Column column, string pattern)
        {
            return Like(column, pattern);
        }

        /// <summary>
        /// A missing column records a "Like" error through SetError and does not match. Otherwise
        /// the pattern is tested against the cell's culture-formatted text, which is null for an
        /// empty cell.
        /// </summary>
        public bool Like(Column column, string pattern)
        {
            if(column == null)
            {
                SetError("Like", Resources.DieSpalteWurdeNichtGefunden);
                return false;
            }
            string ColVal = TextFormat(column);
            return base.Like(ColVal, pattern);
        }

        #endregion

        #region In

        /// <summary>
        /// An empty or null value list returns false before the cell is read. Otherwise the
        /// matching is done on the cell's display text by the base string overload.
        /// </summary>
        public bool In(Column column, string values)
        {
            if(column == null)
            {
                SetError("In", Resources.DieSpalteWurdeNichtGefunden);
                return false;
            }
            if(string.IsNullOrEmpty(values))
                return false;
            string colVal = TextFormat(column);
            return base.In(colVal, values);
        }

        /// <summary>
        /// Array form of the text In. A null array does not match; the elements are compared with
        /// the cell's display text.
        /// </summary>
        public bool In(Column column, params string[] values)
        {
            if(column == null)
            {
                SetError("In", Resources.DieSpalteWurdeNichtGefunden);
                return false;
            }
            if(values == null)
                return false;
            string colVal = TextFormat(column);
            return base.In(colVal, values);
        }

        /// <summary>
        /// Only int and double cells can match. A double cell is truncated by the int cast, so 2.7
        /// matches 2. Any other cell type, such as a string or long, returns false.
        /// </summary>
        public bool In(Column column, params int[] values)
        {
            if(column == null)
            {
                SetError("In", Resources.DieSpalteWurdeNichtGefunden);
                return false;
            }
            if(values == null)
                return false;
            object obj_colVal = GetObject(column);
            if(obj_colVal is int || obj_colVal is int?)
                return base.In((int?)obj_colVal, values);
            if(obj_colVal is double || obj_colVal is double?)
            {
                double? d = (double?)obj_colVal;
                return base.In(d == null ? (int?)null : (int?)d, values);
            }
            return false;
        }

        /// <summary>
        /// An int cell is widened to double before the comparison, so 3 matches 3.0. Cells that are
        /// neither int nor double do not match.
        /// </summary>
        public bool In(Column column, params double[] values)
        {
            if(column == null)
            {
                SetError("In", Resources.DieSpalteWurdeNichtGefunden);
                return false;
            }
            if(values == null)
                return false;
            object obj_colVal = GetObject(column);
            if(obj_colVal is double || obj_colVal is double?)
                return base.In((double?)obj_colVal, values);
            if(obj_colVal is int || obj_colVal is int?)
            {
                int? i = (int?)obj_colVal;
                return base.In(i == null ? (double?)null : (double?)i, values);
            }
            return false;
        }

        /// <summary>
        /// Passes the ExpressionContext on to base.In_Const together with the cell's display text.
        /// An empty pattern returns false before the cell is read.
        /// </summary>
        public bool In_Const(ExpressionContext context, Column column, string pattern)
        {
            if(column == null)
            {
                SetError("In", Resources.DieSpalteWurdeNichtGefunden);
                return false;
            }
            if(string.IsNullOrEmpty(pattern))
                return false;
            string colVal = TextFormat(column);
            return base.In_Const(context, colVal, pattern);
        }

        #endregion

        #region Text

        /// <summary>
        /// A missing column records the error under "TextContains"; otherwise the search runs over
        /// the cell's display text.
        /// </summary>
        public bool Contains(Column column, string searchFor)
        {
            if(column == null)
            {
                SetError("TextContains", Resources.DieSpalteWurdeNichtGefunden);
                return false;
            }
            string colVal = TextFormat(column);
            return base.Contains(colVal, searchFor);
        }

        public bool EnthältText(Column column, string searchFor)
        {
            return Contains(column, searchFor);
        }

        /// <summary>
        /// A null column makes GetObject return DBNull.Value, so IsNull is true for a column that
        /// does not exist as well as for an empty cell.
        /// </summary>
        public bool IsNull(Column column)
        {
            var v = GetObject(column);
            return v == null || v == System.DBNull.Value;
        }

        public bool IstNull(Column column)
        {
            return IsNull(column);
        }

        /// <summary>
        /// The raw cell value, or DBNull.Value for a null column, is handed to base.IsEmpty.
        /// </summary>
        public bool IsEmpty(Column col)
        {
            return base.IsEmpty(GetObject(col));
        }

        public bool IstLeer(Column col)
        {
            return IsEmpty(col);
        }

        /// <summary>
        /// The first call on a context creates a FullTextSearchContext and keeps it there. If the
        /// context already holds some other object, the search returns false. The result is true
        /// only when every search term occurs, ignoring case, in the display text of at least one
        /// of the given columns.
        /// </summary>
        public bool FullTextSearch(ExpressionContext context, string searchpattern, Column[] cols)
        {
            var ctx = context.Value as FullTextSearchContext;
            if(!context.HasValue)
            {
                context.HasValue = true;
                ctx = new FullTextSearchContext();
                context.Value = ctx;
            }
            if(ctx == null)
                return false;

            // Each entry pairs a term (Key) with a hit counter (Value). The counters are
            // incremented below and checked at the end.
            var spattern = ctx.GetSearchPattern(searchpattern);
            var vals = new string[cols.Length];

            // A term whose counter is already positive is skipped. Each column text is formatted
            // at most once per call and kept in vals. Example: terms "foo" and "bar" against
            // column texts "Foo bar" and "x" both hit the first column, so the result is true.
            foreach(var sp in spattern)
            {
                if(sp.Value > 0)
                    continue;
                for(int i = 0; i < cols.Length; i++)
                {
                    if(sp.Value > 0)
                        continue;
                    if(vals[i] == null)
                        vals[i] = TextFormat(cols[i]);
                    if(vals[i]?.IndexOf(sp.Key, StringComparison.InvariantCultureIgnoreCase) > -1)
                        sp.Value++;
                }
            }

            // With no terms at all, All returns true, so an empty search pattern matches every
            // row.
            return spattern.All(e => e.Value > 0);
        }

        #endregion

        #region Top

        [LTPropertyRes("F_Top", "F_Top_Description")]
        [CategoryRes("Cat_Condition")]
        [Syntax("Obere(«spalte», «anzahl»)"), SyntaxEn("Top(«column», «count»)")]
        [SyntaxParam("Obere({0}, 10)")]
        [SyntaxParamEn("Top({0}, 10)")]
        public bool Top(Column column, int numRows)
        {
            // A count of zero or less never matches.
            if(numRows <= 0)
                return false;

            // The threshold comes from Median.CalcMedian with a positive count and is cached per
            // count, e.g. under "Top10". Results that are not IComparable become null, and then no
            // row matches.
            IComparable agg = CalcAggregateVt<IComparable>(column, "Top" + numRows.ToString(), e =>
            {
                object val_agg = BriveVik.Data.Aggregation.Median.CalcMedian(e, numRows);
                return val_agg as IComparable;
            });

            if(agg == null)
                return false;

            object v = GetObject(column);
            if(v.IsNullOrDBNull())
                return false;
            // Compare(agg, v) <= 0 means the cell is greater than or equal to the threshold, so
            // values equal to the threshold are included.
            return DefaultComparer.Default.Compare(agg, v) <= 0;
        }

        public bool Obere(Column column, int numRows)
        {
            return Top(column, numRows);
        }

        #endregion

        #region Bottom

        [LTPropertyRes("F_Bottom", "F_Bottom_Description")]
        [CategoryRes("Cat_Condition")]
        [Syntax("Untere(«spalte», «anzahl»)"), SyntaxEn("Bottom(«column», «count»)")]
        [SyntaxParam("Untere({0}, 10)")]
        [SyntaxParamEn("Bottom({0}, 10)")]
        public bool Bottom(Column column, int numRows)
        {
            // Mirror of Top. The count is passed to CalcMedian negated, and the threshold is
            // cached under "Bottom" plus the count.
            if(numRows <= 0)
                return false;

            IComparable agg = CalcAggregateVt<IComparable>(column, "Bottom" + numRows.ToString(), e =>
            {
                object val_agg = BriveVik.Data.Aggregation.Median.CalcMedian(e, -numRows);
                return val_agg as IComparable;
            });

            if(agg == null)
                return false;

            object v = GetObject(column);
            if(v.IsNullOrDBNull())
                return false;
            // Compare(agg, v) >= 0 means the cell is less than or equal to the threshold.
            return DefaultComparer.Default.Compare(agg, v) >= 0;
        }

        public bool Untere(Column column, int numRows)
        {
            return Bottom(column, numRows);
        }

        #endregion

        #region TopPercent

        [LTPropertyRes("F_TopPercent", "F_TopPercent_Description")]
        [CategoryRes("Cat_Condition")]
        [Syntax("ObereProzent(«spalte», «prozent»)"), SyntaxEn("TopPercent(«column», «percent»)")]
        [SyntaxParam("ObereProzent({0}, 10)")]
        [SyntaxParamEn("TopPercent({0}, 10)")]
        public bool TopPercent(Column column, int percent)
        {
            // Percentages from 0 to 100 inclusive are accepted; anything else never matches. The
            // threshold is cached per percentage, e.g. under "TopPercent25".
            if(percent < 0 || percent > 100)
                return false;

            IComparable agg = CalcAggregateVt<IComparable>(column, "TopPercent" + percent.ToString(), e =>
            {
                object val_agg = BriveVik.Data.Aggregation.Median.CalcMedianPercent(e, percent);
                return val_agg as IComparable;
            });

            if(agg == null)
                return false;

            object v = GetObject(column);
            if(v.IsNullOrDBNull())
                return false;
            return DefaultComparer.Default.Compare(agg, v) <= 0;
        }

        public bool ObereProzent(Column column, int percent)
        {
            return TopPercent(column, percent);
        }

        #endregion

        #region BottomPercent

        [LTPropertyRes("F_BottomPercent", "F_BottomPercent_Description")]
        [CategoryRes("Cat_Condition")]
        [Syntax("UntereProzent(«spalte», «prozent»)"), SyntaxEn("BottomPercent(«column», «percent»)")]
        [SyntaxParam("UntereProzent({0}, 10)")]
        [SyntaxParamEn("BottomPercent({0}, 10)")]
        public bool BottomPercent(Column column, int percent)
        {
            // Same range rule as TopPercent. The percentage is negated for CalcMedianPercent, and
            // rows at or below the threshold match.
            if(percent < 0 || percent > 100)
                return false;

            IComparable agg = CalcAggregateVt<IComparable>(column, "BottomPercent" + percent.ToString(), e =>
            {
                object val_agg = BriveVik.Data.Aggregation.Median.CalcMedianPercent(e, -percent);
                return val_agg as IComparable;
            });

            if(agg == null)
                return false;

            object v = GetObject(column);
            if(v.IsNullOrDBNull())
                return false;
            return DefaultComparer.Default.Compare(agg, v) >= 0;
        }

        public bool UntereProzent(Column column, int percent)
        {
            return BottomPercent(column, percent);
        }

        #endregion

        #region AboveAverage

        [LTPropertyRes("F_AboveAverage", "F_AboveAverage_Description")]
        [CategoryRes("Cat_Condition")]
        [Syntax("ÜberDurchschnitt(«spalte»)"), SyntaxEn("AboveAverage(«column»)")]
        [SyntaxParam("ÜberDurchschnitt({0})")]
        [SyntaxParamEn("AboveAverage({0})")]
        public bool AboveAverage(Column column)
        {
            // Reuses the cached Avg value. The comparison is strict, so a cell exactly equal to
            // the average does not match. Empty cells never match.
            var avg = Avg(column);
            if(avg == null)
                return false;
            object v = GetObject(column);
            if(v.IsNullOrDBNull())
                return false;
            return DefaultComparer.Default.Compare(avg.Value, v) < 0;
        }

        public bool ÜberDurchschnitt(Column column)
        {
            return AboveAverage(column);
        }

        #endregion

        #region BelowAverage

        [LTPropertyRes("F_BelowAverage", "F_BelowAverage_Description")]
        [CategoryRes("Cat_Condition")]
        [Syntax("UnterDurchschnitt(«spalte»)"), SyntaxEn("BelowAverage(«column»)")]
        [SyntaxParam("UnterDurchschnitt({0})")]
        [SyntaxParamEn("BelowAverage({0})")]
        public bool BelowAverage(Column column)
        {
            // Strict counterpart of AboveAverage: the cell must be below the cached average.
            var avg = Avg(column);
            if(avg == null)
                return false;
            object v = GetObject(column);
            if(v.IsNullOrDBNull())
                return false;
            return DefaultComparer.Default.Compare(avg.Value, v) > 0;
        }

        public bool UnterDurchschnitt(Column column)
        {
            return BelowAverage(column);
        }

        #endregion

        #region Rank / Rang

        /// <summary>
        /// The short overloads rank in descending order with no group column.
        /// </summary>
        public double? Rank(ExpressionContext context, Column rankingColumn)
        {
            return Rank(context, rankingColumn, true, null);
        }

        public double? Rank(ExpressionContext context, Column rankingColumn, bool rankDescending)
        {
            return Rank(context, rankingColumn, rankDescending, null);
        }

        [LTPropertyRes("F_Rank", "F_Rank_Description")]
        [CategoryRes("Cat_Condition")]
        [Syntax("Rang(«rangSpalte»,«absteigenderRang»,«gruppierungsspalte»)"), SyntaxEn("Rank(«rankingColumn»,«rankDescending»,«groupColumn»)")]
        [SyntaxParam("Rang({0},true,«gruppierungsspalte»)")]
        [SyntaxParamEn("Rank({0},true,«groupColumn»)")]
        public double? Rank(ExpressionContext context, Column rankingColumn, bool rankDescending, Column groupColumn)
        {
            // The RankExpressionContext in the context is thrown away when the data source's
            // FilterExpression differs from the one it was built under, so ranks are computed
            // again after a filter change. Separate workers serve filter calculation and normal
            // evaluation, because they aggregate over different columns.
            if(rankingColumn == null)
                return null;
            var rankCtx = context.Value as RankExpressionContext;
            if(rankCtx == null || rankCtx.FilterExpression != this.DataSource.FilterExpression)
            {
                rankCtx = new RankExpressionContext();
                context.Value = rankCtx;
            }

            rankCtx.FilterExpression = this.DataSource.FilterExpression;
            var worker = this.IsCalculatingFilter ? rankCtx.WorkerFilter : rankCtx.Worker;
            // The ranking column, group column and direction are fixed when the worker is created.
            // Later calls that reuse the same context and worker keep those first settings.
            if(worker == null)
            {
                worker = new RankingWorker();
                worker.RankingColumn = GetColumnForAggregation(rankingColumn);
                worker.GroupColumn = GetColumnForAggregation(groupColumn);
                worker.RankDescending = rankDescending;
                if(this.IsCalculatingFilter)
                    rankCtx.WorkerFilter = worker;
                else
                    rankCtx.Worker = worker;
            }

            if(worker == null)
                return null;
            // A negative rank from the worker becomes null. Otherwise the integer rank is returned
            // as a double.
            int rank = worker.GetValue(this.Row);
            if(rank >= 0)
                return rank;
            return null;
        }

        /// <summary>
        /// Per-context ranking state: one worker for each evaluation mode, plus the filter text
        /// they were built under.
        /// </summary>
        private class RankExpressionContext
        {
            public RankingWorker WorkerFilter;
            public RankingWorker Worker;
            public string FilterExpression;
        }

        /// <summary>
        /// Alias overloads that forward to Rank with the same defaults.
        /// </summary>
        public double? Rang(ExpressionContext context, Column rankingColumn)
        {
            return Rank(context, rankingColumn, true, null);
        }

        public double? Rang(ExpressionContext context, Column rankingColumn, bool rankDescending)
        {
            return Rank(context, rankingColumn, rankDescending, null);
        }

        public double? Rang(ExpressionContext context, Column rankingColumn, bool rankDescending, Column groupColumn)
        {
            return Rank(context, rankingColumn, rankDescending, groupColumn);
        }

        #endregion

        #endregion


        #region Funktionen

        /// <summary>
        /// Culture-aware text through the column's TypeConverter, with Convert.ToString as the
        /// fallback. A null column reads as DBNull.Value, so it returns null before
        /// column.TypeConverter is touched.
        /// </summary>
        public string TextFormat(Column column)
        {
            object v = GetObject(column);
            if(v == null || v == System.DBNull.Value)
                return null;
            if(column.TypeConverter != null)
                return column.TypeConverter.ConvertToString(v);
            else
                return Convert.ToString(v);
        }

        /// <summary>
        /// Same culture-aware text as TextFormat. Format, below, uses the invariant form instead.
        /// </summary>
        public string CFormat(Column column)
        {
            return TextFormat(column);
        }

        /// <summary>
        /// Returns the culture-independent text, the form used in generated Format(...) filter
        /// expressions.
        /// </summary>
        public string Format(Column column)
        {
            return InvariantTextFormat(column);
        }

        /// <summary>
        /// Same as TextFormat, but converts with ConvertToInvariantString, so numbers and dates do
        /// not depend on the current culture.
        /// </summary>
        public string InvariantTextFormat(Column column)
        {
            object v = GetObject(column);
            if(v == null || v == System.DBNull.Value)
                return null;
            if(column.TypeConverter != null)
                return column.TypeConverter.ConvertToInvariantString(v);
            else
                return Convert.ToString(v);
        }

        /// <summary>
        /// Turns a literal typed for a column into an expression constant. Empty text becomes a
        /// null constant and string columns keep the text. The thread culture is set to Culture
        /// only for the conversion and restored in finally, even when a converter throws.
        /// </summary>
        public Expression ConvertFromString(Column referenceColumn, string value)
        {
            if(string.IsNullOrEmpty(value))
                return Expression.Constant(null);
            if(referenceColumn.DataType == typeof(string)) // nicht konvertieren ...
                return Expression.Constant(value);

            CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = this.Culture;

            try
            {
                object ret = null;
                // A BooleanConverter is first tried through BooleanFormatSetting. Any converter
                // that accepts strings is then tried, and its exceptions propagate. A null result
                // falls through to the primitive rules.
                if(referenceColumn.TypeConverter != null && referenceColumn.TypeConverter.CanConvertFrom(typeof(string)))
                {
                    if (referenceColumn.TypeConverter is BooleanConverter)
                    {
                        ret = BriveVik.Data.FormatSettings.BooleanFormatSetting.sConvertFromString(value);
                        if (ret != null)
                            return Expression.Constant(ret);
                    }
                    ret = referenceColumn.TypeConverter.ConvertFrom(value);
                    if (ret != null)
                        return Expression.Constant(ret);
                }

                // For primitive columns a text is tried as a boolean first, then parsed as a
                // double in Culture. Example: with a comma-decimal culture, "1,5" on an int column
                // becomes the double constant 1.5. Anything unparsed stays a string constant.
                if(referenceColumn.DataType.IsPrimitive)
                {
                    if(referenceColumn.DataType == typeof(bool))
                    {
                        ret = BriveVik.Data.FormatSettings.BooleanFormatSetting.sConvertFromString(value);
                        if (ret != null)
                            return Expression.Constant(ret);
                    }
                    double resd; // bei Zahlen kann immer geparst werden
                    if(double.TryParse(value, out resd))
                        return Expression.Constant(resd);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = currCulture;
            }
            return Expression.Constant(value);
        }

        /// <summary>
        /// Null and DBNull give null, and so does an empty string converted to any type other than
        /// string. Example: "" to int gives null, not 0. A failed LTConvert.TryChangeType also
        /// gives null.
        /// </summary>
        public object ConvertTo(object val, Type t)
        {
            if(val.IsNullOrDBNull())
                return null;
            if(object.Equals(val, string.Empty) && t != typeof(string))
                return null;
            bool ok;
            val = LTConvert.TryChangeType(val, t, out ok);
            if(!ok)
                return null;
            return val;
        }

        /// <summary>
        /// The column overloads below read the raw cell and pass it to the value overloads of the
        /// same name.
        /// </summary>
        public string CStr(Column col)
        {
            return CStr(GetObject(col));
        }

        public string CText(Column col)
        {
            return CStr(col);
        }

        public string Str(Column col)
        {
            return Str(GetObject(col));
        }

        public string Text(Column col)
        {
            return Str(col);
        }

        public double? CVal(Column col)
        {
            return CVal(GetObject(col));
        }

        public double? CWert(Column col)
        {
            return CVal(col);
        }

        public double? Val(Column col)
        {
            return Val(GetObject(col));
        }

        public double? Wert(Column col)
        {
            return Val(col);
        }

        #endregion

        #region Statistik & Zeichenfolgen
        #region Statistik

        [LTPropertyRes("F_Variance", "F_Variance_Description")]
        [CategoryRes("Cat_Statistics")]
        [Syntax("Varianz(«spalte»)"), SyntaxEn("Variance(«column»)")]
        [SyntaxParam("Varianz({0})")]
        [SyntaxParamEn("Variance({0})")]
        public double? Variance(Column column)
        {
            // Variance over the column, cached under "Variance".
            return CalcAggregate<double>(column, "Variance", BriveVik.Data.Aggregation.Statistics.Variance.CalcVariance);
        }

        public double? Varianz(Column column)
        {
            return Variance(column);
        }

        [LTPropertyRes("F_StandardDeviation", "F_StandardDeviation_Description")]
        [CategoryRes("Cat_Statistics")]
        [Syntax("Standardabweichung(«spalte»)"), SyntaxEn("StandardDeviation(«column»)")]
        [SyntaxParam("Standardabweichung({0})")]
        [SyntaxParamEn("StandardDeviation({0})")]
        public double? StandardDeviation(Column column)
        {
            // Cached under its own key, so it is computed separately from Variance.
            return CalcAggregate<double>(column, "StandardDeviation", BriveVik.Data.Aggregation.Statistics.Variance.CalcStandardDeviation);
        }

        public double? Standardabweichung(Column column)
        {
            return StandardDeviation(column);
        }

        public double? CorPearson(Column column1, Column column2)
        {
            Nullable<double> ret = null;
            // The two names are joined by a newline to make the cache key, so the order matters:
            // (a, b) and (b, a) are separate entries.
            string columnNames = column1.Name + "\n" + column2.Name;
            if(TryGetCache<Nullable<double>>(columnNames, "CorPearson", out ret))
                return ret;

            // Both columns go through GetColumnForAggregation, so while a filter is calculated the
            // correlation runs over their inner columns.
            ret = BriveVik.Data.Aggregation.Statistics.Correlation.CalcPearson(GetColumnForAggregation(column1), GetColumnForAggregation(column2));

            SetCache(columnNames, "CorPearson", ret);
            return ret;
        }

        #endregion
        #region Zeichenfolgen

        /// <summary>
        /// The text functions in this region format the cell with TextFormat, culture-aware, and
        /// pass the text to the string overload of the same operation. An empty cell therefore
        /// arrives there as null.
        /// </summary>
        public string Left(Column col, double? length)
        {
            return Left(TextFormat(col), length);
        }

        public string Links(Column col, double? length)
        {
            return base.Links(TextFormat(col), length);
        }

        public string Rechts(Column col, double? right)
        {
            return base.Rechts(TextFormat(col), right);
        }

        public string Right(Column col, double? right)
        {
            return Right(TextFormat(col), right);
        }

        public string Mid(Column col, double? start, double? length)
        {
            return Mid(TextFormat(col), start, length);
        }

        /// <summary>
        /// Alias that forwards to Mid.
        /// </summary>
        public string Teil(Column col, double? start, double? length)
        {
            return Mid(col, start, length);
        }

        /// <summary>
        /// searchFor is the first argument and the column the second, the reverse of the other
        /// column helpers.
        /// </summary>
        public int Find(string searchFor, Column col, double? start)
        {
            return Find(searchFor, TextFormat(col), start);
        }

        public int Finden(string searchFor, Column col, double? start)
        {
            return base.Finden(searchFor, TextFormat(col), start);
        }

        public string Replace(Column col, string find, string replaceWith)
        {
            return Replace(TextFormat(col), find, replaceWith);
        }

        public string Ersetzen(Column col, string find, string replaceWith)
        {
            return Replace(col, find, replaceWith);
        }

        public int Len(Column col)
        {
            return Len(TextFormat(col));
        }

        /// <summary>
        /// Alias that forwards to Len(Column).
        /// </summary>
        public int Länge(Column col)
        {
            return Len(col);
        }

        public string PadLeft(Column col, double? num)
        {
            return PadLeft(TextFormat(col), num);
        }

        /// <summary>
        /// Same padding as PadLeft, on the column's display text.
        /// </summary>
        public string LinksAuffüllen(Column col, double? num)
        {
            return PadLeft(TextFormat(col), num);
        }

        public string PadRight(Column col, double? num)
        {
            return PadRight(TextFormat(col), num);
        }

        public string RechtsAuffüllen(Column col, double? num)
        {
            return PadRight(TextFormat(col), num);
        }

        /// <summary>
        /// The Regex is built from the first call's pattern and kept in the context. Later calls on
        /// that context reuse it and ignore the expression argument. An empty pattern, empty input
        /// or null context gives false.
        /// </summary>
        public bool RegExIsMatch(ExpressionContext context, string expression, string input)
        {
            if(string.IsNullOrEmpty(expression) || string.IsNullOrEmpty(input) || context == null)
                return false;
            var regex = context.Value as Regex;
            if(regex == null && !context.HasValue)
            {
                context.HasValue = true;
                regex = new Regex(expression);
                context.Value = regex;
            }
            return regex.IsMatch(input);
        }

        /// <summary>
        /// Returns the text of the first match, or null when nothing matches or the input or
        /// pattern is empty. It uses the same per-context regex caching as RegExIsMatch.
        /// </summary>
        public string RegEx(ExpressionContext context, string expression, string input)
        {
            if(string.IsNullOrEmpty(expression) || string.IsNullOrEmpty(input) || context == null)
                return null;
            var regex = context.Value as Regex;
            if(regex == null && !context.HasValue)
            {
                context.HasValue = true;
                regex = new Regex(expression);
                context.Value = regex;
            }
            var match = regex.Match(input);
            if(match != null && match.Success)
                return match.Value;
            return null;
        }

        /// <summary>
        /// Empty input returns null, not an empty string. The regex is cached in the context in the
        /// same way, with its pattern fixed by the first call.
        /// </summary>
        public string RegExReplace(ExpressionContext context, string expression, string input, string replace)
        {
            if(string.IsNullOrEmpty(expression) || string.IsNullOrEmpty(input))
                return null;
            var regex = context.Value as Regex;
            if(regex == null && !context.HasValue)
            {
                context.HasValue = true;
                regex = new Regex(expression);
                context.Value = regex;
            }
            return regex.Replace(input, replace);
        }
        #endregion
        #endregion
        #region Funktionen
        #region Allgemeine Variablenfunktionen

        /// <summary>
        /// Looks the column up by name in the data source on every call and reads the cell of the
        /// current Row.
        /// </summary>
        public object GetObject(string ColumnName)
        {
            return m_DataSource.Columns[ColumnName][Row];
        }

        /// <summary>
        /// A null column reads as DBNull.Value instead of throwing, which the typed getters and
        /// IsNull rely on.
        /// </summary>
        public object GetObject(Column column)
        {
            if(column != null)
                return column[Row];
            return DBNull.Value;
        }

        public string GetString(string ColumnName)
        {
            return Convert.ToString(GetObject(ColumnName));
        }

        public string GetString(Column column)
        {
            return Convert.ToString(GetObject(column));
        }

        /// <summary>
        /// Null and DBNull give null. Other values go through Convert.ToInt32, which rounds a
        /// double to the nearest even integer: 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        public int? GetInt(string ColumnName)
        {
            object cellValue = GetObject(ColumnName);
            if(cellValue == DBNull.Value || cellValue == null)
                return null;
            return Convert.ToInt32(cellValue);
        }

        public int? GetInt(Column column)
        {
            object cellValue = GetObject(column);
            if(cellValue == DBNull.Value || cellValue == null)
                return null;
            return Convert.ToInt32(cellValue);
        }

        public double? GetDouble(string ColumnName)
        {
            object cellValue = GetObject(ColumnName);
            if(cellValue == DBNull.Value || cellValue == null)
                return null;
            return Convert.ToDouble(cellValue);
        }

        public double? GetDouble(Column column)
        {
            object cellValue = GetObject(column);
            if(cellValue == DBNull.Value || cellValue == null)
                return null;
            return Convert.ToDouble(cellValue);
        }

        /// <summary>
        /// Null and DBNull give null; other values go through Convert.ToBoolean.
        /// </summary>
        public bool? GetBoolean(string ColumnName)
        {
            object cellValue = GetObject(ColumnName);
            if(cellValue == DBNull.Value || cellValue == null)
                return null;
            return Convert.ToBoolean(cellValue);
        }

        public bool? GetBoolean(Column column)
        {
            object cellValue = GetObject(column);
            if(cellValue == DBNull.Value || cellValue == null)
                return null;
            return Convert.ToBoolean(cellValue);
        }

        /// <summary>
        /// Null and DBNull give null; other values go through Convert.ToDateTime.
        /// </summary>
        public DateTime? GetDateTime(Column column)
        {
            object cellValue = GetObject(column);
            if(cellValue == DBNull.Value || cellValue == null)
                return null;
            return Convert.ToDateTime(cellValue);
        }

        public DateTime? GetDateTime(string column)
        {
            object cellValue = GetObject(column);
            if(cellValue == DBNull.Value || cellValue == null)
                return null;
            return Convert.ToDateTime(cellValue);
        }

        /// <summary>
        /// Returns whatever the column collection's name indexer returns for the name.
        /// </summary>
        public Column GetColumn(string columnName)
        {
            return m_DataSource.Columns[columnName];
        }

        /// <summary>
        /// A Color goes through ColorRGBTypeConverter. An EditableBrush is checked before Brush and
        /// is first cast to Brush; both are then converted with m_BrushConverter. Any other value
        /// gives null.
        /// </summary>
        public string GetColor(Column column)
        {
            object cellValue = GetObject(column);
            if(cellValue == null || cellValue == DBNull.Value)
                return null;
            if(cellValue is Color)
                return ColorRGBTypeConverter.ColorToString((Color)cellValue);
            if(cellValue is EditableBrush)
                return m_BrushConverter.ConvertToString((Brush)(EditableBrush)cellValue);
            if(cellValue is Brush)
                return m_BrushConverter.ConvertToString((Brush)cellValue);

            return null;
        }

        /// <summary>
        /// The Value overloads turn a null into 0, or false for bool, so an expression can use a
        /// plain number or bool.
        /// </summary>
        public double Value(double? val)
        {
            if(val == null)
                return 0;
            return val.Value;
        }

        public bool Value(bool? val)
        {
            return val != null && val.Value;
        }

        public int Value(int? val)
        {
            if (val == null)
                return 0;
            return val.Value;
        }

        /// <summary>
        /// Static overload for uint: null gives 0.
        /// </summary>
        public static uint Value(uint? val)
        {
            if (val == null)
                return 0;
            return val.Value;
        }

        /// <summary>
        /// Returns the argument unchanged.
        /// </summary>
        public double? Nullable(double? val)
        {
            return val;
        }

        public bool? Nullable(bool? val)
        {
            return val;
        }

        public int? Nullable(int? val)
        {
            return val;
        }

        /// <summary>
        /// Unlike the other Nullable overloads, this one maps null to 0 and returns a plain uint.
        /// </summary>
        public static uint Nullable(uint? val)
        {
            if (val == null)
                return 0;
            return val.Value;
        }

        #region RowState

        /// <summary>
        /// Counts as selected when the row's Select state is True or Tri; the state is read from
        /// the column collection for the current Row.
        /// </summary>
        public bool Selected => m_DataSource.Columns.RowStateValue(Row, RowState.RowStateType.Select) is RowState.TriState.True or RowState.TriState.Tri;

        /// <summary>
        /// True when the row's Highlight state is True or Tri.
        /// </summary>
        public bool Highlight => m_DataSource.Columns.RowStateValue(Row, RowState.RowStateType.Highlight) is RowState.TriState.True or RowState.TriState.Tri;

        /// <summary>
        /// True when the row's Visible state is True or Tri.
        /// </summary>
        public bool Visible => m_DataSource.Columns.RowStateValue(Row, RowState.RowStateType.Visible) is RowState.TriState.True or RowState.TriState.Tri;

        /// <summary>
        /// True when the row's Modified state is True or Tri.
        /// </summary>
        public bool Modified => m_DataSource.Columns.RowStateValue(Row, RowState.RowStateType.Modified) is RowState.TriState.True or RowState.TriState.Tri;

        /// <summary>
        /// True when the row's Error state is True or Tri.
        /// </summary>
        public bool Error => m_DataSource.Columns.RowStateValue(Row, RowState.RowStateType.Error) is RowState.TriState.True or RowState.TriState.Tri;

        #endregion

        /// <summary>
        /// True only when the column has at least one cached entry under its own name. Entries
        /// CorPearson stores under a combined name do not count.
        /// </summary>
        public bool IsColumnCached(string columnName)
        {
            return CachedColumnNames().Where(cn => cn == columnName).FirstOrDefault() != null;
        }
        #endregion
        #endregion

        #region Ausdrücke parsen
        /// <summary>
        /// Empty text gives null. "∑(" is rewritten to "Sum(". Every tag must then resolve to a
        /// column, or the method throws. String replacement rewrites every occurrence of the same
        /// tag text at once.
        /// </summary>
        public string PatchExpressionForInternalRespresentation(string expression)
        {
            if(string.IsNullOrEmpty(expression))
                return null;
            var patchedExpression = expression;
            patchedExpression = patchedExpression.Replace("∑(", "Sum(");
            List<Tag> tags = null;
            // Variablen-Tags parsen
            tags = BriveVik.Data.Common.Linq.Tag.ParseTags(patchedExpression);

            foreach(var tag in tags)
            {
                // With throwOnError set to true, a tag whose column cannot be found aborts the
                // whole rewrite with an exception.
                PatchTagInternal(tag, true);
                patchedExpression = patchedExpression.Replace(tag.TagText, tag.ToString());
            }
            return patchedExpression;
        }

        public virtual string PatchExpressionForExternalRepresentation(string expression)
        {
            return PatchExpressionForExternalRepresentationStatic(expression, PatchTagExternal);
        }

        /// <summary>
        /// Replaces each tag with its caption-only form. The handler's result is ignored, so a tag
        /// is rewritten even when the handler could not resolve it.
        /// </summary>
        public static string PatchExpressionForExternalRepresentationStatic(string expression, Func<Tag, bool> tagHandler = null)
        {
            string patchedExpression = expression;
            List<Tag> tags = BriveVik.Data.Common.Linq.Tag.ParseTags(patchedExpression);
            foreach(var tag in tags)
            {
                if(tagHandler != null)
                    tagHandler(tag);
                patchedExpression = patchedExpression.Replace(tag.TagText, tag.ToStringCaptionOnly());
            }

            return patchedExpression;
        }

        /// <summary>
        /// Looks the tag up by name first, then by caption. On success the tag gets the column's
        /// real name and caption and the mode "GetColumn".
        /// </summary>
        protected virtual bool PatchTagInternal(Tag tag, bool throwOnError)
        {
            var c = m_DataSource.Columns[tag.Name];
            if(c == null)
                c = (Column)m_DataSource.Columns.FindByCaption(tag.Name);

            if(c != null)
            {
                tag.Name = c.Name;
                tag.Caption = c.Caption;
                tag.Mode = "GetColumn";
                return true;
            }
            else
            {
                if(throwOnError)
                    throw new Exception(string.Format(ViewEditorResources.ErrColumnNotInResultSet, tag.Caption));
                return false;
            }
        }

        /// <summary>
        /// Same lookup as PatchTagInternal, but it updates only the caption and never throws.
        /// </summary>
        protected virtual bool PatchTagExternal(Tag tag)
        {
            var c = m_DataSource.Columns[tag.Name];
            if(c == null)
                c = (Column)m_DataSource.Columns.FindByCaption(tag.Name);

            if(c != null)
            {
                tag.Caption = c.Caption;
                return true;
            }
            return false;
        }
        #endregion

        #region Lorem, Random

        /// <summary>
        /// Fixed placeholder text, the same on every call.
        /// </summary>
        public string Lorem
        {
            get { return "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum. Stet clita kasd gubergren, no sea takimata sanctus est Lorem ipsum dolor sit amet."; }
        }

        /// <summary>
        /// One generator, seeded once and shared by all instances.
        /// </summary>
        static Random _Rnd = new Random();

        /// <summary>
        /// Each read is true with probability one half.
        /// </summary>
        public bool RandomRow
        {
            get { return _Rnd.Next(2) == 1; }
        }

        /// <summary>
        /// Three random bytes formatted as two hex digits each. Example: 255, 0, 16 give "#FF0010".
        /// </summary>
        public string RandomColor
        {
            get
            {
                int red = _Rnd.Next(256);
                int green = _Rnd.Next(256);
                int blue = _Rnd.Next(256);
                return string.Format("#{0:X2}{1:X2}{2:X2}", red, green, blue);
            }
        }

        /// <summary>
        /// Returns a value from 0 to max - 1. Random.Next returns 0 for max 0 and throws
        /// ArgumentOutOfRangeException for a negative max.
        /// </summary>
        public int RandomInt(int max)
        {
            return _Rnd.Next(max);
        }

        public double Random
        {
            get { return _Rnd.NextDouble(); }
        }

        #endregion

        #region IDisposable-Empfehlungsmuster

        /// <summary>
        /// Handlers added through AddEventHandler; Dispose disposes them.
        /// </summary>
        List<IDisposable> _EventHandlers = new List<IDisposable>();
        /// <summary>
        /// Used by GetColor to turn brushes into text.
        /// </summary>
        protected BrushRGBTypeConverter m_BrushConverter = new BrushRGBTypeConverter();

        /// <summary>
        /// Drops the aggregate cache, clears the expression contexts, disposes and forgets every
        /// registered handler, then detaches the data source. After this, members that read the
        /// cache or the data source cannot be used.
        /// </summary>
        protected virtual void Dispose()
        {
            m_Cache = null;
            this.ClearExpressionContext();
            if(_EventHandlers != null)
            {
                foreach(var h in _EventHandlers)
                {
                    h.Dispose();
                }
                _EventHandlers.Clear();
                _EventHandlers = null;
            }
            m_DataSource = null;
        }

        void IDisposable.Dispose()
        {
            this.Dispose();
        }
        #endregion

        /// <summary>
        /// Maps a column's data type to the name of the accessor method that generated expressions
        /// call. The returned strings must stay equal to the method names in this class. uint maps
        /// to GetDouble, whose range holds every uint value, unlike Int32. Unknown types use
        /// TextFormat.
        /// </summary>
        protected internal virtual string GetFunctionNameForColumnValueType(Type dataType)
        {
            if(dataType == typeof(string))
                return "GetString";
            else if(dataType == typeof(int) || dataType == typeof(ushort) || dataType == typeof(short) || dataType == typeof(byte))
                return "GetInt";
            else if(dataType == typeof(double) || dataType == typeof(float) || dataType == typeof(uint))
                return "GetDouble";
            else if(dataType == typeof(bool))
                return "GetBoolean";
            else if(dataType == typeof(DateTime))
                return "GetDateTime";
            else if(TypeHelpers.MatchType(dataType, typeof(BriveVik.Drawing.Brush)) || TypeHelpers.MatchType(dataType, typeof(EditableBrush)) || TypeHelpers.MatchType(dataType, typeof(BriveVik.Drawing.Color)))
                return "GetColor";
            else
                return "TextFormat";
        }

        string IDynamicDataSource.GetFunctionNameForColumnValueType(Type dataType)
        {
            return this.GetFunctionNameForColumnValueType(dataType);
        }

        /// <summary>
        /// Set by the constructor and cleared by Dispose.
        /// </summary>
        protected IDataSource m_DataSource;

        #region Statische Hilfsfunktionen

        public static bool IsNumericType(Type t)
        {
            return LTComponentHelper.IsNumericType(t);
        }

        /// <summary>
        /// Doubles each quote so the text can sit inside a quoted literal; a"b becomes a""b. Null
        /// or empty text is returned as is.
        /// </summary>
        public static string EscapeStringLiteral(string text)
        {
            if(string.IsNullOrEmpty(text))
                return text;
            return text.Replace("\"", "\"\"");
        }

        #endregion

        #region Statische Expressions

        public static string GetFormattedExpressionText(Column col, object val, string op)
        {
            return GetFormattedExpressionText(col.PropertyDescriptor, val, op);
        }

        /// <summary>
        /// Builds filter text of the form [DisplayName] op value. Example on a numeric column: the
        /// string "12.5" with "=" gives [Price]=12.5. "abc" gives [Price]="abc", and a null value
        /// gives IsEmpty([Price])=true.
        /// </summary>
        public static string GetFormattedExpressionText(PropertyDescriptor col, object val, string op)
        {
            string colname = string.Format("[{0}]", col.DisplayName);
            if(IsNumericType(col.PropertyType))
            {
                if(val is bool)
                {
                    bool b = Convert.ToBoolean(val);
                    return string.Format("{0}{1}{2}", colname, op, b);
                }
                else
                {
                    // Set when a string value on a numeric column cannot be parsed as a number;
                    // the value is then written as a quoted literal.
                    bool convertToValue_Val = false;
                    if(val != null && val is string)
                    {
                        double d = 0;
                        if(LTConvert.TryToDouble(val, out d))
                        {
                            val = d;
                        }
                        else
                        {
                            convertToValue_Val = true;
                        }
                    }
                    string strVal = Convert.ToString(val, CultureInfo.InvariantCulture);
                    // Types with NumericTypeAttribute are compared through Format(...) when they
                    // have a converter. Without one, the column is wrapped in Val(...).
                    if(NumericTypeAttribute.HasNumericTypeAttribute(col.PropertyType))
                    {
                        if(col.Converter != null)
                        {
                            if(!(val is string))
                                strVal = col.Converter.ConvertToInvariantString(val);
                            if(!string.IsNullOrEmpty(strVal))
                            {
                                return string.Format("Format({0}){1}\"{2}\"", colname, op, EscapeStringLiteral(strVal));
                            }
                        }
                        else
                            colname = string.Format("Val({0})", colname);
                    }
                    else if(!(val is string) && val != null && col.Converter != null)
                    {
                        // Other numeric types with a converter use the Format(...) comparison only
                        // for "=", "<>" and "!=". Ordering operators such as "<" fall through and
                        // compare the plain number, e.g. [Price]<12.5.
                        if(op == "=" || op == "<>" || op == "!=")
                        {
                            strVal = col.Converter.ConvertToInvariantString(val);
                            return string.Format("Format({0}){1}\"{2}\"", colname, op, EscapeStringLiteral(strVal));
                        }
                    }
                    if(string.IsNullOrEmpty(strVal))
                    {
                        colname = string.Format("IsEmpty({0})", colname);
                        strVal = "true";
                    }
                    else if(convertToValue_Val)
                        strVal = "\"" + EscapeStringLiteral(strVal) + "\"";

                    return string.Format("{0}{1}{2}", colname, op, strVal);
                }
            }
            if(col.PropertyType == typeof(bool))
            {
                bool b = Convert.ToBoolean(val);
                return string.Format("{0}{1}{2}", colname, op, b);
            }
            else if(col.PropertyType == typeof(string))
            {
                // Example: the value O"Brien with "=" gives [Name]="O""Brien".
                string str = Convert.ToString(val);
                return string.Format("{0}{1}\"{2}\"", colname, op, EscapeStringLiteral(str));
            }
            else if(col.PropertyType == typeof(DateTime))
            {
                // A string value is used as given; other values are written in invariant form by
                // the converter and wrapped in IDateTime("...").
                string str = null;
                if(val is string)
                    str = Convert.ToString(val);
                else
                    str = col.Converter.ConvertToInvariantString(val);
                return string.Format("{0}{1}IDateTime(\"{2}\")", colname, op, EscapeStringLiteral(str));
            }
            else
            {
                // Other types compare the converter's invariant text inside Format(...) when a
                // converter exists, and Str(...) with Convert.ToString otherwise.
                string str = null;
                if(col.Converter != null)
                {
                    if(val is string)
                        str = Convert.ToString(val);
                    else
                        str = col.Converter.ConvertToInvariantString(val);
                    return string.Format("Format({0}){1}\"{2}\"", colname, op, EscapeStringLiteral(str));
                }
                str = Convert.ToString(val);
                return string.Format("Str({0}){1}\"{2}\"", colname, op, EscapeStringLiteral(str));
            }
        }

        #endregion


        #region Funktionen für GMaps.NET

        /// <summary>
        /// Reads the latitude from a LatLng cell or from text parsed by LatLngConverter. Any other
        /// value, including an empty cell, gives null.
        /// </summary>
        public double? Lat(Column column)
        {
            object value = GetObject(column);

            if(value is LatLng _)
                return ((LatLng)value).Lat;
            else if(value is string)
            {
                var ll = (LatLng)LatLngConverter.Default.ConvertFromString((string)value);
                return ll?.Lat;
            }
            else
                return null;
        }

        /// <summary>
        /// Same rules as Lat, but returns the Lon component.
        /// </summary>
        public double? Lng(Column column)
        {
            object value = GetObject(column);

            if(value is LatLng _)
                return ((LatLng)value).Lon;
            else if(value is string)
            {
                var ll = (LatLng)LatLngConverter.Default.ConvertFromString((string)value);
                return ll?.Lon;
            }
            else
                return null;
        }

        public double? Lon(Column column)
        {
            return Lng(column);
        }

        /// <summary>
        /// A value of a type derived from LatLng is copied into a plain LatLng. Every other value,
        /// including an exact LatLng, goes through Convert.ToString and is parsed back by
        /// LatLngConverter.
        /// </summary>
        public LatLng LatLng(Column column)
        {
            object value = GetObject(column);
            if(value is LatLng ll && ll.GetType() != typeof(LatLng))
            {
                return new LatLng()
                {
                    Lat = ll.Lat,
                    Lon = ll.Lon
                };
            }
            string s = Convert.ToString(value);
            return (LatLng)LatLngConverter.Default.ConvertFromString(s);
        }

        /// <summary>
        /// Reads both cells through GetDouble; if either is null or empty, the result is null.
        /// </summary>
        public LatLng LatLng(Column colLat, Column colLon)
        {
            var lat = GetDouble(colLat);
            var lon = GetDouble(colLon);
            if(lat != null && lon != null)
            {
                return new LatLng()
                {
                    Lat = (double)lat,
                    Lon = (double)lon
                };
            }
            else
                return null;
        }

        /// <summary>
        /// Builds a point only when both arguments are present; otherwise it returns null.
        /// </summary>
        public LatLng LatLng(double? lat, double? lon)
        {
            if(lat != null && lon != null)
            {
                return new LatLng
                {
                    Lat = (double)lat,
                    Lon = (double)lon
                };
            }
            else
                return null;
        }

        #endregion
    }
}
