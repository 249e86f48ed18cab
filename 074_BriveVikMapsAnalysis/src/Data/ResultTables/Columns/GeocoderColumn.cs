/*
 * Defines a read-only result column with settings and identity enabled, created either empty or
 * wrapping an existing inner column.
 */
using BriveVik.Data.Common;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
	internal class GeocoderColumn : Column
	{
		public GeocoderColumn()
		{
			HasSettings = true;
			HasIdentity = true;
			ReadOnly = true;
		} // GeocoderColumn

		public GeocoderColumn(Column innerColumn)
			: base(innerColumn)
		{
			HasSettings = true;
			HasIdentity = true;
			ReadOnly = true;
		} // GeocoderColumn
	} // class GeocoderColumn
} // namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
