using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.Editors;

namespace BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl
{
	/// <summary>
	/// The classification stub of a data mountain (Datengebirge): like the area colouring stub,
	/// plus the calculation settings (radius and weighting) the editor shows on the
	/// classification page. The sizes are always in layer units, so the unit can not be changed.
	/// </summary>
	class DatengebirgeImplementationStub : FlaechenfaerbungImplementationStub, IHeatmapProperties
	{
		private readonly Datengebirge m_dg;

		public DatengebirgeImplementationStub(Datengebirge dg)
			: base(dg)
		{
			m_dg = dg;
		}

		/// <summary>Radius of the data mountain in metres, as the Umkreis row edits it (the analysis keeps kilometres).</summary>
		public float Radius
		{
			get { return (float)m_dg.Abstand * 1000f; }
			set { m_dg.Abstand = value / 1000f; }
		}

		public WeightingMode WeightingMode
		{
			get { return m_dg.WeightingMode; }
			set { m_dg.WeightingMode = value; }
		}

		public KlassifizierungMeasuremtUnits KlassifizierungGroesseUnit
		{
			get { return KlassifizierungMeasuremtUnits.LayerMetric; }
			set { }
		}

		public bool AllowChangeKlassifizierungGroesseUnit
		{
			get { return false; }
		}

		public override AnalysisEditor GetEditor()
		{
			return new DatengebirgeImplementationEditor(this);
		}
	}
}
