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
		Invalid = 0xff,

		// Mixed GDI and GDI+ drawing, and extended GDI+ drawing, as the OGR wrapper offers them.
		MixedGdiGdiPlus = 3,
		GDIPlusEx = 4,

		// Other names for the same settings, as the OGR wrapper and the SHP layers spell them.
		Gdip = GdiPlus,
		Gdiplus_no_Alpha = GdiPlus,
		Legacy = Gdi,
		Gdiplus_and_Fallback = MixedGdiGdiPlus,
		All = GDIPlusEx,
		Unknown = Invalid
	}
}
