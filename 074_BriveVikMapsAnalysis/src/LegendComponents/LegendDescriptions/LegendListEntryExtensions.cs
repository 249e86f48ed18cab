/*
 * DrawEntryAligned fits a class entry's sample into the limits given by DrawClassEntryArgs, places
 * it with the anchor and draws it. It returns false without drawing when the entry or its display
 * has no custom tag.
 */
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;
using DrawSampleArgs = BriveVik.WindowlessComponents.Special.Predefined.Legends.DrawSampleArgs;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions
{
	public static class LegendListEntryExtensions
	{
		public static bool DrawEntryAligned(this ClassEntry entry, DrawClassEntryArgs e)
		{
			var tag = entry?.Display?.CustomTag;
			if (tag == null) return false;

			var size = e.MaxAvailableSize;
			// The painter may demand a minimum height; if so, the available height is raised to at
			// least that value.
			var minheight = SamplePainter.GetPreferredHeightPerFontHeight(tag);
			if (minheight != null)
			{
				size.Height = System.Math.Max(minheight.Value, size.Height);
			}
			// AdaptHeight first scales the height so the preferred width fills the available
			// width. It then shrinks both sides evenly if the height exceeds the maximum. For
			// example, with max 100×20 and preferred width 40 at height 20, the scale is 2.5 and
			// the height becomes 50. The next scale is 20/50 = 0.4, giving a final size of 40×20.
			if (e.SizeAdaption == SizeAdaption.AdaptHeight)
			{
				var prefWidth = entry.GetPreferredSampleWidth(size.Height);
				float sc = size.Width / prefWidth;
				size.Height *= sc;
				sc = e.MaxAvailableSize.Height / size.Height;
				if (sc < 1)
				{
					size = size.Scale(new SizeF(sc, sc));
				}
			}
			else
			{
				// Otherwise the height is kept and the width is set to the preferred width at that
				// height, which may exceed the available width.
				var prefWidth = entry.GetPreferredSampleWidth(size.Height);
				size.Width = prefWidth;
			}


			var placed = e.Anchor.GetPlacement(e.Location, size, e.Space);

			entry.DrawSample(new DrawSampleArgs(e.Graphics, placed, new SampleValueStyle(default(RectElementAppearance)), e.Pen));
			return true;
		}

	}
}
