namespace BriveVik.Drawing.Drawing2D
{
	public enum WrapMode
	{
		Tile,
		TileFlipX,
		TileFlipY,
	    TileFlipXY,
		Clamp,
		/// <summary>Kein Wert gewählt (z.B. keine Auswahl in einer Liste).</summary>
		NotSet = -1
	}
}
