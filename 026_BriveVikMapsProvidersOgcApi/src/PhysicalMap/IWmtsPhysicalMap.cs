/*
 * Exposes a physical map's WMTS settings through one read-only property.
 */
namespace BriveVik.Maps.Providers.OgcApi.PhysicalMap
{
  public interface IWmtsPhysicalMap
  {
    WmtsSettings WmtsSettings { get; }
  }
}
