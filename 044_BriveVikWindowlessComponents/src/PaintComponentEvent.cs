/*
 * Paint progress stages, Start and End, then percent steps valued 1000 plus the percentage, so
 * Percent30 is 1030.
 */
namespace BriveVik.WindowlessComponents
{
	public enum PaintComponentEvent
	{
		Start = 0,
		End = 1,
		Percent0 = 1000,
		Percent10 = 1010,
		Percent20 = 1020,
		Percent30 = 1030,
		Percent40 = 1040,
		Percent50 = 1050,
		Percent60 = 1060,
		Percent70 = 1070,
		Percent80 = 1080,
		Percent90 = 1090,
		Percent100 = 1100,
	}
}
