namespace BriveVik.Maps.Providers.Creation
{
	/// <summary>
	/// How many columns are written when exporting.
	/// </summary>
	public enum ColumnExportOptions
	{
		NameAndNumber,
		Full,
		VisibleColumnsOnly,

		// Other names the callers use for the values above.
		None = NameAndNumber,
		All = Full,
		AllAdditionaData = Full,
		OnlyVisibleColumns = VisibleColumnsOnly
	}
}
