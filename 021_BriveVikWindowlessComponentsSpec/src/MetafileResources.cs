/*
 * Declares an empty internal class with only a parameterless constructor.
 */
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special
{
	class MetafileResources
	{
		public MetafileResources ()
		{
		}
	}
}
