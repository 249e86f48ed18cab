/*
 * Forwards each Changed event of the assigned analysis to the owning layer as a colored-element
 * change. Setting Analyse moves the subscription, and Dispose detaches it and drops the layer
 * reference.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis.Common;


namespace BriveVik.Maps.Analysis.Layers.Internal
{
	/// <summary>
	///		Registers to color analysis events from the analysis and raises the colored element colored
	/// </summary>
	internal class ColoredElementChangedEventRaiser : System.IDisposable
	{

		private AnalysisGeographicLayer m_analyseLayer;
		private Analysis m_analyse;

		public ColoredElementChangedEventRaiser(AnalysisGeographicLayer analyseLayer)
		{
			m_analyseLayer = analyseLayer;
		}

		public Analysis Analyse
		{
			get
			{
				return m_analyse;
			}
			// The old analysis is unsubscribed before being replaced, so a swapped-out analysis no
			// longer triggers the layer.
			set
			{
				if (m_analyse != null)
					m_analyse.Changed -= m_analyse_Changed;

				m_analyse = value; 

				if (m_analyse != null)
					m_analyse.Changed += m_analyse_Changed;
			}
		}

		private void m_analyse_Changed(object sender, LTComponentChangedEventArgs e)
		{
			if (m_analyseLayer != null)
				m_analyseLayer.RaiseColoredElementChanged();
		}

		#region IDisposable Members

		public void Dispose()
		{
			Analyse = null;
			m_analyseLayer = null;
		}

		#endregion
	}
}
