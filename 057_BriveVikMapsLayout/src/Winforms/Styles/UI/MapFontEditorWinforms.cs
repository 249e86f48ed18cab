/*
 * Supplies FontEditorWinforms instances to MapFontEditor, the base named by its BaseTypeEditor
 * attribute. The earth-bound variant limits sizes to AvailableFontSizesMapMeters and turns off the
 * preview, while the metric variant keeps the editor's defaults.
 */
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Controls.TypeEditors;
using FontEditor = BriveVik.Common.TypeEditors.FontEditor;

namespace BriveVik.Maps.Layout.Winforms.Styles.UI
{
	[BaseTypeEditor(typeof(BriveVik.Maps.Layout.Styles.UI.MapFontEditor))]
	public class MapFontEditorWinforms : BriveVik.Maps.Layout.Styles.UI.MapFontEditor
	{
		protected override FontEditor CreateEditorForMetricFonts()
		{
			return new FontEditorWinforms();
		}

		protected override FontEditor CreateEditorForEarthBoundFonts()
		{
			var result = new FontEditorWinforms();
			result.AvailableFontSizes = AvailableFontSizesMapMeters;
			result.ShowFontPreview = false; // Wird weggelassen, weil es unschön wird.
			return result;
		}
	}
}
