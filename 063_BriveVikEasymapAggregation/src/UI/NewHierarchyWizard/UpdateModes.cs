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

		GeometricAssignment,

		/// <summary>
		/// Left to the wizard: the update page chooses the mode for the structure.
		/// </summary>
		Automatic
	}
}
