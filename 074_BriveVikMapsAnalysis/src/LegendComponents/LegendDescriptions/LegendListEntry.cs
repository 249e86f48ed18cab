/*
 * A legend entry that holds a label, optional display properties and an extensible property bag.
 * It draws its sample by configuring a SamplePainter with the display's brush and custom tag. It
 * reports a preferred sample width from the painter's width-to-height ratio.
 */
using System;
using System.Diagnostics;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.Collections;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using DrawSampleArgs = BriveVik.WindowlessComponents.Special.Predefined.Legends.DrawSampleArgs;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions
{
	[DebuggerDisplay("Label={Label}, Type{GetType()}")]
	public class LegendListEntry : ILegendListEntry
	{
		[DefaultValue(true)]
		public bool InUse { get; set; } = true;

		public LegendListEntry()
		{
			// The bag is created here and has only a private setter, so ExtendedProperties is
			// never null on an instance.
			ExtendedProperties = new PropertyBag();
		}

		public string Label { get; set; }

		public DisplayProperties Display { get; set; }

		public void DrawSample(DrawSampleArgs e)
		{
			// Without display properties nothing is drawn and the call returns quietly.
			if (Display == null)
			{
				return;
			}

			SamplePainterImplementations.Register();
			var samplePainter = new SamplePainter();
			// A gray brush is used when the display defines none.
			samplePainter.Brush = Display.Brush ?? Brushes.Gray;
			samplePainter.DrawableObject = Display.CustomTag;
			samplePainter.WorldSize = null;
			samplePainter.Pen = e.BorderStyle;
			samplePainter.Draw(e.Graphics, e.Bounds);
		}

		public float GetPreferredSampleWidth(float height)
		{
			var sp = new SamplePainter();
			sp.DrawableObject = Display?.CustomTag;
			// Width is the ratio times the height, and the ratio defaults to 1 when the painter
			// gives none. For example, height 10 with no ratio gives 10, and with ratio 2 gives
			// 20. A null Display leaves the painter without a tag.
			var ph = sp.GetPreferredWidthPerHeight().GetValueOrDefault(1);
			float width = ph * height;
			return width;
		}

		public PropertyBag ExtendedProperties { get; private set; }
	}
}
