/*
 * Two modes, ExplizitSetzen and VerlaufAnpassen, with default values 0 and 1.
 */
namespace BriveVik.Classify.WinForms.UI
{
	public enum ColorChangeModes { ExplizitSetzen, VerlaufAnpassen }
}
