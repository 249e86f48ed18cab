using System.Collections.Generic;
using System.Windows.Forms;

using BriveVik.Common.Interfaces.ControlBehaviour;

using BriveVik.Classify;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Common.Graphics;
using BriveVik.Common.Winforms;


namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	public class UnivariateLinienfaerbungEditor : EinfacheLinienfaerbungEditor
	{
		public UnivariateLinienfaerbungEditor(UnivariateLinienfaerbung elf) : base(elf)
		{
		}

		/// <summary>
		/// Builds the page list directly instead of using the base editor's pages; only the line
		/// colour classification is edited.
		/// </summary>
		public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			List<UserControl> controls = GetPropertyPagesFromBase(oNav);

			// Pages are created and initialised between BeginInit and EndInit, and only afterwards
			// added to the list.
			BeginInit();

			InitializeAnalysisWithDefaults(oNav);

			m_ppsKlass = new List<PageKlassifizierung>();
			PageKlassifizierung pk = CreatePage<PageKlassifizierung>(EditedFeature.Symbolformfarbe);
			SetPropertyPageText(pk, MapbasedAnalysisEditors_Resources.Liniendarstellung);
			pk.EditCtrl.CustomTagType = typeof(EditableLineStyle);
			pk.EditCtrl.SetFeatureColumnHeader(EditedFeature.Symbolsize, MapbasedAnalysisEditors_Resources.Breite);
			pk.EditCtrl.SetFeatureColumnHeader(EditedFeature.Tag, MapbasedAnalysisEditors_Resources.Strichlierung);
			// Only solid and hatch brushes are allowed for line colouring.
			pk.EditCtrl.AllowedBrushTypes = BrushTypes.SolidBrushes|BrushTypes.HatchBrushes;
			pk.EditCtrl.EditedFeature = EditedFeature.Symbolformfarbe;
			pk.EditCtrl.Klassifizierung = m_elf.GetKlassifizierung(EinfacheLinienfaerbung.Aspect.Farbe);
			SetEditCtrlDescription(pk.EditCtrl, m_elf, EditedFeature.Symbolformfarbe);
			m_ppsKlass.Add(pk);

			for (int i=0; i < m_ppsKlass.Count; i++)
			{
				InitializePropertyPage(i);
			}

			EndInit();

			// und jetzt den PageKlass einfügen
			for (int i=0; i < m_ppsKlass.Count; i++)
			{
				controls.Add(m_ppsKlass[i]);
			}

			// die generischen, analysentypübergreifenden Seiten...
			InsertGenericPage(controls);

			// Nur für Editormodus
			InsertTooltipPage(controls, MapbasedAnalysisEditors_Resources.Tooltipps);

			return controls;
		}

	}
}
