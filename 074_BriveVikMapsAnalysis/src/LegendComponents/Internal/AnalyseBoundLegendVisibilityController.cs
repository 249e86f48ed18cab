/*
 * Binds a legend's visibility to the layer of the analysis that the legend presents. The legend
 * must implement IAnalysisBasedLegend; each assignment of LegendComponent re-caches that cast
 * through OnMasterChanged. GetVisibilityMaster then walks from the legend to Analyse to
 * AnalyseLayer and yields null at any missing link, and the base ForceHide treats a null master as
 * nothing to hide.
 */
using System;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{
	public class AnalyseBoundLegendVisibilityController : BoundLegendVisibilityController
	{
		#region Konstruktoren und Initialisierung

		public AnalyseBoundLegendVisibilityController()
		{ }

		public AnalyseBoundLegendVisibilityController(IAnalysisBasedLegend legendComponent)
		{
			// Only null is rejected here. The as-cast leaves LegendComponent null when the
			// argument is not a WindowlessComponent.
			if (legendComponent == null) throw new ArgumentException("legendComponent muss IAnalysisBasedLegend implementieren.");
			LegendComponent = legendComponent as WindowlessComponent;
		}

		protected override void OnMasterChanged()
		{
			m_analysisBasedLegend = LegendComponent as IAnalysisBasedLegend;
			// A non-null legend without IAnalysisBasedLegend throws, while a null legend simply
			// clears the cached reference.
			if ((LegendComponent != null) && (m_analysisBasedLegend == null))
				throw new ArgumentException("LegendComponent muss IAnalysisBasedLegend implementieren");
			base.OnMasterChanged();
		}


		#endregion

		#region Interne Eigenschaften

		private IAnalysisBasedLegend m_analysisBasedLegend;
		public IAnalysisBasedLegend AnalysisBasedLegend
		{
			get
			{
				return m_analysisBasedLegend;
			}
		}

		public Analysis Analyse
		{
			get
			{
				if (AnalysisBasedLegend == null)
					return null;
				return AnalysisBasedLegend.Analyse;
			}
		}

		public WindowlessComponent AnalyseLayer
		{
			get
			{
				if (Analyse == null)
					return null;
				return Analyse.AnalyseLayer;
			}
		}

		#endregion

		protected override WindowlessComponent GetVisibilityMaster()
		{
			return AnalyseLayer;
		}
	}
}
