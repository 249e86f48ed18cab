/*
 * Holds the application-wide main and text colors as settable static properties. Each starts from
 * a private default, so code can override the branding at run time while the defaults stay as they
 * are.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Theming;
using BriveVik.Theming.Defaults;
using BriveVik.Theming.Winforms;

namespace BriveVik.Easymap.App.Theming.EMColorScheme
{
   public static class EMBranding
   {
      private static System.Drawing.Color _DefaultMainColor = System.Drawing.Color.FromArgb(159, 9, 29);
      public static System.Drawing.Color MainColor { get; set; } = _DefaultMainColor;

      private static System.Drawing.Color _DefaultTextColor = System.Drawing.Color.White;
      public static System.Drawing.Color TextColor { get; set; } = _DefaultTextColor;
   }
}
