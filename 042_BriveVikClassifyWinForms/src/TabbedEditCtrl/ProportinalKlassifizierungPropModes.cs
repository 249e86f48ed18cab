/*
 * Two modes with explicit values: ProportionalSqrt is 3 and Proportional is 2.
 */
namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
	internal enum ProportinalKlassifizierungPropModes { ProportionalSqrt = 3, Proportional = 2 };
}
