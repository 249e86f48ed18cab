using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.ControlUI.ContentLegends;
using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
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
			// The caption its control UI gives on Bind, set before the insert adds the legend's row
			// to Inhalt with the caption it has then.
			legend.Caption = string.Format(ContentLegends_Resources.Fmt_ContentLegendCaption, this.Analysis.Caption);
			this.InitScaleBehaviour(legend);
			return legend;
		}

		protected override void InternalFinish(ILTComponent component)
		{
			base.InternalFinish(component);

			// Binds legend and analysis as the sheet legend's factory does, so the legend goes
			// with its analysis and comes back with it.
			LegendBinding binding = new LegendBinding();
			binding.Document = this.Document;
			binding.BindFrom = this.Analysis.Name;
			binding.BindTo = component.Name;
			binding.BoundToContentComponent = true;
			this.Document.DataBindingManager.DataBindings.Add(binding);
			binding.Bind();
		}

		protected override IControlUI CreateControlUI() { return new EMAnalysisContentLegendUI(); }
	}
}
