namespace BriveVik.Maps.Providers.Creation
{
	/// <summary>
	/// How many columns are written when exporting.
	/// </summary>
	public enum ColumnExportOptions
	{
		NameAndNumber,
		Full,
		VisibleColumnsOnly
	}
}
