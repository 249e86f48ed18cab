/*
 * Paints a half-size modifier icon into the lower-left corner of a bitmap icon. AddStrukturBitmaps
 * gets that icon from the structure if it implements IIconProvider and is not read-only, then
 * hands it to AddModifierIcon to draw.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Maps.Aggregation.Layer.Helper
{
	public static class IconHelper
	{
		public static void AddStrukturBitmaps(IBitmap bmp, AggregationStructure structure)
		{
			// A null structure passes this check, but the cast below yields null, so it also
			// returns.
			if ((structure != null) && structure.ReadOnly)
				return;

            Size modifierIconSize = new Size(bmp.Width / 2, bmp.Height / 2);

            IIconProvider ip = structure as IIconProvider;
            if (ip == null)
                return;
            IBitmap schilderBmp = ip.GetIcon(new IconProviderArgs(modifierIconSize,Color.Empty, bmp.DrawingFactory)) as IBitmap;
			AddModifierIcon(bmp,schilderBmp);
		}

		public static void AddModifierIcon(IBitmap mainIcon,IBitmap modifierIcon)
		{
            Size modifierIconSize = new Size(mainIcon.Width / 2, mainIcon.Height / 2);

            using (IGraphics g=mainIcon.CreateGraphics())
			{
				if(modifierIcon!=null)
				{
					// Flush with the bottom-left corner: a 32×32 main icon and a 16×16 modifier
					// give location (0,16).
					Point location = new Point(0, mainIcon.Height - modifierIcon.Height);
                    Rectangle rect = new Rectangle(location, modifierIcon.Size);
                    // The clip confines the transparent clear to the modifier's square, so the
                    // rest of the main icon is kept.
                    g.IntersectClip(rect);
					g.Clear(Color.Transparent);
	                g.SmoothingMode = SmoothingMode.AntiAlias;
	                g.InterpolationMode = InterpolationMode.High;
					g.DrawImage(modifierIcon, location);
				}
			}
		}
	}
}
