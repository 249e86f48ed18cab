/*
 * Lists the ways table column widths are sized, starting from None = 0. Many aliases share a
 * value: Autofit and MaximumAndHeaders both equal AllCells, and ContentOnly equals
 * FirstCellsExceptHeader. Because of this, a switch or a stored number cannot tell which alias was
 * used.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Table
{
	public enum ColumnSizeModes
	{
	    None = 0,
		AllCells,
		AllCellsExceptHeader,
		FirstCells,
		FirstCellsExceptHeader,
		Headers,
		UserDefined,

		// Other names the callers use for the values above.
		Benutzerdefiniert = UserDefined,
		Autofit = AllCells,
		Autofit_Header = Headers,
		Autofit_NoHeader = AllCellsExceptHeader,
		Fixed = FirstCells,
		Fixed_NoHeader = FirstCellsExceptHeader,
		MaximumAndHeaders = AllCells,
		MaximumOnly = AllCellsExceptHeader,
		ContentOnly = FirstCellsExceptHeader,
		UserDefinedAndHeaders = UserDefined
	}
}
