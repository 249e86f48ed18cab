using System.Collections.Generic;
using System.Windows.Forms;

using BriveVik.Maps.Analysis.Common.Editors;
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

		/// <summary>
		/// The implementation stub gives no editor of its own: the classification pages of the two
		/// axes come from the classified implementation editor over the stub (X, then Y).
		/// </summary>
		protected override AnalysisEditor GetImplementationEditor()
		{
			return new KlassifizierteAnalyseImplementationEditor(m_bgf.AnalysisImplementation);
		}

		protected override void InitializeAnalysisWithDefaults(IAnalysisEditingController oNav, InitializeAnalysisWithDefaultsReasons reason)
		{
			base.InitializeAnalysisWithDefaults(oNav, reason);

			// A new grid's axes hold one class each, so every area would get one colour: each axis
			// is divided into three classes of its column's values (of their type), as a
			// classification page does when it binds a column, coloured by the axis's gradient
			// (the grid's own colours, see ResetColors).
			if (reason != InitializeAnalysisWithDefaultsReasons.InitializeNew)
				return;
			for (int i = 0; i < m_sa.AnalysisImplementation.Count; i++)
			{
				var data = GetCurrentDataForKlassifizierung(i);
				var klass = m_sa.AnalysisImplementation.GetKlassifizierung(i);
				if (data?.Data == null)
					continue;
				if (data.Type != null)
					klass.DataType = data.Type;
				klass.GenGleichverteilt(3, data.Data);
				klass.ApplyColors(klass.Farbverlauf);
			}
		}

		public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			List<UserControl> pages = base.GetPropertyPages(oNav);

			BeginInit();
			SetPropertyPageText(m_ppsKlass[0], MapbasedAnalysisEditors_Resources.XAchse);
			SetPropertyPageText(m_ppsKlass[1], MapbasedAnalysisEditors_Resources.YAchse);
			var page = new PageBostonGrid();
			SetPropertyPageText(page, MapbasedAnalysisEditors_Resources.BostonGridTableau);
			page.BostonGridAnalyse = m_bgf;
			pages.Add(page);
			EndInit();

			return pages;
		}
	}
}
