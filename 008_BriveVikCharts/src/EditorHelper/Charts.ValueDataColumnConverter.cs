/*
 * Converts a size-column setting between stored column names and displayed captions. It offers
 * only the visible columns that the edited SizingPropertiesSurrogate's size-column property
 * exposes. Every method reads the column list afresh from the context, and with no context or a
 * different instance type that list is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;

namespace BriveVik.Charts.EditorHelper
{
	public class SizeValueDataColumnConverter : StringConverter
	{
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var columnNames = GetColumns(context).Select(_c => _c.Name).ToArray();
			return new StandardValuesCollection(columnNames);
		}

		/// <summary>
		/// Returning true means the editor accepts only the listed column names, not free text.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)

		{
			if (destinationType == typeof(string))
			{
				// Maps a name to its caption; a name with no matching column yields null, not the
				// name itself.
				var result = GetColumns(context).Where(_c => object.Equals(_c.Name, value)).Select(_cc => _cc.Caption).FirstOrDefault();
				return result;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{

			// Maps a caption back to its name; if two columns share a caption, the first one wins.
			var result = GetColumns(context).Where(_c => object.Equals(_c.Caption, value)).Select(_cc => _cc.Name).FirstOrDefault();
			return result;

		}

		ISizeColumnNameProperty GetSizeColumnNameProperty(ITypeDescriptorContext context)
		{
			var sizeSurrogate = context?.Instance as SizingPropertiesSurrogate;
			if (sizeSurrogate == null) return null;
			return sizeSurrogate.SizeColumnNameProperty;
		}

		IEnumerable<Column> GetColumns(ITypeDescriptorContext context)
		{
			var prop = GetSizeColumnNameProperty(context);

			if (prop != null)
			{
				return prop.AvailableVisibleColumns;
			}

			return Enumerable.Empty<Column>();
		}
	}
}
