/*
 * Extension methods that keep grid display settings for data columns in each column's
 * ExtendedProperties. These settings are display index, sorting, selection, sort flags, scaled
 * width, text style and the export-as-text flag. The methods also filter and order column
 * sequences and find columns or property descriptors from "[name;caption]" tag text. Other methods
 * wrap data source lookups by a single-column primary key and read row-state flags.
 * PropertyDescriptor overloads unwrap a ColumnPropertyDescriptor and pass its Column to the
 * matching Column overload; any other descriptor gets the default or a type-based answer. Each
 * getter reads the same property key its setter writes, so values round-trip through the column.
 */
using TriState = BriveVik.Data.Common.Columns.RowState.TriState;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Utilities;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Columns.RowState;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Data.Common.Linq;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing;
using T = System.Type;

namespace System
{
	public static class ExtensionMethods_Data_Common
	{
		#region Fields
		/// <summary>
		/// Key used by both the Column and the DataColumn overloads of ExportAsText; the flag is
		/// true when the key is present, whatever value is stored under it.
		/// </summary>
		private const string ExtendedProperty_ExportAsText = "ExportAsText";
		#endregion

		// ColumnPropertyDescriptor

		/// <summary>
		/// Returns the column index (the index of the display position of
		/// a column in a grid control) for a given column. 
		/// </summary>
		/// <param name="nDefault">The default value to return if the column
		/// has no explicitly set value.</param>
		public static int GetColumnIndex(this PropertyDescriptor pd, int nDefault = -1)
		{
			// Only column-backed descriptors carry extended properties; plain descriptors fall
			// back to nDefault.
			var cpd = pd as ColumnPropertyDescriptor;
            if (cpd == null) return nDefault;

            var ret = GetColumnIndex(cpd.Column, nDefault);
            return ret;
		}

		/// <summary>
		/// Returns the column index (the index of the display position of
		/// a column in a grid control) for a given column. 
		/// </summary>
		/// <param name="nDefault">The default value to return if the column
		/// has no explicitly set value.</param>
		public static int GetColumnIndex(this Column column, int nDefault = -1)
		{
			// Unlike the sorting and selection accessors below, a null column here gives the
			// default instead of throwing.
			if (column == null) return nDefault;

			// The two-argument indexer returns nDefault when no "GridColumnIndex" entry exists, so
			// columns that were never positioned report -1 unless the caller passes another
			// default.
			int ret = column.ExtendedProperties["GridColumnIndex", nDefault];
			return ret;
		}

		/// <summary>
		/// Sets the column index (the index od the display position of a column 
		/// in a grid control) for a given column.
		/// </summary>
		public static void SetColumnIndex(this Column column, int value)
		{
			if (column == null) return;

			column.ExtendedProperties["GridColumnIndex", -1] = value;
		}

		public static void SetAllowSorting(this Column column, bool value)
		{
			// The sorting, selection and sort-flag accessors throw ArgumentNullException on a null
			// column rather than returning a default.
			if (column == null) throw new System.ArgumentNullException("20170802: column");
			column.ExtendedProperties["GridAllowSorting", true] = value;
		}

		public static bool GetAllowSorting(this Column column, bool defaultValue = true)
		{
			if (column == null) throw new System.ArgumentNullException("20170802: column");
			return column.ExtendedProperties["GridAllowSorting", defaultValue];
		}

		public static void SetSelected(this Column column, bool value)
		{
			if (column == null) throw new System.ArgumentNullException("20170802: column");
			column.ExtendedProperties["GridSelected", true] = value;
		}

		public static bool GetSelected(this Column column, bool defaultValue = false)
		{
			if (column == null) throw new System.ArgumentNullException("20170802: column");
			return column.ExtendedProperties["GridSelected", defaultValue];
		}

		public static void SetSortFlags(this Column column, int value)
		{
			if (column == null) throw new System.ArgumentNullException("20170802: column");
			column.ExtendedProperties["GridSortFlags", 0] = value;
		}

		public static int GetSortFlags(this Column column, int defaultValue = 0)
		{
			if (column == null) throw new System.ArgumentNullException("20170802: column");
			return column.ExtendedProperties["GridSortFlags", defaultValue];
		}

		public static int GetDisplayWidth(this Column column,
												   float scaleFactor,
												   int defaultValue)
		{
			// The scale check comes before the null check, so a zero or negative scale throws even
			// when the column is null.
			if (scaleFactor <= 0) throw new ArgumentOutOfRangeException("scaleFactor");

			if (column == null) return defaultValue;

			int w = column.ExtendedProperties[
				"GridDisplayWidth", defaultValue];
			// The stored width is held unscaled; it is scaled only when a stored value was found.
			// Example: stored 100, scale 1.5, default 80 gives 150. If the stored value equals
			// defaultValue, that value comes back unscaled.
			if (w != defaultValue)
				w = (int)(w * scaleFactor);

			return w;
		}

		public static int GetDisplayWidth(this PropertyDescriptor pd,
												   float scaleFactor,
												   int defaultValue)
		{
			var cpd = pd as ColumnPropertyDescriptor;
			// Plain descriptors have no stored width and return defaultValue unscaled.
			if (cpd == null) return defaultValue;

			int ret = GetDisplayWidth(cpd.Column, scaleFactor, defaultValue);
			return ret;
		}

		public static void SetDisplayWidth(this Column column,
												   float scaleFactor,
												   int width)
		{
			if (scaleFactor <= 0) throw new ArgumentOutOfRangeException("scaleFactor");

			if (column == null) throw new System.ArgumentNullException("20170802: column");
			// Divides by the scale so that the stored value is independent of the display scale,
			// and truncates. Example: width 150 at scale 1.5 stores 100, and reading at scale 2
			// then gives 200. Width 100 at scale 1.5 stores 66.
			column.ExtendedProperties["GridDisplayWidth", 0] = (int)(width / scaleFactor);
		}

		public static BriveVik.Drawing.IImage GetIcon(this PropertyDescriptor pd,
															 IconProviderArgs args)
		{
			if (pd == null) return null;
			var cpd = pd as ColumnPropertyDescriptor;
			// Column-backed descriptors ask the column for its icon; other descriptors get an icon
			// chosen from their property type, with the string icon as the last fallback.
			if (cpd != null)
				return GetIcon(cpd.Column, args);

			return ColumnTypeImage(pd.PropertyType, args);
		}

		public static BriveVik.Drawing.IImage GetIcon(this Column column,
															 IconProviderArgs args)
		{
			if (column == null) return null;
			// The cast throws InvalidCastException if the column does not implement IIconProvider.
			return ((IIconProvider)column).GetIcon(args);
		}
		#region .
		public static IEnumerable<Column> ColumnsNotHidden(this IEnumerable<Column> columns)
		{
			// Removes only columns marked Hidden; columns with Visible false still pass, unlike
			// ColumnsVisible. The query is deferred and runs when enumerated.
			var cols = from c in columns
					   where !c.Hidden
					   select c;
			return cols;
		}

		public static IEnumerable<PropertyDescriptor> NotHidden(this IEnumerable<PropertyDescriptor> columns)
		{
			// Descriptors that are not column-backed cannot be hidden, so they are always yielded.
			foreach (PropertyDescriptor pd in columns)
			{
				var cpd = pd as ColumnPropertyDescriptor;
				if (cpd != null)
				{
					if (!cpd.Column.Hidden)
						yield return pd;
				}
				else
					yield return pd;
			}
		}

		public static IEnumerable<Column> ColumnsVisible(this IEnumerable<Column> columns)
		{
			// A column must be both not Hidden and Visible to pass.
			var cols = from c in columns
					   where !c.Hidden && c.Visible
					   select c;
			return cols;
		}

		public static IEnumerable<Column> ColumnsSorted(this IEnumerable<Column> columns)
		{
			// Unpositioned columns get the default index -1, so they sort before every positioned
			// column. LINQ orderby is stable, so columns with equal indexes keep their input
			// order.
			var cols = from c in columns
					   orderby GetColumnIndex(c)
					   select c;
			return cols;
		}

		public static IEnumerable<Column> ColumnsForUser(this IEnumerable<Column> columns)
		{
			// The 9999 default puts columns without a stored index after the positioned ones. Only
			// visible, non-hidden columns take part.
			var cols = from c in columns.ColumnsVisible()
					   orderby GetColumnIndex(c, 9999)
					   select c;
			return cols;
		}

		public static IEnumerable<PropertyDescriptor> PropertyDescriptors(this IEnumerable<Column> columns)
		{
			// Maps each column to its own PropertyDescriptor, in input order.
			var pds = from c in columns
					  select c.PropertyDescriptor;
			return pds;
		}
		#endregion

		public static string ToTag(this Column col)
		{
			if (col == null) return null;

			// Builds the "[name;caption]" form that FromTag and FromTagOrName below parse back.
			// Example: name "Id", caption "Key" gives "[Id;Key]".
			return string.Format("[{0};{1}]", col.Name, col.Caption);
		}

		public static string ToTag(this PropertyDescriptor pd)
		{
			if (pd == null) return null;

			return string.Format("[{0};{1}]", pd.Name, pd.DisplayName);
		}

		public static Tag ToTag(this string value)
		{
			if (string.IsNullOrEmpty(value)) return null;

			// Only the first tag parsed from the text is used; text with no parsable tag gives
			// null.
			var tag = Tag.ParseTags(value).FirstOrDefault();
			return tag;
		}

		public static string ToTagName(this string value)
		{
			var tag = value.ToTag();
			if (tag != null) return tag.Name;
			return null;
		}

		public static string ToTagCaption(this string value)
		{
			var tag = value.ToTag();
			if (tag != null) return tag.Caption;
			return null;
		}

		public static Column FromTag(this ColumnCollection cols, string tagText)
		{
			if (string.IsNullOrEmpty(tagText) || cols == null) return null;
			var tag = Tag.ParseTags(tagText).FirstOrDefault();
			if (tag == null) return null;

			// Lookup by name comes first. The caption is tried only when the name matches nothing
			// and the tag has a non-empty caption.
			var col = cols[tag.Name];
			if (col != null) return col;
			col = string.IsNullOrEmpty(tag.Caption) ? null : cols.FindByCaptionLocal(tag.Caption);
			return col;
		}

		public static Column FromTagOrName(this ColumnCollection cols, string tagText)
		{
			// Accepts either tag text or a bare name or caption. Text that does not parse as a tag
			// is used whole as the name.
			if (string.IsNullOrEmpty(tagText) || cols == null) return null;
			var tag = Tag.ParseTags(tagText).FirstOrDefault();
			var name = tag?.Name ?? tagText;
			var caption = tag?.Caption;

			// Matching runs in three steps: by name (the tag name, or the whole text), then by the
			// tag caption, then by treating the whole text as a caption. Example: plain text
			// "Amount" is tried first as a name and then as a caption.
			var col = cols[name];
			if (col != null) return col;
			col = string.IsNullOrEmpty(caption) ? null : cols.FindByCaptionLocal(caption);
			if (col == null) col = string.IsNullOrEmpty(tagText) ? null : cols.FindByCaptionLocal(tagText);
			return col;
		}

		public static PropertyDescriptor FromTag(this IEnumerable<PropertyDescriptor> props, string tagText)
		{
			if (string.IsNullOrEmpty(tagText) || props == null) return null;
			var tag = Tag.ParseTags(tagText).FirstOrDefault();
			if (tag == null) return null;

			// The name match uses exact, case-sensitive string equality. The caption match uses an
			// invariant-culture, case-insensitive comparison.
			var pd = props.Where(pd2 => pd2.Name == tag.Name).FirstOrDefault();
			if (pd != null) return pd;
			pd = props.Where(pd2 => string.Equals(pd2.DisplayName, tag.Caption, System.StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
			return pd;
		}

		public static PropertyDescriptor FromTagOrName(this IEnumerable<PropertyDescriptor> props, string tagText)
		{
			if (string.IsNullOrEmpty(tagText) || props == null) return null;
			var tag = Tag.ParseTags(tagText).FirstOrDefault();
			var name = tag?.Name ?? tagText;
			var caption = tag?.Caption;

			// Descriptors are matched by name first, and by caption only when the tag has a
			// non-empty caption. Plain text is not retried as a caption, unlike the
			// ColumnCollection overload.
			var pd = props.Where(pd2 => pd2.Name == name).FirstOrDefault();
			if (pd != null) return pd;
			if (string.IsNullOrEmpty(caption)) return null;
			pd = props.Where(pd2 => string.Equals(pd2.DisplayName, caption, System.StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
			return pd;
		}

		public static PropertyDescriptor FromTagOrName(this PropertyDescriptorCollection props, string tagText)
		{
			if (string.IsNullOrEmpty(tagText) || props == null) return null;
			var tag = Tag.ParseTags(tagText).FirstOrDefault();
			var name = tag?.Name ?? tagText;
			var caption = tag?.Caption;

			// Same order as the IEnumerable overload, but the caption comparison below uses ==, so
			// it is case-sensitive.
			var pd = props[name];
			if (pd != null) return pd;
			if (string.IsNullOrEmpty(caption)) return null;
			foreach (PropertyDescriptor pd2 in props)
				if (pd2.DisplayName == caption) return pd2;
			return null;
		}

		public static Column FromNameOrCaption(this ColumnCollection cols, string nameOrCaption)
		{
			if (string.IsNullOrEmpty(nameOrCaption) || cols == null) return null;
			// The text is tried as a name and then as a caption, with no tag parsing.
			var col = cols[nameOrCaption];
			if (col != null) return col;
			col = cols.FindByCaptionLocal(nameOrCaption);
			return col;
		}

		/// <summary>
		/// Null-tolerant accessor, handy in LINQ projections over sequences that may hold nulls.
		/// </summary>
		public static string ColumnName(this Column col)
		{
			if (col == null) return null;
			return col.Name;
		}

		public static string ColumnCaption(this Column col)
		{
			if (col == null) return null;
			return col.Caption;
		}

		public static IDataSource ToDataSource(this object list)
		{
			var ret = DataSourceBase.GetDataSourceFromObject(list);
			return ret;
		}

		public static IEnumerable<IDataSource> AsIDataSource(this System.Collections.IEnumerable items)
		{
			// Items that cannot be turned into a data source are skipped, so the result can be
			// shorter than the input.
			foreach (var item in items)
			{
				var ds = item.ToDataSource();
				if (ds != null) yield return ds;
			}
		}

		public static IDataSource ToDataSource(this object list, bool checkCanGetData)
		{
			var ds = DataSourceBase.GetDataSourceFromObject(list);
			if (ds == null) return null;
			var dsb = ds as DataSourceBase;
			// The CanGetData filter applies only to DataSourceBase instances; other IDataSource
			// implementations are returned without the check.
			if (dsb != null && checkCanGetData && !dsb.CanGetData) return null;
			return ds;
		}

        public static System.Collections.IList ToIList(this object list)
        {
            var ret = DataSourceBase.GetListFromObject(list);
            return ret;
        }

        public static ITypedList GetTypedList(this object list)
        {
            return BriveVik.Data.List.ListHelper.GetTypedList(list);
        }

        public static PropertyDescriptorCollection GetListColumns(this object list)
        {
            return BriveVik.Data.List.ListHelper.GetListColumns(list);
        }

        public static bool IsRowStateColumn(this Column col)
		{
			if (col == null) return false;
			// A column counts as a row-state column when its DataType matches RowState through
			// TypeHelpers.MatchType.
			return TypeHelpers.MatchType(col.DataType, typeof(RowState));
		}

		public static bool IsRowStateColumn(this PropertyDescriptor pd)
		{
			var cpd = pd as ColumnPropertyDescriptor;
			if (cpd == null) return false;
			return IsRowStateColumn(cpd.Column);
		}

		public static Column RowStateColumn(this ColumnCollection cols)
		{
			if (cols == null) return null;
			// The row-state column is found by its fixed name, not by its data type.
			return cols[BriveVik.Data.Common.Columns.RowState.RowStateColumn.RowStateColumnName];
		}

		/// <summary>
		/// This is the same as GetRowState(), only accepting the values of the 
		/// IDataRow.Info property.
		/// </summary>
		public static TriState RowStateValue(this ColumnCollection cols, object row, RowStateType type)
		{
			// A missing collection, row or row-state column reads as TriState.False rather than
			// throwing.
			if (cols == null || row == null) return TriState.False;

			var col = cols.RowStateColumn();
			if (col == null) return TriState.False;

			// The column's value for the row is cast to RowState. A null value passes the cast and
			// is turned into False by the RowState overload.
			RowState state = (RowState)col[row];
			return state.RowStateValue(type);
		}

		/// <summary>
		/// The selection state of the row (see <see cref="RowStateValue(ColumnCollection, object, RowStateType)"/>).
		/// </summary>
		public static TriState RowStateValue(this ColumnCollection cols, object row)
		{
			// Shortcut for the Select flag.
			return cols.RowStateValue(row, RowStateType.Select);
		}

		/// <summary>
		/// Accesses the individual state within a RowState instance.
		/// </summary>
		public static TriState RowStateValue(this RowState state, RowStateType type)
		{
			if (state == null) return TriState.False;

			// A state instance that holds no entry for the requested type reads as False.
			var rowState = state.GetRowState(type);
			if (rowState != null) return rowState.State;
			return TriState.False;
		}

		public static bool HasPrimaryKey(this IDataSource ds)
		{
			if (ds == null) return false;
			// Only single-column primary keys count. A composite key gives false here, and the
			// other key helpers return null for it.
			return ds.PrimaryKey != null && ds.PrimaryKey.Length == 1;
		}

		public static object GetRowForPrimaryKey(this IDataSource ds, object key)
		{
			if (ds == null || ds.PrimaryKey == null || ds.PrimaryKey.Length != 1) return null;
			var pkcn = ds.PrimaryKey[0];
			// Looks the key up through an index of type LTKeyComparerIndex on the key column. A
			// result of -1 or lower means no row was found.
			int idx = ds.Find(pkcn, typeof(LTKeyComparerIndex), key);
			if (idx > -1) return ds[idx];
			return null;
		}

		/// <summary>
		/// Returns the first column from the primary key.
		/// </summary>
		public static string GetKeyColumnName(this IDataSource ds)
		{
			// The same single-column rule as HasPrimaryKey, so composite keys return null rather
			// than their first part.
			if (ds == null || ds.PrimaryKey == null || ds.PrimaryKey.Length != 1) return null;
			var key = ds.PrimaryKey[0];
			return key;
		}

        /// <summary>
        /// Returns the first column from the primary key.
        /// </summary>
        public static Column GetKeyColumn(this IDataSource ds)
        {
            // GetKeyColumnName already handles a null ds, so ds.Columns is reached only when a key
            // name exists.
            var keyName = ds.GetKeyColumnName();
            if (string.IsNullOrEmpty(keyName)) return null;

            var col = ds.Columns[keyName];
            return col;
        }

        public static IEnumerable<object> FindAnyRowsByKey(this IDataSource ds, string keyColumnName, object key)
		{
			// Iterator method: the null checks run only once enumeration starts, and an unknown
			// column name yields an empty sequence.
			if (ds == null) yield break;
			var col = ds.Columns[keyColumnName];
			if (col == null) yield break;
			foreach (var mem in ds.FindAnyRowsByKey(col, key))
				yield return mem;
		}

		public static IEnumerable<object> FindAnyRowsByKey(this IDataSource ds, PropertyDescriptor keyColumn, object key)
		{
			if (ds == null) yield break;
			// FindAny returns the matching row indexes in ge.Values, each mapped back to its row.
			// A null result yields nothing.
			var ge = ds.FindAny(keyColumn, typeof(LTKeyComparerIndex), key);
			if (ge == null) yield break;
			foreach (int idx in ge.Values)
				yield return ds[idx];
		}

		public static BriveVik.Drawing.IImage ColumnTypeImage(this T t,
																	 IconProviderArgs args,
																	 bool useDefaultImage = true)
		{
			// Lookup order: an icon registered for the exact type, then the Brush icon for brush
			// types, then the Double icon for any numeric type, then the String icon if
			// useDefaultImage is set. Example: int with no icon of its own shows the Double icon.
			var ret = TypeIconProviders.GetTypeIcon(t, args);
            if (ret != null) return ret;

			if (TypeHelpers.MatchType(t, typeof(Brush)) || TypeHelpers.MatchType(t, typeof(EditableBrush)))
			{
                ret = TypeIconProviders.GetTypeIcon(typeof(Brush), args);
				return ret;
			}

			if (t.IsNumeric())
			{
				ret = TypeIconProviders.GetTypeIcon(typeof(System.Double), args);
				return ret;
			}

			if (useDefaultImage)
			{
				ret = TypeIconProviders.GetTypeIcon(typeof(System.String), args);
				return ret;
			}
			return null;
		}

		#region .
		public static ColumnStyle GetColumnStyle(this PropertyDescriptor pd)
		{
			var cpd = pd as ColumnPropertyDescriptor;
			if (cpd == null) return new ColumnStyle();

			var ret = cpd.Column.GetColumnStyle();
			return ret;
		}

		public static ColumnStyle GetColumnStyle(this Column column)
		{
			if (column == null) return new ColumnStyle();

			// Each style part is stored as a string property; an absent or empty entry leaves the
			// ColumnStyle default in place.
			ColumnStyle style = new ColumnStyle();

			var tcolor = column.ExtendedProperties[ColumnStyle.TextColorPropertyName];
			if (!string.IsNullOrEmpty(tcolor))
				style.TextColor = ColorRGBTypeConverter.ColorFromString(tcolor);

			var tstyle = column.ExtendedProperties[ColumnStyle.TextStylePropertyName];
			if (!string.IsNullOrEmpty(tstyle))
				style.TextStyle = (ColumnStyle.TextStyleEnum)System.Enum.Parse(typeof(ColumnStyle.TextStyleEnum), tstyle);

			var talign = column.ExtendedProperties[ColumnStyle.TextAlignmentPropertyName];
			if (!string.IsNullOrEmpty(talign))
				style.TextAlignmentExplicit = (ColumnStyle.TextAlignmentEnum)System.Enum.Parse(typeof(ColumnStyle.TextAlignmentEnum), talign);
			// Under Auto the effective alignment is derived: from the type converter's
			// FormatAlignment when it implements IFormatSetting, otherwise Right for numeric data
			// types and Left for the rest.
			if (style.TextAlignmentExplicit == ColumnStyle.TextAlignmentEnum.Auto)
			{
				var fmtSetting = column.TypeConverter as IFormatSetting;
				if (fmtSetting != null)
					style.TextAlignmentImplicit = fmtSetting.FormatAlignment.ToTextAlignment();
				else
					style.TextAlignmentImplicit = (column.DataType.IsNumeric()) ?
								ColumnStyle.TextAlignmentEnum.Right :
								ColumnStyle.TextAlignmentEnum.Left;
			}
			else
				style.TextAlignmentImplicit = style.TextAlignmentExplicit;

			var htcolor = column.ExtendedProperties[ColumnStyle.HeaderTextColorPropertyName];
			if (!string.IsNullOrEmpty(htcolor))
				style.HeaderTextColor = ColorRGBTypeConverter.ColorFromString(htcolor);

			var htstyle = column.ExtendedProperties[ColumnStyle.HeaderTextStylePropertyName];
			if (!string.IsNullOrEmpty(htstyle))
				style.HeaderTextStyle = (ColumnStyle.TextStyleEnum)System.Enum.Parse(typeof(ColumnStyle.TextStyleEnum), htstyle);

			var htalign = column.ExtendedProperties[ColumnStyle.HeaderTextAlignmentPropertyName];
			if (!string.IsNullOrEmpty(htalign))
				style.HeaderTextAlignmentExplicit = (ColumnStyle.TextAlignmentEnum)System.Enum.Parse(typeof(ColumnStyle.TextAlignmentEnum), htalign);
			else
				style.HeaderTextAlignmentExplicit = ColumnStyle.TextAlignmentEnum.Auto;

			return style;
		}

		public static void SetColumnStyle(this Column column, ColumnStyle st)
		{
			if (column == null) return;

			// Default values (no color, black, Normal, Auto) are removed instead of stored, so
			// GetColumnStyle rebuilds them from the missing entries. A null st clears all six
			// style keys.
			if (st == null ||
				st.TextColor == null ||
				st.TextColor == Color.Black)
				column.ExtendedProperties.Remove(ColumnStyle.TextColorPropertyName);
			else
				column.ExtendedProperties[ColumnStyle.TextColorPropertyName] = ColorRGBTypeConverter.ColorToString(st.TextColor.Value);

			if (st == null || st.TextStyle == ColumnStyle.TextStyleEnum.Normal)
				column.ExtendedProperties.Remove(ColumnStyle.TextStylePropertyName);
			else
				column.ExtendedProperties[ColumnStyle.TextStylePropertyName] = st.TextStyle.ToString();

			if (st == null || st.TextAlignmentExplicit == ColumnStyle.TextAlignmentEnum.Auto)
				column.ExtendedProperties.Remove(ColumnStyle.TextAlignmentPropertyName);
			else
				column.ExtendedProperties[ColumnStyle.TextAlignmentPropertyName] = st.TextAlignmentExplicit.ToString();

			if (st == null ||
				st.HeaderTextColor == null ||
				st.HeaderTextColor == Color.Black)
				column.ExtendedProperties.Remove(ColumnStyle.HeaderTextColorPropertyName);
			else
				column.ExtendedProperties[ColumnStyle.HeaderTextColorPropertyName] = ColorRGBTypeConverter.ColorToString(st.HeaderTextColor.Value);

			if (st == null || st.HeaderTextStyle == ColumnStyle.TextStyleEnum.Normal)
				column.ExtendedProperties.Remove(ColumnStyle.HeaderTextStylePropertyName);
			else
				column.ExtendedProperties[ColumnStyle.HeaderTextStylePropertyName] = st.HeaderTextStyle.ToString();

			if (st == null || st.HeaderTextAlignmentExplicit == ColumnStyle.TextAlignmentEnum.Auto)
				column.ExtendedProperties.Remove(ColumnStyle.HeaderTextAlignmentPropertyName);
			else
				column.ExtendedProperties[ColumnStyle.HeaderTextAlignmentPropertyName] = st.HeaderTextAlignmentExplicit.ToString();
		}

		public static ColumnStyle.TextAlignmentEnum ToTextAlignment(this FormatAlignment fa)
		{
			switch (fa)
			{
				case FormatAlignment.Left: return ColumnStyle.TextAlignmentEnum.Left;
				case FormatAlignment.Center: return ColumnStyle.TextAlignmentEnum.Center;
				case FormatAlignment.Right: return ColumnStyle.TextAlignmentEnum.Right;
			}
			// Any value not matched by a case falls back to Left.
			return ColumnStyle.TextAlignmentEnum.Left;
		}

		public static BriveVik.Drawing.StringAlignment ToStringAlignment(this ColumnStyle.TextAlignmentEnum ta)
		{
			switch (ta)
			{
				case ColumnStyle.TextAlignmentEnum.Left: return BriveVik.Drawing.StringAlignment.Near;
				case ColumnStyle.TextAlignmentEnum.Center: return BriveVik.Drawing.StringAlignment.Center;
				case ColumnStyle.TextAlignmentEnum.Right: return BriveVik.Drawing.StringAlignment.Far;
			}
			// Auto, or any other unmatched value, maps to Near.
			return BriveVik.Drawing.StringAlignment.Near;
		}

		public static FormatAlignment ToFormatAlignment(this ColumnStyle.TextAlignmentEnum ta)
		{
			switch (ta)
			{
				case ColumnStyle.TextAlignmentEnum.Left: return FormatAlignment.Left;
				case ColumnStyle.TextAlignmentEnum.Center: return FormatAlignment.Center;
				case ColumnStyle.TextAlignmentEnum.Right: return FormatAlignment.Right;
			}
			// Auto maps to Left here, the same as in ToTextAlignment.
			return FormatAlignment.Left;
		}
		#endregion

		public static bool ExportAsText(this BriveVik.Data.Common.Column col)
		{
			// The null-conditional chain makes a null column or property set read as false.
			if (col?.ExtendedProperties?.ContainsKey(ExtendedProperty_ExportAsText) == true) return true;
			return false;
		}

        public static void ExportAsText(this BriveVik.Data.Common.Column col, bool value)
        {
            if (col == null) throw new ArgumentNullException("Column");
            // False removes the key instead of storing "False", because the getter tests only for
            // the key's presence.
            if (value)
                col.ExtendedProperties[ExtendedProperty_ExportAsText] = value.ToString();
            else
                col.ExtendedProperties.Remove(ExtendedProperty_ExportAsText);
        }

        public static bool ExportAsText(this System.Data.DataColumn col)
        {
            // Same presence test on the System.Data PropertyCollection of a DataColumn.
            if (col?.ExtendedProperties?.ContainsKey(ExtendedProperty_ExportAsText) == true) return true;
            return false;
        }

        public static void ExportAsText(this System.Data.DataColumn col, bool value)
        {
            if (col == null) throw new ArgumentNullException("Column");
            if (value)
                col.ExtendedProperties[ExtendedProperty_ExportAsText] = value.ToString();
            else
                col.ExtendedProperties.Remove(ExtendedProperty_ExportAsText);
        }

        public static bool IsSpatialJoin(this Relation relation)
		{
			if (relation == null) return false;
			// The check uses exact type equality, so an index type derived from SpatialIndex does
			// not count. The join is spatial if either side uses SpatialIndex.
			return relation.LeftIndexType == typeof(SpatialIndex) ||
				relation.RightIndexType == typeof(SpatialIndex);
		}
	}
}
