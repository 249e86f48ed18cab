using System.Collections.Generic;
using System.Windows.Forms;

using BriveVik.Maps.Analysis.PropertyPages;

namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	/// <summary>
	/// Editor of the Boston grid area colouring: the pages of the classified editor (one
	/// classification page per dimension, details, labelling, tooltips) plus the grid page on which
	/// the colours of the class combinations are set.
	/// </summary>
	public class BostonGridFlaechenfaerbungEditor : ClassifiedAnalysisEditor
	{
		private readonly BostonGridFlaechenfaerbung m_bgf;

		public BostonGridFlaechenfaerbungEditor(BostonGridFlaechenfaerbung bgf)
			: base(bgf)
		{
			m_bgf = bgf;
		}

		public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			List<UserControl> pages = base.GetPropertyPages(oNav);

			BeginInit();
			var page = new PageBostonGrid();
			SetPropertyPageText(page, MapbasedAnalysisEditors_Resources.BostonGridTableau);
			page.BostonGridAnalyse = m_bgf;
			pages.Add(page);
			EndInit();

			return pages;
		}
	}
}
