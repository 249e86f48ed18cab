/*
 * Variant of the symbol editor for text symbols. It takes the symbol editor's pages and
 * reconfigures every classification page so that its tag and size columns edit a font and a font
 * size. It also retitles the labelling page and calls HideProperties on it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Classify;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Common.Graphics;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Common.TypeConverter;



namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	public class UnivariateTextuelleSymbolanalyseEditor : UnivariateSymbolanalyseEditor
	{
		private UnivariateTextuelleSymbolanalyse m_tsa;

		public UnivariateTextuelleSymbolanalyseEditor(UnivariateTextuelleSymbolanalyse tsa) : base(tsa)
		{
			m_tsa = tsa;
		}

		public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			List<UserControl> ucs = base.GetPropertyPages(oNav);

			// Each page is tested against both page types, so every classification page and every
			// labelling page is adjusted, not just the first.
			for (int i = ucs.Count - 1; i >= 0; i--)
			{
				PageKlassifizierung pk = ucs[i] as PageKlassifizierung;
				if (pk != null)
				{
					// The tag column edits SizelessFont values, and a
					// SizeDoubleConverterCmButShowPt instance converts the size column.
					pk.EditCtrl.CustomTagType = typeof(SizelessFont);
					SetPropertyPageText(pk, MapbasedAnalysisEditors_Resources.Schrift);
					pk.EditCtrl.SetFeatureColumnHeader(EditedFeature.Tag, MapbasedAnalysisEditors_Resources.Schriftart);
					pk.EditCtrl.SetFeatureColumnHeader(EditedFeature.Symbolsize, MapbasedAnalysisEditors_Resources.Schriftgroesse);
					pk.EditCtrl.SetSizeTypeConverter(new SizeDoubleConverterCmButShowPt());
				}

				PageLabelling pl = ucs[i]  as PageLabelling;
				if (pl != null)
				{
					SetPropertyPageText(pl, MapbasedAnalysisEditors_Resources.TextSymAnalysisTextPage);
					pl.HideProperties();
				}
			}
			return ucs;
		}

		protected override string GetLabellingErlaeuterung()
		{
			// Returns the text-specific labelling explanation in place of the symbol one inherited
			// from the base editor.
			return MapbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Texte;
		}
	}
}
