using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.ControlUI.ContentLegends;
using BriveVik.Easymap.Controls.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
	/// <summary>
	/// Creates the legend of an analysis for the content container; the legend chooses its
	/// builder by itself.
	/// </summary>
	public class AnalysisContentLegendFactory : BaseContentLegendFactory
	{
		/// <summary>
		/// Analysis the legend belongs to.
		/// </summary>
		public ILTComponent Analysis { get; set; }

		public override ILTComponent Create()
		{
			// Both the analysis and the document are required; there is no fallback.
			if(this.Analysis == null || this.Document == null) throw new InvalidOperationException();

			EMAnalysisLegendComponent legend = new EMAnalysisLegendComponent();
			legend.AutoChooseLegendBuilder = true;
			legend.LegendProvider = this.Analysis;
			this.InitScaleBehaviour(legend);
			return legend;
		}

		protected override IControlUI CreateControlUI() { return new EMAnalysisContentLegendUI(); }
	}
}
