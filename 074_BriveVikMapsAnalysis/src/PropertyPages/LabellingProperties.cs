using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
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
		static LabellingProperties()
		{
			// The grid shows the rows that carry LTProperty, and the labelling style's own rows (as on a text layer's style page).
			LtPropertySpecTypeDescriptionProvider.Register(typeof(LabellingProperties));
		}

		/// <summary>Die beschriftete Analyse.</summary>
		[Browsable(false)]
		public ILabelledAnalysis Analyse { get; set; }

		[Category("Beschriftung")]
		[LTProperty("Ausrichtung")]
		[TypeConverter(typeof(AnchorStylesTypeConverter))]
		public AnchorStyles LabellingAnchor
		{
			// Middle, the anchor a map-based analysis starts with, is drawn centred as None is; the converter lists None as centred.
			get { return Analyse == null || Analyse.LabellingAnchor == AnchorStyles.Middle ? AnchorStyles.None : Analyse.LabellingAnchor; }
			set { if (Analyse != null) Analyse.LabellingAnchor = value; }
		}

		[Category("Schrift")]
		[LtNestedObject(ApplyParentCategory = true)]
		public IMutualTextualStyle LabellingStyle
		{
			get { return Analyse?.LabellingStyle; }
			set { if (Analyse != null) Analyse.LabellingStyle = value; }
		}

		[Category("Beschriftung")]
		[LTProperty("Vorgaben der Ebene verwenden")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool UseLayerLabelDefaults
		{
			get { return Analyse != null && Analyse.UseLayerLabelDefaults; }
			set { if (Analyse != null && Analyse.CanUseLayerLabelDefaults) Analyse.UseLayerLabelDefaults = value; }
		}
	}
}
