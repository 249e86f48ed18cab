using BriveVik.Data.Matching;

using AreaLegendComponent = BriveVik.WindowlessComponents.Special.Predefined.Decoration.AreaLegend;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	/// <summary>
	/// Text page of an area legend: edits the macro text each legend row is labelled with (for
	/// example "[Standardbeschriftung]"). The legend is the macro target, so the map macros it
	/// supports are offered for insertion.
	/// </summary>
	public class AreaLegendTextPage : GenericMacroPage
	{
		private bool m_bActivated;

		public AreaLegendTextPage()
		{
			// Area legend rows have no data table of their own, only the legend's map macros.
			UseDataMakros = false;
			this.Name = WindowlessComponents_Resources.Text;
		}

		public AreaLegendTextPage(AreaLegendComponent areaLegend) : this()
		{
			AreaLegend = areaLegend;
		}

		public AreaLegendComponent AreaLegend { get; set; }

		public override void Activate()
		{
			base.Activate();
			TargetTable = AreaLegend;
			MakroText = AreaLegend.MacroText;

			// Set only after the text was loaded, so Apply or Finish before any activation never
			// overwrite the legend's macro text with the page's initial value.
			m_bActivated = true;
		}

		private void ApplySettings()
		{
			// The legend shows the new text with its next rebuild (MacroText does not rebuild).
			if (m_bActivated)
			{
				AreaLegend.MacroText = MakroText;
			}
		}

		public override bool Apply()
		{
			ApplySettings();

			return base.Apply();
		}

		public override bool Finish()
		{
			ApplySettings();

			return base.Finish();
		}
	}
}
