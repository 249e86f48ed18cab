/*
 * A plain property bag with no logic of its own: it groups a document, a structure component, a
 * file name, description and two category texts, and a dependent-structures flag; all but the flag
 * may be null.
 */
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Kartenformat.Creation
{
  public class SaveInformation
  {
    public EMDocument? Document { get; set; }
    public Easymap.Aggregation.Components.EMAggregationStructureComponent? Struktur { get; set; }
    public string? Filename { get; set; }
    public string? MapDescription { get; set; }
    public string? MapCategory { get; set; }
    public string? MapSubCategory { get; set; }
    public bool IncludeDependentStructures { get; set; }
  }
}
