/*
 * Property-grid surrogate for a VirtualSymbol of a symbol analysis layer. For a map-based analysis
 * it shows area number and name; for a record-based one, record number and key. Those rows read
 * from PunktAnalyse, while the condition members test Analyse. Two editable rows write straight
 * through to the symbol: ShowArrow, gated by the int-valued AllowIndividualChanges condition, and
 * LabellingAnchor, gated by the symbol's AllowChangeLabellingAnchor. The file also defines
 * VisibilityConverter, a bool converter with two resource texts.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.Maps.Analysis.Mapbased;
using System;
using DefaultResourceClass= BriveVik.Common.PropertyGrid.DefaultResourceClass;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.WindowlessComponents;
using BriveVik.Data.Common;
using System.ComponentModel;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	public class VirtualSymbolSurrogateEinstellungen : GenericSurrogate
	{
		private BriveVik.Maps.Analysis.Layers.Elements.VirtualSymbol m_vs;

		static VirtualSymbolSurrogateEinstellungen()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(VirtualSymbolSurrogateEinstellungen));
		}

		public VirtualSymbolSurrogateEinstellungen(VirtualSymbol vs)
			:base(vs)
		{
			m_vs = vs;
		}

		public override bool ShowSichtbarkeit => false;
		#region Mapbased Analysis
		/// <summary>
		/// Returns the same result as IsMapbasedAnalysis below.
		/// </summary>
		public bool ShowGebiet => m_vs.SymbolAnalysisLayer.Analyse is MapBasedAnalysis;

		public bool IsMapbasedAnalysis => m_vs.SymbolAnalysisLayer.Analyse is MapBasedAnalysis;

		#region CategoryGebiet

		[CategoryGebiet]
		[LTPropertyRes("Gebietsnummer", Condition ="IsMapbasedAnalysis", Order = 10)]
		public string GebKey
		{
			get
			{
				// The area number is the object ID for the symbol's index, rendered with ToString.
				var objectID = m_vs.SymbolAnalysisLayer.PunktAnalyse.ObjectID(m_vs.Index);
				return objectID.ToString();
			}
		}

		[CategoryGebiet]
		[LTPropertyRes("Gebietsname", Condition = "IsMapbasedAnalysis", Order = 11)]
		public string GebName
		{
			get
			{
				// A lookup that throws, an analysis that is not map-based, or an element lacking
				// INameProperty all yield null.
				try
				{
					var mapbasedAnalysis = m_vs.SymbolAnalysisLayer.PunktAnalyse as MapBasedAnalysis;
					if (mapbasedAnalysis == null)
						return null;
					var gl = mapbasedAnalysis.Layer;
					var objectID = m_vs.SymbolAnalysisLayer.PunktAnalyse.ObjectID(m_vs.Index);
					// Elements of the logical layer are indexed by the object ID, not by the
					// symbol's index.
					var nameProp = gl.LogicalLayer.Elements[objectID] as INameProperty;
					return nameProp == null ? null : nameProp.Name;
				}
				catch
				{
					return null;
				}
			}
		}
		#endregion

		#endregion

		#region Recordbased Analysis

		public bool IsRecordbasedAnalysis => m_vs.SymbolAnalysisLayer.Analyse is RecordbasedAnalysis;
		/// <summary>
		/// The record-based test looks at Analyse, while the persistent-ID flag is read from
		/// PunktAnalyse.
		/// </summary>
		public bool IsRecordbasedAnalysisWithPersistantObjectIDs => IsRecordbasedAnalysis && m_vs.SymbolAnalysisLayer.PunktAnalyse.HasPersistentObjectIDs;
		#region CategoryRecordInfos
		[CategoryRecordInfos]
		[LTPropertyRes("Nummer", Condition= "IsRecordbasedAnalysis", Order = 10)]
		public string Row => m_vs.Index.ToString();

		[CategoryRecordInfos]
		[LTPropertyRes("Schluessel", Condition = "IsRecordbasedAnalysisWithPersistantObjectIDs", Order = 11)]
		public string RecordKey
		{
			get
			{
				var analysis = m_vs.SymbolAnalysisLayer.PunktAnalyse as RecordbasedAnalysis;
				if (analysis == null)
					return string.Empty;
				var objectID = analysis.ObjectID(m_vs.Index);
				try
				{
					// Returns the caption of the first primary-key column, "=", then the object
					// ID; any exception returns an empty string.
					return analysis.GeoReferencableSelectedTable.Columns[analysis.GeoReferencableSelectedTable.PrimaryKey[0]].Caption
						+ "=" + objectID.ToString();
				}
				catch
				{
					return string.Empty;
				}
			}
		}
		#endregion
		#endregion

		public override int ShowBezeichnung => 0;

		/// <summary>
		/// Condition member for the individual-change rows. It returns a PropertyStates value as
		/// int, not a bool.
		/// </summary>
		public int AllowIndividualChanges
		{
			get
			{
				if (!m_vs.AllowIndividualChanges)
					return (int)BriveVik.Common.PropertyGrid.LTPropertyAttribute.PropertyStates.Hide;
				return (int)BriveVik.Common.PropertyGrid.LTPropertyAttribute.PropertyStates.Show;
			}
		}

		#region Category Sonstige Darstellung2
		[CategorySonstigeDarstellung2]
		[LTPropertyRes("OriginalpositionZeigen", Condition = "AllowIndividualChanges")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool ShowArrow
		{
			get
			{
				return m_vs.ShowArrow;
			}
			set
			{
				// Written straight to the symbol, with no validation or change notification here.
				m_vs.ShowArrow = value;
			}
		}

		/// <summary>
		/// Condition member for the Textposition row.
		/// </summary>
		public bool AllowChangeLabellingAnchor => m_vs.AllowChangeLabellingAnchor;

		[CategorySonstigeDarstellung2]
		[LTPropertyRes("Textposition", Condition = "AllowChangeLabellingAnchor")]
		[TypeConverter(typeof(AnchorStylesExtTypeConverter))]
		public AnchorStylesExt LabellingAnchor
		{
			get
			{
				return m_vs.LabellingAnchor;
			}
			set
			{
				m_vs.LabellingAnchor = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// Bool converter given the always-visible resource text first and the not-visible text second.
	/// </summary>
	public class VisibilityConverter : BriveVik.Common.TypeConverter.BoolTypeConverter
	{
		public VisibilityConverter() : base(PropertyPages_Resources.CustomVisibility_AlwaysVisible, PropertyPages_Resources.CustomVisibility_NotVisible)
		{ }
	}
}
