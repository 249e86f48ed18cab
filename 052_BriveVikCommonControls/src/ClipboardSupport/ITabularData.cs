namespace BriveVik.Common.Controls.ClipboardSupport
{
	/// <summary>
	/// Table of texts with column names, as copied to the clipboard.
	/// </summary>
	public interface ITabularData
		{
		int ColumnCount { get; }

		int RowCount { get; }

		string GetColumnName(int col);

		string GetValue(int row, int col);
		}
	}
