/*
 * Builds the base editor's property pages but drops the second one.
 */
using System.Collections.Generic;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.PropertyPages;
using System.Windows.Forms;
using BriveVik.Maps.Analysis.Mapbased.Editors;
using System.Windows.Forms.Design;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.App.Analysen.EMAnalysen.Mapbased
{
	public class EMMultiFlaechenfarbungFixedWidthEditor : MultiFlaechenfarbungEditor
	{
		public EMMultiFlaechenfarbungFixedWidthEditor(MultiFlaechenfarbung mf)
			: base(mf)
		{
		}

		public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			var atab = base.GetPropertyPages(oNav);


			// The removed page is disposed because it is never handed back; this needs the base to
			// return at least two pages.
			atab[1].Dispose();
			atab.RemoveAt(1);
			return atab;
		}
	}
}
