using BriveVik.Maps.Analysis.Common.Editors;

namespace BriveVik.Maps.Analysis.Common.Editors
{
   /// <summary>
   /// Adds nothing to the classified editor; it gives isoline analyses an editor type of their own.
   /// </summary>
   public class IsolinienanalyseImplementationEditor : KlassifizierteAnalyseImplementationEditor
   {
      public IsolinienanalyseImplementationEditor(IsolinienanalyseImplementation iai) : base(iai)
      { }
   }
}
