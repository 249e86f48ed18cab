/*
 * Lists three zoom modes: fixed, automatic and size based.
 */
namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
  public enum ZoomModes
  {
    Fixed,
    Automatic,
    SizeBased
  }
}
