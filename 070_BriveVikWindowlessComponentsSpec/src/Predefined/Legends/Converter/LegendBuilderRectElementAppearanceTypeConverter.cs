/*
 * Type converter that offers the nine RectElementAppearance values the legend builder can use,
 * each paired with a display string from RectElementAppearanceTypeConverterEx_Resources.
 */
using System;
using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Converter
{
	public class LegendBuilderRectElementAppearanceTypeConverter : KlartextTypeConverter
	{
		/// <summary>
		/// The two arrays are parallel, with each value at the same position as its display string,
		/// so adding, removing or reordering an entry needs the same change in the other array;
		/// Sampletext and HorzLine follow the shape values.
		/// </summary>
		public LegendBuilderRectElementAppearanceTypeConverter() :
			base(new object[] { RectElementAppearance.Rect,
										RectElementAppearance.Ellipse,
										RectElementAppearance.Quadrat,
										RectElementAppearance.Circle,
										RectElementAppearance.RoundedRect,
										RectElementAppearance.Em80Pie,
										RectElementAppearance.Em80Segment,

										RectElementAppearance.Sampletext,
										RectElementAppearance.HorzLine},
				  new string[] { RectElementAppearanceTypeConverterEx_Resources.Rechteck,
										RectElementAppearanceTypeConverterEx_Resources.Oval,
										RectElementAppearanceTypeConverterEx_Resources.Quadrat,
										RectElementAppearanceTypeConverterEx_Resources.Kreis,
										RectElementAppearanceTypeConverterEx_Resources.AbgerundetesRechteck,
										RectElementAppearanceTypeConverterEx_Resources.Tortenstuecke,
										RectElementAppearanceTypeConverterEx_Resources.Torten,

										RectElementAppearanceTypeConverterEx_Resources.Beispieltext,
										RectElementAppearanceTypeConverterEx_Resources.HorizontaleLinie})
		{
		}
	}
}
