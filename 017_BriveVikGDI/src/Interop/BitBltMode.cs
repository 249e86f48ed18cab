namespace BriveVik.GDI.Interop
{
	/// <summary>
	/// Raster operations for HybridBitmap.BitBlt/StretchBlt; the values are the GDI ROP codes and
	/// are handed to GDI unchanged.
	/// </summary>
	public enum BitBltMode : uint
	{
		bSRCCOPY = 0x00CC0020,
		bSRCPAINT = 0x00EE0086,
		bSRCAND = 0x008800C6,
		bSRCINVERT = 0x00660046,
		bSRCERASE = 0x00440328,
		bNOTSRCCOPY = 0x00330008,
		bNOTSRCERASE = 0x001100A6,
		bMERGECOPY = 0x00C000CA,
		bMERGEPAINT = 0x00BB0226,
		bPATCOPY = 0x00F00021,
		bPATPAINT = 0x00FB0A09,
		bPATINVERT = 0x005A0049,
		bDSTINVERT = 0x00550009,
		bBLACKNESS = 0x00000042,
		bWHITENESS = 0x00FF0062,
	}
}
