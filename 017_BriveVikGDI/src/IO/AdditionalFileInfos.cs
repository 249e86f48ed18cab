/*
 * Declares an empty public class that has no members.
 */
namespace BriveVik.GDI.IO
{
	public class AdditionalFileInfos
	{
	}
}
