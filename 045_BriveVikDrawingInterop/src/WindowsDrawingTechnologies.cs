namespace BriveVik.Drawing.Interop
{
	/// <summary>
	/// Byte values match DrawingTechnologies for every shared name, and Invalid is 0xff in both.
	/// </summary>
	public enum WindowsDrawingTechnologies : byte
	{
		Gdi = 0,
		GdiPlus = 1,
		D2DSoftware = 2,
		D2DHardware = 0xfe,
		Invalid = 0xff
	}
}
