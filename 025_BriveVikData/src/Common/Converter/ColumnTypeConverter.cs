using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace BriveVik.Data.Common.Converter
{
	/// <summary>
	/// Type converter for a property holding a column name: offers the columns of the data source
	/// as a list (shown by caption, stored by name). The data source comes from the edited object:
	/// a column's own data source, or the data source the object stands for. Derived converters
	/// choose another data source, filter the columns or add an entry for "no column" (null).
	/// </summary>
	public class ColumnTypeConverter : StringConverter
	{
		protected virtual DataSourceBase GetDataSourceFromContext(ITypeDescriptorContext context)
		{
			if (context == null || context.Instance == null)
				return null;
			var column = context.Instance as Column;
			if (column != null)
				return column.DataSource as DataSourceBase;
			try
			{
				return DataSourceBase.GetDataSourceFromObject(context.Instance) as DataSourceBase;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>Which columns are offered; visible ones by default.</summary>
		protected virtual bool ShowColumn(Column c)
		{
			return c != null && !c.Hidden;
		}

		/// <summary>Whether "no column" (null) is offered first.</summary>
		protected virtual bool AddNoneColumn
		{
			get { return false; }
		}

		protected virtual string GetNoneColumnCaption()
		{
			return "(keine)";
		}

		private IEnumerable<Column> GetColumns(ITypeDescriptorContext context)
		{
			var ds = GetDataSourceFromContext(context);
			if (ds == null)
				return Enumerable.Empty<Column>();
			return ds.Columns.Cast<Column>().Where(ShowColumn).ToList();
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var values = new List<string>();
			if (AddNoneColumn)
				values.Add(null);
			values.AddRange(GetColumns(context).Select(c => c.Name));
			return new StandardValuesCollection(values);
		}

		/// <summary>Name to caption; null to the "no column" caption.</summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				var name = value as string;
				if (string.IsNullOrEmpty(name))
					return AddNoneColumn ? GetNoneColumnCaption() : string.Empty;
				var column = GetColumns(context).FirstOrDefault(c => c.Name == name);
				return column != null ? column.Caption : name;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>Caption (or name) to name; the "no column" caption to null.</summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = value as string;
			if (text != null)
			{
				if (text.Length == 0 || (AddNoneColumn && text == GetNoneColumnCaption()))
					return null;
				var columns = GetColumns(context).ToList();
				var column = columns.FirstOrDefault(c => c.Caption == text) ?? columns.FirstOrDefault(c => c.Name == text);
				return column != null ? column.Name : text;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
