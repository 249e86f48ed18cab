/*
 * Supplies a column icon by passing DataType and the request arguments to ColumnTypeImage;
 * DataType may be changed after construction.
 */
namespace BriveVik.Data.Common.Columns
{
	using System;

	using BriveVik.Common.Graphics;
	using BriveVik.Drawing;

	public class ColumnTypeIconProvider : IIconProvider
	{
		public Type DataType { get; set; }

		public ColumnTypeIconProvider(Type dataType)
		{
			DataType = dataType;
		}

		public IImage GetIcon(IconProviderArgs args)
		{
			return ExtensionMethods_Data_Common.ColumnTypeImage(DataType, args, true);
		}
	}
}
