using System;
using System.ComponentModel;
using BriveVik.Drawing.Design;
using FontEditor = BriveVik.Common.TypeEditors.FontEditor;

namespace BriveVik.Maps.Layout.Styles.UI
{
	/// <summary>
	/// Font editor of map styles: fonts of styles in meters on the ground get an editor offering
	/// map-meter sizes, all other fonts the usual point-size editor. The unit is read from the
	/// edited style (<see cref="UnitPropertyAttribute"/>).
	/// </summary>
	public class MapFontEditor : LTTypeEditor
	{
		/// <summary>
		/// Font sizes offered for fonts in meters on the ground.
		/// </summary>
		protected static readonly int[] AvailableFontSizesMapMeters = new int[] { 1, 2, 5, 10, 20, 25, 50, 75, 100, 150, 200, 250, 500, 1000, 2000, 5000 };

		FontEditor _editorMetric;
		FontEditor _editorEarthBound;

		protected virtual FontEditor CreateEditorForMetricFonts()
		{
			return new FontEditor();
		}

		protected virtual FontEditor CreateEditorForEarthBoundFonts()
		{
			var result = new FontEditor();
			result.AvailableFontSizes = AvailableFontSizesMapMeters;
			result.ShowFontPreview = false;
			return result;
		}

		private FontEditor GetEditor(ITypeDescriptorContext context)
		{
			var unit = UnitPropertyAttribute.GetUnit(context?.Instance, Units.Points);
			if (unit == Units.MetersOnEarth)
			{
				if (_editorEarthBound == null)
					_editorEarthBound = CreateEditorForEarthBoundFonts();
				return _editorEarthBound;
			}
			if (_editorMetric == null)
				_editorMetric = CreateEditorForMetricFonts();
			return _editorMetric;
		}

		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return GetEditor(context).GetEditStyle(context);
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			return GetEditor(context).EditValue(context, provider, value);
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return GetEditor(context).GetPaintValueSupported(context);
		}
	}

	/// <summary>
	/// Converts the fonts of map styles to and from text ("Name, Size[unit][, style=...]").
	/// </summary>
	public class MapFontConverter : BriveVik.Drawing.FontConverter
	{
	}
}
