using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	/// <summary>
	/// Control UI of a classification legend bound to an analysis.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class BaseLegendKlassifizierungUI : WindowlessComponentControlUI
	{
		private BaseLegendComponent m_Legende;

		/// <summary>
		/// The legend; before the UI is bound it is looked up in the document by ControlName.
		/// </summary>
		public BaseLegendComponent Legende
		{
			get
			{
				if (m_Legende == null && Document != null && !string.IsNullOrEmpty(ControlName))
					m_Legende = Document.RunningObjectTable[ControlName] as BaseLegendComponent;
				return m_Legende;
			}
		}

		public override void Bind(ILTComponent o)
		{
			base.Bind(o);
			m_Legende = o as BaseLegendComponent;
		}
	}

	/// <summary>
	/// Control UI of a legend bound to a diagram component.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class DiagramLegendControlUI : BaseLegendKlassifizierungUI
	{
	}
}
