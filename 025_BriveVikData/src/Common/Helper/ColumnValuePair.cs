/*
 * Pairs a column name with a value string; ToString gives "column=value" for UPDATE SET lists.
 */
namespace BriveVik.Data.Common.Helper
{
	public class ColumnValuePair
	{
		public string Column;

		public string Value;

		public ColumnValuePair(string column, string value)
		{
			this.Column = column;
			this.Value = value;
		}

		public override string ToString()
		{
			return this.Column + "=" + this.Value;
		}
	}
}
