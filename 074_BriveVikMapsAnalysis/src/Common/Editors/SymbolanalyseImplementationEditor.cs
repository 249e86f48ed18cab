using BriveVik.Maps.Analysis.Common.Editors;

namespace BriveVik.Maps.Analysis.Common.Editors
{
   /// <summary>
   /// Adds nothing to the classified editor; it gives symbol analyses an editor type of their own
   /// that special symbol editors derive from.
   /// </summary>
   public class SymbolanalyseImplementationEditor : KlassifizierteAnalyseImplementationEditor
   {
      public SymbolanalyseImplementationEditor(SymbolanalyseImplementation sai) : base(sai)
      { }
   }
}
