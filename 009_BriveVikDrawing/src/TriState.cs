/*
 * A three-way flag stored in a short: false, true, or DontKnow when undecided.
 */
namespace BriveVik.Drawing
{
	public enum TriState: short
	{
		False = 0,
		True = 1,
		DontKnow = 2
	}
}
