/*
 * Two enum converters turn the access mode of the district data table and of the assignment table
 * into display texts. Both map CreateCopy, CreateWrapper and DirectUse to the same three resource
 * texts. They hand every other value or target type to EnumConverter. Returning false from
 * GetStandardValuesSupported gives the grid no list of values to pick from.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using BriveVik.Easymap.Aggregation.Factories;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages
{
	/// <summary>
	/// Anzeigetext der Zugriffsart auf die Distriktdatentabelle (nur zur Information, nicht änderbar).
	/// </summary>
	internal class InformationalCreateSelectedPropertyStoreCopyOpsConverter : EnumConverter
	{
		public InformationalCreateSelectedPropertyStoreCopyOpsConverter()
			: base(typeof(CreateSelectedPropertyStoreCopyOps))
		{
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Only a conversion to string of a value of this enum is intercepted; a value that is
			// none of the three cases falls through to the base conversion.
			if (destinationType == typeof(string) && value is CreateSelectedPropertyStoreCopyOps)
			{
				switch ((CreateSelectedPropertyStoreCopyOps)value)
				{
					case CreateSelectedPropertyStoreCopyOps.CreateCopy:
						return PropertyPages_Resources.DatenzugriffKopie;
					case CreateSelectedPropertyStoreCopyOps.CreateWrapper:
						return PropertyPages_Resources.DatenzugriffVerknuepfung;
					case CreateSelectedPropertyStoreCopyOps.DirectUse:
						return PropertyPages_Resources.DatenzugriffDirekt;
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Without standard values the grid offers no selection list for this property.
			return false;
		}
	}

	/// <summary>
	/// Anzeigetext der Zugriffsart auf die Zuordnungstabelle (nur zur Information, nicht änderbar).
	/// </summary>
	internal class InformationalCreateSelectedRefTableCopyOpsConverter : EnumConverter
	{
		public InformationalCreateSelectedRefTableCopyOpsConverter()
			: base(typeof(CreateSelectedRefTableCopyOps))
		{
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Same mapping as the district data converter, for the assignment table's enum; other
			// values and target types go to the base.
			if (destinationType == typeof(string) && value is CreateSelectedRefTableCopyOps)
			{
				switch ((CreateSelectedRefTableCopyOps)value)
				{
					case CreateSelectedRefTableCopyOps.CreateCopy:
						return PropertyPages_Resources.DatenzugriffKopie;
					case CreateSelectedRefTableCopyOps.CreateWrapper:
						return PropertyPages_Resources.DatenzugriffVerknuepfung;
					case CreateSelectedRefTableCopyOps.DirectUse:
						return PropertyPages_Resources.DatenzugriffDirekt;
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
