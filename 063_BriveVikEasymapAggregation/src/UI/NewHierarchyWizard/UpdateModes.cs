namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard
{
	/// <summary>
	/// Members are implicitly numbered; the three Merge modes must stay adjacent to keep grouping.
	/// </summary>
	internal enum UpdateModes
	{
		NewTable,

		MergeLeaveOld,
		MergeReplaceOld, 
		MergeUseBoth,

		PropertiesOnly,

		GeometricAssignment
	}
}
