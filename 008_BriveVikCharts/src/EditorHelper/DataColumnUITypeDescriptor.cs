/*
 * Fills a type description for a DataColumn from its caption and column name, and adds an icon for
 * its data type unless noImage is set. For any other object it returns false and leaves the
 * description untouched.
 */
using System.Data;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Columns;
using BriveVik.Drawing;

namespace BriveVik.Charts.EditorHelper
{
	public class DataColumnUITypeDescriptor : UITypeDescriptor
	{
		public static DataColumnUITypeDescriptor Instance = new DataColumnUITypeDescriptor();

		public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
		{
			var col = obj as DataColumn;
			if (col == null)
			{
				return false;
			}

			desc.Caption = col.Caption;
			desc.Name = col.ColumnName;

			if (!noImage)
			{
				desc.SetIconProvider(new ColumnTypeIconProvider(col.DataType), imageSize);

			}

			return true;
		}
	}
}
