
namespace BriveVik.WindowlessComponents.Special.Special
{
	/// <summary>
	/// A special enumeration.
	/// </summary>
	public enum CursorType
	{
		/// <summary>
		/// Cursor shown for picking or for moving.
		/// </summary>
		Pick,
		Move
	}
}
