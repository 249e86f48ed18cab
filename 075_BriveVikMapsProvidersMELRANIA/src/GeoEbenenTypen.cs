namespace BriveVik.Maps.Providers.MELRANIA
{
	/// <summary>
	/// Typen der MELRANIA-Ebenen, wie <see cref="BriveVik.BrinoVik.MGeoEbene.GetEbenentyp"/> sie liefert.
	/// </summary>
	public enum GeoEbenenTypen : ushort
	{
		Area = 1,
		Topo = 2,
		Decoration = 4
	}
}
