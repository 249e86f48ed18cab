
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
		Move,
		/// <summary>
		/// Cursor for the left mouse button (placing/picking); the same as <see cref="Pick"/>.
		/// </summary>
		LeftCursor = Pick
	}
}
