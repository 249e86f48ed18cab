using System.Collections.Generic;
using ltWinForm = System.Windows.Forms;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.PropertyPages;

namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	/// <summary>
	/// Editor of an area text analysis: the text shown on each area is its labelling, so the
	/// labelling page is the text page, followed by the tooltip page.
	/// </summary>
	public class AreatextAnalysisEditor : MapBasedAnalysisEditor
	{
		public AreatextAnalysisEditor(AreatextAnalysis analysis)
			: base(analysis)
		{
		}

		public override List<ltWinForm.UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			List<ltWinForm.UserControl> pages = base.GetPropertyPages(oNav);
			InsertLabellingPage(pages, MapbasedAnalysisEditors_Resources.Text, MapbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Texte);
			InsertTooltipPage(pages, MapbasedAnalysisEditors_Resources.Tooltipps);
			return pages;
		}
	}
}
