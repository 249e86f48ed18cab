using System.ComponentModel;
using BriveVik.Drawing;

using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Analysis.PropertyPages
{
	/// <summary>
	/// Die Eigenschaften der Beschriftung einer Analyse (ILabelledAnalysis) für das
	/// Eigenschaftsgitter der Beschriftungsseite; jede Eigenschaft liest und schreibt direkt die
	/// Analyse.
	/// </summary>
	public class LabellingProperties
	{
		/// <summary>Die beschriftete Analyse.</summary>
		[Browsable(false)]
		public ILabelledAnalysis Analyse { get; set; }

		[Category("Beschriftung")]
		[DisplayName("Ausrichtung")]
		public AnchorStyles LabellingAnchor
		{
			get { return Analyse == null ? default(AnchorStyles) : Analyse.LabellingAnchor; }
			set { if (Analyse != null) Analyse.LabellingAnchor = value; }
		}

		[Category("Beschriftung")]
		[DisplayName("Schrift")]
		public IMutualTextualStyle LabellingStyle
		{
			get { return Analyse?.LabellingStyle; }
			set { if (Analyse != null) Analyse.LabellingStyle = value; }
		}

		[Category("Beschriftung")]
		[DisplayName("Vorgaben der Ebene verwenden")]
		public bool UseLayerLabelDefaults
		{
			get { return Analyse != null && Analyse.UseLayerLabelDefaults; }
			set { if (Analyse != null && Analyse.CanUseLayerLabelDefaults) Analyse.UseLayerLabelDefaults = value; }
		}
	}
}
