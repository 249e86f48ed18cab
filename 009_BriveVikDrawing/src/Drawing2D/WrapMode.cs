namespace BriveVik.Drawing.Drawing2D
{
	public enum WrapMode
	{
		Tile,
		TileFlipX,
		TileFlipY,
	    TileFlipXY,
		Clamp
	}
}
