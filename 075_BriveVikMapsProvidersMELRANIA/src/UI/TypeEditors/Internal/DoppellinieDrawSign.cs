/*
 * Draws a horizontal preview line across the vertical middle of a rectangle. Value 0 gives a plain
 * 6 px black line; 1 and 2 give the same line with a 2 px or 4 px yellow core; other values draw
 * nothing.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors.Internal
{
    internal class DoppellinieDrawSign
  {
    private static Pen pen6B = new Pen(Color.Black, 6f);
    private static Pen pen4Y = new Pen(Color.Yellow, 4f);
    private static Pen pen2Y = new Pen(Color.Yellow, 2f);

    public static void Draw(IGraphics g, Rectangle rt, byte bt)
    {
      int y = rt.Top + rt.Height / 2;
      switch (bt)
      {
        case 0:
          g.DrawLine(pen6B, rt.Left, y, rt.Left + rt.Width, y);
          break;
        case 1:
          g.DrawLine(pen6B, rt.Left, y, rt.Left + rt.Width, y);
          g.DrawLine(pen2Y, rt.Left, y, rt.Left + rt.Width, y);
          break;
        case 2:
          g.DrawLine(pen6B, rt.Left, y, rt.Left + rt.Width, y);
          g.DrawLine(pen4Y, rt.Left, y, rt.Left + rt.Width, y);
          break;
      }
    }
  }

}
