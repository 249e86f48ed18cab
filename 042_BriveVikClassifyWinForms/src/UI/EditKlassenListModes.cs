/*
 * Two modes, VonBis as 0 and Diskret as 1.
 */
namespace BriveVik.Classify.WinForms.UI
{
	public enum EditKlassenListModes { VonBis, Diskret }
}
