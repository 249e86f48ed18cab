/*
 * Maps an EMVisualStyle value to a color scheme. Klassisch uses the system colors, while Bunt and
 * any value without its own case fall back to the Bunt Office scheme.
 */
using BriveVik.Easymap.GlobalSettingsClasses;
using BriveVik.Theming;
using BriveVik.Theming.Defaults;

namespace BriveVik.Easymap.App.Theming.EMColorScheme
{
   public static class EMColorSchemeSelector
   {
      /// <summary>
      /// Each call creates a new scheme object, so separate callers never share one instance.
      /// </summary>
      public static IUIColorScheme GetColorScheme(EMVisualStyle vs)
      {
         switch (vs)
         {
            case EMVisualStyle.Weiss:
               return new OfficeWeissColorScheme();

            case EMVisualStyle.Dunkelgrau:
               return new OfficeDunkelColorScheme();

            case EMVisualStyle.Schwarz:
               return new OfficeSchwarzColorScheme();

            case EMVisualStyle.Klassisch:
               return new SystemColorScheme();

            case EMVisualStyle.Bunt:
            default:
               return new OfficeBuntColorScheme();
         }
      }
   }
}
