namespace BriveVik.Classify.WinForms.UI
{
	/// <summary>
	/// How class occupancy is shown: none, number, bar, or bar with number together or apart.
	/// </summary>
	public enum ShowBelegungModes { None, ValueOnly, BarOnly, BarAndValueCombined, BarAndValueSeparated,
		// Further names the callers use.
		noshow = None, Gueltig = ValueOnly };
}
