/*
 * Holds a map view's name, its last preferred destination name and its background assignment mode.
 */
using BriveVik.Maps.Aggregation;
namespace BriveVik.Easymap.Aggregation.MouseModes {
  public class MapviewZuordnungsmodusState {
    public string MapViewName { get; set; }
    public string LastPreferredDestinationName { get; set; }
    public DistriktzuordnungMode BackgroundZuordnungsmodus { get; set; }
  }
}
