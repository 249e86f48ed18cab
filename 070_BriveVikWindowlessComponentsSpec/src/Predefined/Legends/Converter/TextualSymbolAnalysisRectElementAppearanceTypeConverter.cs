/*
 * Type converter that limits the choices to six RectElementAppearance values, Sampletext first,
 * each paired with a display string from the Properties Resources class.
 */
using System;
using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Converter
{
	public class TextualSymbolAnalysisRectElementAppearanceTypeConverter : KlartextTypeConverter
	{
		/// <summary>
		/// The pie, segment and line appearances are left out here; keep the value and string
		/// arrays in the same order.
		/// </summary>
		public TextualSymbolAnalysisRectElementAppearanceTypeConverter() :
			base(new object[] { RectElementAppearance.Sampletext,
										RectElementAppearance.Rect,
										RectElementAppearance.Ellipse,
										RectElementAppearance.Quadrat,
										RectElementAppearance.Circle,
										RectElementAppearance.RoundedRect },
				  new string[] { Resources.RectElementAppearance_Sampletext,
										Resources.RectElementAppearance_Rechteck,
										Resources.RectElementAppearance_Ellipse,
										Resources.RectElementAppearance_Quadrat,
										Resources.RectElementAppearance_Kreis,
										Resources.RectElementAppearance_AbgerundetesRechteck })
		{
		}
	}
}
