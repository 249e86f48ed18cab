/*
 * Flags editor whose entries are taken from ChartLabellingModeTypeConverter.
 */
namespace BriveVik.Charts.Winforms
{
   using BriveVik.Common.Controls.TypeEditors;

   public class ChartLabellingModeEditor : FlagsKlartextEditor
   {
      public ChartLabellingModeEditor() : base(
         new ChartLabellingModeTypeConverter() )
      {
      }
   }
}
