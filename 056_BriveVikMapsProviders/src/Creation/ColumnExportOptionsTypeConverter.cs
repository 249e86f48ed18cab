/*
 * Maps ColumnExportOptions values to localized display texts.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Providers.Properties;

namespace BriveVik.Maps.Providers.Creation
{
	/// <summary>
	/// Zur Darstellung von Werten des aufzählbaren Typs ColumnExportOptions.
	/// </summary>
	public class ColumnExportOptionsTypeConverter : KlartextTypeConverter
	{
		#region ctor

		/// <summary>
		/// Values and their Resources texts are passed in matching order, three of each, so a new
		/// option needs an entry in both arrays.
		/// </summary>
		public ColumnExportOptionsTypeConverter()
			:	base
			(	new object[]{ColumnExportOptions.NameAndNumber, ColumnExportOptions.VisibleColumnsOnly, ColumnExportOptions.Full},
				new[]{Resources.ExportNameAndNumber, Resources.ExportVisibleColumnsOnly, Resources.ExportFull}
			)
		{
			
		}
		#endregion

	}
}
