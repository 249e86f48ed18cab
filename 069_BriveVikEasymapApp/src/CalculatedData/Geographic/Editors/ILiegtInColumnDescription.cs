/*
 * Declares one method through which implementers return an editor description.
 */
namespace BriveVik.Easymap.App.CalculatedData.Geographic.Editors
{
	interface ILiegtInColumnDescription
	{
		string GetEditorDescription();
	}
}
