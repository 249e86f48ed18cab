namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers
{
	/// <summary>
	/// Elements are ordered either by key or by name.
	/// </summary>
	public enum ElementSortModes
	{
		SortByKey,
		SortByName,
		// Other names the callers use for the values above.
		NoSort = SortByKey,
		AlphabeticalOrder = SortByName
	}


}
