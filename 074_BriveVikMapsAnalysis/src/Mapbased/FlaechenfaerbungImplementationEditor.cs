/*
 * Edits the area coloring's classification implementation stub and limits brush choices to the
 * internal brush types.
 */
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Common.Graphics;

namespace BriveVik.Maps.Analysis.Mapbased
{
  class FlaechenfaerbungImplementationEditor: KlassifizierteAnalyseImplementationEditor
  {
    public FlaechenfaerbungImplementationEditor(FlaechenfaerbungImplementationStub fi) : base(fi)
    {
      AllowedBrushTypes = BrushTypes.AllInternal;
    }
  }
}
