/*
 * Byte codes naming drawing backends; 0xff marks an invalid or unmapped backend.
 */
namespace BriveVik.Drawing.Interop
{
	public enum DrawingTechnologies : byte
	{
		Gdi = 0,
		GdiPlus = 1,
		D2DSoftware = 2,
		D2DHardware = 0xfe,
		WriteThrough = 0xfd,
		Invalid = 0xff
	}
}
