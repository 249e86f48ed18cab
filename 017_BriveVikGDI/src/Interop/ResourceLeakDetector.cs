/*
 * Start resets a stored start count to zero, and End does nothing.
 */
namespace BriveVik.GDI.Interop
{
	public class ResourceLeakDetector
	{
		private 
			int _ResourcesAtStart = 0;


		public void Start()
		{
			_ResourcesAtStart = 0;
		}

		public void End(int assumedDiff)
		{
		}
	}
}
