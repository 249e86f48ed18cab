/*
 * Extends the symbol analysis editor for TextuelleSymbolanalyse. Classify entries take
 * SizelessFont tags, and their sizes are converted by SizeDoubleConverterCmButShowPt. The
 * labelling page gets the Text resource as title, has its properties hidden and shows the
 * text-specific explanation.
 */
using BriveVik.Common;
using BriveVik.Data.Enumerators;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased.Editors;
using BriveVik.Maps.Analysis.PropertyPages;
using System.ComponentModel;
using Lt = BriveVik;

namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	public class TextuelleSymbolanalyseEditor : SymbolanalyseEditor
	{
		private TextuelleSymbolanalyse m_tsa;

		public TextuelleSymbolanalyseEditor(TextuelleSymbolanalyse tsa): base(tsa)
		{
			m_tsa = tsa;
		}
		protected override void SpecialInitPageKlassifizierung(PageKlassifizierung pkl)
		{
			base.SpecialInitPageKlassifizierung(pkl);
			pkl.EditCtrl.CustomTagType = typeof(SizelessFont);
			pkl.EditCtrl.SetSizeTypeConverter(new Lt.Common.TypeConverter.SizeDoubleConverterCmButShowPt());
		}
		protected override void SpecialInitLabellingPage(PageLabelling page)
		{
			base.SpecialInitLabellingPage(page);
			SetPropertyPageText(page, MapbasedAnalysisEditors_Resources.Text);
			page.HideProperties();
		}
		protected override string GetLabellingErlaeuterung()
		{
			return MapbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Texte;
		}
	}
}
