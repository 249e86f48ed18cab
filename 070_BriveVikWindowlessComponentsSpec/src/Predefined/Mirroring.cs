/*
 * Makes the common graphics mirroring transformation available in this namespace without adding
 * members.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined
{
	public class Mirroring : BriveVik.Common.Graphics.Transformation.Mirroring
	{
	}
}
