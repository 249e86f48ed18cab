/*
 * Exposes the aggregation mode of a data-source-bound diagram to the property grid as one
 * resource-labelled, converter-backed property. The static constructor registers the class with
 * the property-spec description provider once, before first use, and each instance reads and
 * writes straight through to the diagram passed to its constructor.
 */
using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Common.PropertyGrid;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using BriveVik.Data.Aggregation;
using LocalResources=BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.PropertyPages_Resources;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	internal class DataSourceBoundDiagramComponentSurrogates
	{
		/// <summary>
		/// The wrapped diagram; the constructor does not check it, so a null here makes any
		/// property access throw.
		/// </summary>
		DataSourceBoundDiagramComponent m_tabElem;

		static DataSourceBoundDiagramComponentSurrogates()
		{
			// Registration happens once per application domain, before the first instance is
			// created or a static member is used.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(DataSourceBoundDiagramComponentSurrogates));
		}

		public DataSourceBoundDiagramComponentSurrogates(DataSourceBoundDiagramComponent tabElem)
		{
			m_tabElem = tabElem;
		}

		/// <summary>
		/// Returns the wrapped diagram typed as its base diagram class; no copy is made.
		/// </summary>
		public BriveVik.Maps.Analysis.LegendComponents.BaseDiagramComponent Diagramm
		{
			get { return m_tabElem; }
		}

		
		#region Daten Properties

		[CategoryResAttribute("AngezeigteDaten", 20)]
		[LTPropertyRes("Aggregation", Order=1)]
		[TypeConverterAttribute(typeof(AggregationRowModeConverter))]
		public AggregationMode AggregationMode
		{
			// Pure pass-through: there is no state of its own, so the grid always shows the
			// diagram's current value and edits go straight to it.
			get { return m_tabElem.AggregationMode; }
			set { m_tabElem.AggregationMode = value; }
		}

		#endregion
	}
}
