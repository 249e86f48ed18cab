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
		/// The classification page (built by the base editor from the implementation editor) edits
		/// only the line colour classification: line style tags, width and dash columns, solid
		/// and hatch brushes.
		/// </summary>
		protected override void SpecialInitPageKlassifizierung(PageKlassifizierung pk)
		{
			base.SpecialInitPageKlassifizierung(pk);

			SetPropertyPageText(pk, MapbasedAnalysisEditors_Resources.Liniendarstellung);
			pk.EditCtrl.CustomTagType = typeof(EditableLineStyle);
			pk.EditCtrl.SetFeatureColumnHeader(EditedFeature.Symbolsize, MapbasedAnalysisEditors_Resources.Breite);
			pk.EditCtrl.SetFeatureColumnHeader(EditedFeature.Tag, MapbasedAnalysisEditors_Resources.Strichlierung);
			// Only solid and hatch brushes are allowed for line colouring.
			pk.EditCtrl.AllowedBrushTypes = BrushTypes.SolidBrushes|BrushTypes.HatchBrushes;
			pk.EditCtrl.EditedFeature = EditedFeature.Symbolformfarbe;
		}

	}
}
