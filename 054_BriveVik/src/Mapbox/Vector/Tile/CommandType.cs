namespace Mapbox.Vector.Tile
{
    /// <summary>
    /// Geometry command ids of the vector tile encoding (low 3 bits of a command integer).
    /// </summary>
    public enum CommandType
    {
        MoveTo = 1,
        LineTo = 2,
        ClosePath = 7
    }
}
