namespace BriveVik.WindowlessComponents.Special.Predefined.Table
{
	public enum ColumnSizeModes
	{
	    /// <summary>
	    /// None is 0, which is the value of a field that was never assigned.
	    /// </summary>
	    None = 0,
		AllCells,
		AllCellsExceptHeader,
		FirstCells,
		FirstCellsExceptHeader,
		Headers,
		UserDefined
	}
}
