using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using BriveVik.Common.Collections;

namespace BriveVik.Data.Common.Views
{
    /// <summary>
    /// Helpers of the view items and the view editor: the data source behind an item's list, the
    /// filter criteria stored with the view's columns, and walking the tree of view items.
    /// </summary>
    public static class ViewHelper
    {
        /// <summary>
        /// Prefix of the extended properties holding a column's filter criteria: "Expr0", "Expr1", ...
        /// </summary>
        public const string FilterExpressionPropertyPrefix = "Expr";

        /// <summary>
        /// The IDataSource behind a list: the list itself, the list of a data source source, or
        /// of another list source; null for anything else.
        /// </summary>
        public static IDataSource ToIDataSource(this object dataSource)
        {
            if (dataSource == null)
                return null;
            if (dataSource is IDataSource)
                return (IDataSource)dataSource;
            if (dataSource is IDataSourceSource)
                return ((IDataSourceSource)dataSource).GetList();
            if (dataSource is IListSource)
                return ((IListSource)dataSource).GetList() as IDataSource;
            return null;
        }

        /// <summary>
        /// The criteria of a column, in row order (Expr0, Expr1, ...); an empty row stays empty.
        /// </summary>
        public static string[] GetFilterExpressionsFromProperties(PropertyBag properties)
        {
            if (properties == null)
                return new string[0];
            var rows = new SortedDictionary<int, string>();
            foreach (var kvp in properties)
            {
                int row;
                if (kvp.Key != null && kvp.Key.StartsWith(FilterExpressionPropertyPrefix, StringComparison.OrdinalIgnoreCase)
                    && int.TryParse(kvp.Key.Substring(FilterExpressionPropertyPrefix.Length), NumberStyles.Integer, CultureInfo.InvariantCulture, out row)
                    && row >= 0)
                {
                    rows[row] = kvp.Value;
                }
            }
            if (rows.Count == 0)
                return new string[0];
            var result = new string[rows.Keys.Max() + 1];
            foreach (var kvp in rows)
                result[kvp.Key] = kvp.Value;
            return result;
        }

        /// <summary>
        /// Stores the criteria of a column as Expr0, Expr1, ...; criteria stored before are removed.
        /// </summary>
        public static void ApplyFilterExpressionsToProperties(this PropertyBag properties, string[] filter)
        {
            if (properties == null)
                return;
            var old = properties.Select(kvp => kvp.Key)
                .Where(k => k != null && k.StartsWith(FilterExpressionPropertyPrefix, StringComparison.OrdinalIgnoreCase)
                    && k.Substring(FilterExpressionPropertyPrefix.Length).All(char.IsDigit) && k.Length > FilterExpressionPropertyPrefix.Length)
                .ToList();
            foreach (var key in old)
                properties.Remove(key);
            if (filter == null)
                return;
            for (int i = 0; i < filter.Length; i++)
            {
                if (!string.IsNullOrWhiteSpace(filter[i]))
                    properties[FilterExpressionPropertyPrefix + i.ToString(CultureInfo.InvariantCulture)] = filter[i];
            }
        }

        /// <summary>
        /// The filter of a view from the criteria of its columns, as in a query grid: the criteria
        /// of one row must all hold (and), any of the rows may hold (or). Null without criteria.
        /// </summary>
        public static string GenerateFilterExpressionFromColumns(IDataSource ds)
        {
            if (ds == null)
                return null;
            var rows = new SortedDictionary<int, List<string>>();
            foreach (Column col in ds.Columns)
            {
                var criteria = GetFilterExpressionsFromProperties(col.ExtendedProperties);
                for (int i = 0; i < criteria.Length; i++)
                {
                    if (string.IsNullOrWhiteSpace(criteria[i]))
                        continue;
                    List<string> row;
                    if (!rows.TryGetValue(i, out row))
                        rows[i] = row = new List<string>();
                    row.Add("(" + criteria[i] + ")");
                }
            }
            if (rows.Count == 0)
                return null;
            var terms = rows.Values.Select(r => r.Count == 1 ? r[0] : "(" + string.Join(" && ", r) + ")").ToList();
            return terms.Count == 1 ? terms[0] : string.Join(" || ", terms);
        }

        /// <summary>
        /// Every item below the view's root (root included) of type T that matches the predicate.
        /// </summary>
        public static IEnumerable<T> FindNodesOfType<T>(this IView view, Func<T, bool> predicate = null) where T : class, IViewItem
        {
            if (view == null || view.ViewItem == null)
                return Enumerable.Empty<T>();
            return Descendants(view.ViewItem).OfType<T>().Where(n => predicate == null || predicate(n)).ToList();
        }

        /// <summary>
        /// Adds the joins of the tree below item (item included), inner joins before outer ones.
        /// </summary>
        public static void FindJoinViewItems(this IViewItem item, List<JoinViewItem> joins)
        {
            if (item == null)
                return;
            foreach (var child in item.Children)
                FindJoinViewItems(child, joins);
            if (item is JoinViewItem)
                joins.Add((JoinViewItem)item);
        }

        /// <summary>
        /// The tables of the tree below item: the source items reached without passing through
        /// another source item.
        /// </summary>
        public static IEnumerable<SourceItem> SourceItems(this IViewItem item)
        {
            if (item == null)
                yield break;
            if (item is SourceItem)
            {
                yield return (SourceItem)item;
                yield break;
            }
            foreach (var child in item.Children)
                foreach (var src in SourceItems(child))
                    yield return src;
        }

        /// <summary>
        /// The table below the join that supplies the (joined) key column.
        /// </summary>
        public static SourceItem FindSourceItemWithKey(this JoinViewItem join, string keyColumnName)
        {
            if (join == null || string.IsNullOrEmpty(keyColumnName))
                return null;
            return join.FindSourceItemForColumn(keyColumnName);
        }

        private static IEnumerable<IViewItem> Descendants(IViewItem item)
        {
            yield return item;
            foreach (var child in item.Children)
            {
                if (child == null)
                    continue;
                foreach (var d in Descendants(child))
                    yield return d;
            }
        }
    }
}
