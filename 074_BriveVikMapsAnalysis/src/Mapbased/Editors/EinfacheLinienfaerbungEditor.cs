/*
 * Adapts the classified-analysis editor to EinfacheLinienfaerbung: the details object is the
 * analysis itself, with its layer as the properties' reference component, and the labelling page
 * is retitled and has its properties hidden.
 */
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.Recordbased.Editors;

namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	public class EinfacheLinienfaerbungEditor : ClassifiedAnalysisEditor
	{
		public EinfacheLinienfaerbungEditor(EinfacheLinienfaerbung elf): base(elf)
		{
		}

		protected override object GetDetailsObject()
		{
			var elf = Analyse as EinfacheLinienfaerbung;
			if(elf == null)
				return null;
			elf.Properties.ReferenceComponent = elf.Layer;
			return elf;
		}
		protected override void SpecialInitLabellingPage(PageLabelling page)
		{
			base.SpecialInitLabellingPage(page);
			SetPropertyPageText(page, MapbasedAnalysisEditors_Resources.Linienbeschriftung);
			page.HideProperties();
		}
	}
}
