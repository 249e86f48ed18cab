/*
 * Declares an empty, non-static class with no members inside the System.Drawing namespace.
 */
namespace System.Drawing
{	
	public class PointFExtensions
	{
	}
}
