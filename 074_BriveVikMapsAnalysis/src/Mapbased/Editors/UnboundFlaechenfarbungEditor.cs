/*
 * Edits the area colouring of an UnboundFlaechenfarbung analysis on a single colour list page. The
 * page receives its name, brush and selection sources from the analysis. Each user edit replaces
 * the analysis brushes with a new list copied from the page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BriveVik.Common.Serialization;
using BriveVik.Common.Hierarchy;

using BriveVik.Maps.Analysis.Mapbased;

using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.Styling.Brushes;
using BriveVik.Maps.Analysis.PropertyPages;


namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	public class UnboundFlaechenfarbungEditor : MapBasedAnalysisEditor
	{
        private PageColorList m_pcl;
		UnboundFlaechenfarbung m_uff;

		public UnboundFlaechenfarbungEditor(UnboundFlaechenfarbung uff)
			: base(uff)
		{
			m_uff = uff;
		}

		public override List<UserControl> GetPropertyPages(IObjectNavigator oNav)
		{
			List<UserControl> pages = new List<UserControl>();
			// The Begin/End bracket makes ColorListChanged events raised while the page is filled
			// be ignored through the Initializing check below.
			BeginInit();
            m_pcl = CreatePage<PageColorList>();
			m_pcl.DescriptionProvider = m_uff.GetAreaName;
            m_pcl.ColorList = m_uff.AreaBrushes;
            m_pcl.SelectionProvider = m_uff.GetAreaSelection;
            m_pcl.ColorListChanged += new EventHandler(m_pcl_ColorListChanged);
            SetPropertyPageText(m_pcl, MapbasedAnalysisEditors_Resources.Einfaerbung);
            pages.Add(m_pcl);
			EndInit();
			return pages;
		}

        void m_pcl_ColorListChanged(object sender, EventArgs e)
        {
            if (Initializing)
                return;
            // A fresh list is assigned rather than the existing one changed, so setting the
            // AreaBrushes property runs on every edit.
            m_uff.AreaBrushes = new SerializableList<AreaBrush>();
            m_uff.AreaBrushes.AddRange(m_pcl.ColorList);

        }
    }
}
