using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Maps.Layout.Styles.Special
{
   /// <summary>
   /// Default look of selected (marked) map elements: a diagonal hatch over the element, so the
   /// element's own colour stays visible beneath it.
   /// </summary>
   public static class DefaultSelectionStyle
   {
      private static readonly Brush s_defaultBrush =
         new HatchBrush(HatchStyle.DarkUpwardDiagonal, Color.FromArgb(160, 0, 0, 0), Color.FromArgb(60, 255, 255, 255));

      /// <summary>
      /// Shared brush; callers must not dispose or change it.
      /// </summary>
      public static Brush DefaultBrush
      {
         get { return s_defaultBrush; }
      }
   }
}
