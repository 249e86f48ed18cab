/*
 * Settings editor for GraphanalyseImplementation that adds nothing to the classified-analysis
 * editor. All of its behavior comes from the base, built with the given implementation.
 */
using BriveVik.Classify;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Analysis.Common.Editors;

namespace BriveVik.Maps.Analysis.Common.Editors
{
   public class GraphanalyseImplementationEditor : KlassifizierteAnalyseImplementationEditor
   {
      public GraphanalyseImplementationEditor(GraphanalyseImplementation gai) : base(gai)
      { }
   }
}
