/*
 * Shows fonts as read-only text in a property editor, and conversion from any other value is
 * refused. A single font is printed as its family name plus size and unit. For a multi-selection
 * with a context, only the name and size parts that the selection shares are shown, or null when
 * neither is shared. Other cases fall back to the string converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Drawing;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Graphics.TypeEditors.Helpers;
using BriveVik.Common.TypeEditors;

namespace BriveVik.Common.TypeConverter
{
	public class FontTypeConverter : StringConverter
	{
		public Func<ITypeDescriptorContext, FontEditorMultiselectionHelper> FontEditorMultiselectionHelperFactory { get; set; }
		
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return null;
		}

		protected virtual MetricUnit GetFontUnit()
		{
			return MetricUnit.Pt;
		}

		/// <summary>
		/// Whole sizes print as they are (12 gives 12), and sizes of 1 or more are rounded to two
		/// decimals in current culture format (10.456 gives 10.46). Smaller sizes go through
		/// MathEx.Glaetten.
		/// </summary>
		private static string FormatFontSize(float s)
		{
			if (s == Math.Ceiling(s))
			{
				return s.ToString();
			}
			if (s >= 1)
			{
				return Math.Round(s, 2).ToString();
			}
			return MathEx.Glaetten(s, 2).ToString();
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			string unitAsString = MetricUnitExtensions.ToString(GetFontUnit());

			if (value is Font && destinationType == typeof(string))
			{
				Font f = value as Font;
				MetricFloat size = new MetricFloat(f.Size, MetricUnit.Pt);

				return f.FontFamily.GetName(0) + " (" + FormatFontSize(f.Size) + " " + unitAsString + ")";
			}

			// A null context yields no helper. Otherwise the factory is used, and the FontEditor
			// default is used when no factory is set or the factory returns null.
			var multiEditHelper = context == null ? null : FontEditorMultiselectionHelperFactory?.Invoke(context) ?? FontEditor.DefaultCreateFontEditorMultiselectionHelper(context);
			
			if (multiEditHelper != null && multiEditHelper.IsMultiSelection)
			{
				var fontSettings = multiEditHelper.GetFontSettings();
				if (fontSettings != null)
				{
					Font displayFont = fontSettings.Font;
					string name = (fontSettings.FontNameValid ? displayFont.FontFamily.GetName(0) : null);
					string size = (fontSettings.FontSizeValid && MathEx.IsFinite(displayFont.Size)) ? ("(" + FormatFontSize(displayFont.Size) + " " + unitAsString + ")") : null;
					if ((name != null) && (size != null))
					{
						return name + " " + size;
					}
					else if (name != null)
					{
						return name;
					}
					else if (size != null)
					{
						return size;
					}
					return null;
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
