/*
 * An immutable pair made of a fractional display zoom and an integer tile zoom. The one-argument
 * constructor uses the tile level for both.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
  public readonly struct Zoom
  {
    public Zoom(float display, int tile)
    {
      Display = display;
      Tile = tile;
    }
    public Zoom(int tile) : this(tile, tile)
    {
    }
    public float Display { get; }
    public int Tile { get; }
  }
}
