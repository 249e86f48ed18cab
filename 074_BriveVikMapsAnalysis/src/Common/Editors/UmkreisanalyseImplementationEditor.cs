/*
 * Settings editor for circle analyses, built on the classified-analysis editor. It shows sizes
 * with a converter that takes meters but displays kilometers, limits the allowed brush types, and
 * blanks the symbol column header on the color and border pages.
 */
using BriveVik.Classify;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Analysis.PropertyPages;

namespace BriveVik.Maps.Analysis.Common.Editors
{
   internal class UmkreisanalyseImplementationEditor : KlassifizierteAnalyseImplementationEditor
   {
      public UmkreisanalyseImplementationEditor(UmkreisanalyseImplementation sai) : base(sai)
      {
         SizeTypeConverter = new SizeFloatConverterMButShowKm();
         AllowedBrushTypes = BrushTypes.Irgendwas;   
      }

      static UmkreisanalyseImplementationEditor()
      {
         // Registering in the static constructor lets the property grid describe this editor type
         // before the first instance exists.
         LtPropertySpecTypeDescriptionProvider.Register(typeof(UmkreisanalyseImplementationEditor));
      }

      private UmkreisanalyseImplementation UmkreisanalyseImplementation
      {
         get
         {
            // Yields null if the base holds a different implementation type.
            return KlassifizierteAnalyseImplementation as UmkreisanalyseImplementation;
         }
      }
      protected override void OnPageKlassifizierungCreated(BriveVik.Maps.Analysis.PropertyPages.PageKlassifizierung pkl, EditedFeature ef)
      {
         base.OnPageKlassifizierungCreated(pkl, ef);
         // Runs after the base set-up. The symbol column header is cleared only on the color and
         // border pages.
         if (ef == EditedFeature.Colors || ef == EditedFeature.Border)
            pkl.EditCtrl.SetFeatureColumnHeader(EditedFeature.Symbole, null);
      }


     

   }
}
