/*
 * Two optional selection painters, one for the selected area and one for its boundary. Each has a
 * flag saying whether to use it and a draw method that takes DrawSelectionArgs.
 */
namespace BriveVik.Maps.Providers
{
	public interface ISelectionAreaBoundaryPainter
	{
		#region Interface ISelectionAreaBoundaryPainter

		bool UseDrawSelectionAreaBoundary { get; }
		void DrawSelectionAreaBoundary(DrawSelectionArgs e);

		#endregion Interface ISelectionAreaBoundaryPainter
	}

	public interface ISelectionAreaPainter
	{
		#region Interface ISelectionAreaPainter

		bool UseDrawSelection { get; }
		void DrawSelection(DrawSelectionArgs e);

		#endregion Interface ISelectionAreaPainter
	}
}
