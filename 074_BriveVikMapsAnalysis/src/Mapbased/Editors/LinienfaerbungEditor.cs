/*
 * Editor for a map-based line colouring analysis. It returns the base editor's property pages
 * unchanged, and nothing is modified between BeginInit and EndInit.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Common.Graphics;
using BriveVik.Classify;


namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	public class LinienfaerbungEditor : MapBasedAnalysisEditor
	{
		public LinienfaerbungEditor(MapBasedAnalysis m) : base(m)
		{
		}

		public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			// The whole page list comes from MapBasedAnalysisEditor; this class neither adds nor
			// removes pages.
			List<UserControl> controls = base.GetPropertyPages(oNav);

			BeginInit();

			EndInit();

			return controls;
		}
	}
}
