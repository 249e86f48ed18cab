namespace BriveVik.GDI.Interop
{
	/// <summary>
	/// Declares no members.
	/// </summary>
	public class FileShortcut
	{
	}
}
