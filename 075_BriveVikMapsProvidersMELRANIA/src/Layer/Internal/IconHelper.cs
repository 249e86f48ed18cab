/*
 * Chooses an icon colour adjusted to stand out against a background colour.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.MELRANIA.Layer.Internal
  {
  internal static class IconHelper
    {
    public static Color AutoInvert(Color? color, Color replaceIfNull, Color backColor)
      {
      // Only a supplied colour keeps its hue; the null fallback uses the default inversion
      // options.
      return color == null ? replaceIfNull.AutoInvert(backColor) : color.Value.AutoInvert(backColor, ColorExtensions.AutoInvertOptions.KeepHue);
      }
    }
  }
