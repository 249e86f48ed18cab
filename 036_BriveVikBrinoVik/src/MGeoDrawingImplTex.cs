/*
 * Lists the drawing back ends, each stored as a ushort; GDIplus is 3 and D2D_HARDWARE is 2.
 */
namespace BriveVik.BrinoVik
{
public enum MGeoDrawingImplTex : ushort
{
	GDI = 0,
	D2D_SOFTWARE = 1,
	GDIplus = 3,
	D2D_HARDWARE = 2
}
}
