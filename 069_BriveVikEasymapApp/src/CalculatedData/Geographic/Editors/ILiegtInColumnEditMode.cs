/*
 * Declares two parameterless calls, StartEdit and EndEdit, for implementers to provide.
 */
namespace BriveVik.Easymap.App.CalculatedData.Geographic.Editors
{
	interface ILiegtInColumnEditMode
	{
		void StartEdit();
		void EndEdit();
	}
}
