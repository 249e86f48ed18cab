/*
 * A legend that shows a diagram component's colours as a classification and hides along with the
 * diagram. Setting Diagram moves the Changed subscription to the new diagram and marks a pending
 * change. The next OnPerformLayout then turns off class bounds, turns on labels and installs the
 * multichart's pseudo classification. Visibility goes through a
 * DiagramBoundLegendVisibilityController whose master is Diagram, except while a force-visible
 * scope is open.
 */
using System;
using BriveVik.Charts;
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.WindowlessComponents;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent
{
	public class DiagramComponentBaseLegend : LegendKlassifizierung, IBoundLegendVisibilityControllerProperty
	{
		private BaseDiagramComponent m_diagram;
		private DiagramBoundLegendVisibilityController m_visController;


		// ----------------------------------------------

		public DiagramComponentBaseLegend()
		{
			// Passing this assigns LegendComponent, which runs the controller's type check
			// immediately.
			this.m_visController = new DiagramBoundLegendVisibilityController(this);
		}

		public BaseDiagramComponent Diagram
		{
			get
			{
				return m_diagram;
			}
			set
			{
				// Unsubscribing first stops the previous diagram from triggering re-layouts of
				// this legend after it is replaced.
				DetachDiagram();

				m_diagram = value;

				AttachDiagram();

				m_bPendingChange = true;
				InvalidateLayout();
			}
		}

		private void DetachDiagram()
		{
			if (m_diagram == null)
				return;

			m_diagram.Changed -= M_diagram_Changed;
		}

		private void AttachDiagram()
		{
			if (m_diagram == null)
				return;

			m_diagram.Changed += M_diagram_Changed;
		}

		private void M_diagram_Changed(object sender, LTComponentChangedEventArgs e)
		{
			m_bPendingChange = true;
			InvalidateLayout();
			this.Invalidate();
		}

		private bool m_bPendingChange = false;
		/// <summary>
		/// The base layout always runs first. The classification is rebuilt only once per pending
		/// change, and in that case the method reports true.
		/// </summary>
		protected override bool OnPerformLayout()
		{
			bool bResult = base.OnPerformLayout();

			if (!m_bPendingChange)
				return bResult;

			m_bPendingChange = false;

			ShowKlassengrenzen = false;
			ShowBezeichnung = true;

			Klassifizierung = GetPseudoKlassifizierung();

			return true;
		}

		/// <summary>
		/// Returns null without a diagram or multichart. It throws when the multichart cannot
		/// provide a pseudo classification.
		/// </summary>
		private Klassifizierung GetPseudoKlassifizierung()
		{
			IMultiChart multiChart = Diagram?.MultiChart;
			if (multiChart == null)
				return null;

			IPseudoKlassifizierungProvider klfProvider = multiChart as IPseudoKlassifizierungProvider;
			if (!(multiChart is IPseudoKlassifizierungProvider))
				throw new Exception("Diagrammanalyse unterstützt keine Farblegende");

			return klfProvider.PseudoKlassifizierung;
		}

		// --------------------------------------------------------------------

		private int _IsForceVisible = 0;

		protected override bool ForceHide()
		{
			if (_IsForceVisible > 0)
				return false;

			return m_visController.ForceHide(base.ForceHide());
		}

		protected override void BeginForceVisible()
		{
			System.Threading.Interlocked.Increment(ref _IsForceVisible);
			base.BeginForceVisible();
		}

		protected override void EndForceVisible()
		{
			System.Threading.Interlocked.Decrement(ref _IsForceVisible);
			base.EndForceVisible();
		}

		// ----------------------------------------------

		BoundLegendVisibilityController IBoundLegendVisibilityControllerProperty.GetBoundLegendVisibilityController()
		{
			return m_visController;
		}
	}

	public class DiagramComponentFkLegend : DiagramComponentBaseLegend
	{
		public DiagramComponentFkLegend()
		{
			EditedFeature = EditedFeature.FillColor;
		}
	}

	public class DiagramBoundLegendVisibilityController : BoundLegendVisibilityController
	{
		public DiagramBoundLegendVisibilityController()
		{ }

		public DiagramBoundLegendVisibilityController(DiagramComponentBaseLegend diagramLegend)
		{
			LegendComponent = diagramLegend;
		}

		protected override void OnMasterChanged()
		{
			if ((LegendComponent != null) && !(LegendComponent is DiagramComponentBaseLegend))
				throw new ArgumentException();
			base.OnMasterChanged();
		}

		protected override WindowlessComponent GetVisibilityMaster()
		{
			// A null legend gives a null master, which the base ForceHide treats as no visibility
			// binding.
			return ((DiagramComponentBaseLegend)LegendComponent)?.Diagram;
		}
	}
}
