/*
 * Restricts what the analysis editing controller offers to the structures that belong to the
 * implant's aggregation calculation. The supported structures are the base layers found
 * recursively under the calculation's structure, after first unwrapping a multi-base-layer
 * structure. A table is valid only if it is a DynamicBasisdatenView created for one of those
 * structures. A layer is valid only if its logical layer matches one of them. As a data column,
 * only the column named "Key" is accepted.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Aggregation.Calculations;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Data.Providers;


namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.Editors
{
	internal class BausteinAggregatAnalyseObjectFilter : ISpecializedAnalysisEditingControllerFilters
	{
		private BausteinAnalyseImplantat m_implantat;

		public BausteinAggregatAnalyseObjectFilter(BausteinAnalyseImplantat implantat)
		{
			m_implantat = implantat;
		}

		/// <summary>
		/// A Mehrbasislayer is replaced by its base layer; if that base layer is not an
		/// AggregationStructure, no structures are supported.
		/// </summary>
		public static IEnumerable<IGeographicStructure> GetSupportedStuctures(AggregationStructure struktur)
		{
			if (struktur.StructureType == AggregationStructure.AggregationStructureTypes.Mehrbasislayer)
			{
				struktur = struktur.BaseLayer as AggregationStructure;
			}
			if (struktur == null)
			{
				return new IGeographicStructure[0];
			}
			return StructuralTree.GetBaseLayersRecursive(struktur);
		}

		public IEnumerable<IGeographicStructure> SupportedStuctures
		{
			get
			{
				if (m_implantat?.Berechnung == null)
				{
					return new IGeographicStructure[0];
				}
				return GetSupportedStuctures(m_implantat.Berechnung.Struktur);
			}
		}

		public bool IsTableValid(object dataSource)
		{
			ViewDataSource view = dataSource as ViewDataSource;
			if (view == null)
			{
				return false;
			}
			var dv = (view.View as DynamicBasisdatenView);
			if (dv == null)
			{
				return false;
			}
			// With no calculation or structure to check against, any DynamicBasisdatenView is
			// accepted.
			if (m_implantat.Berechnung == null || m_implantat.Berechnung.Struktur == null)
			{
				return true;
			}
			foreach (var xx in SupportedStuctures)
			{
				LTComponent cx = xx as LTComponent;
				// Logical layers that are not components themselves are resolved to their holder
				// component through the document's aggregation structure manager.
				if (cx == null && xx is ILogicalLayer && dv.Document != null)
				{
					cx = BaseLayerHolderComponent.Find(dv.Document.AggregationStructureManager.Items, xx as ILogicalLayer);
				}
				// Matching is by name: the view's CreatedForStructureName must equal the
				// component's Name.
				if (cx != null && dv.Properties.CreatedForStructureName == cx.Name) { return true; }
			}
			return false;
		}

		public bool IsLayerValid(GeographicLayer layer)
		{
			foreach (var xx in SupportedStuctures)
			{
				if (BaseLayerComparer.Instance.Equals(layer.LogicalLayer, xx))
				{
					return true;
				}
			}
			return false;
		}

		public bool IsColumnValid(Column column, ColumnUsages columnUsage)
		{
			// Only the data-column usage is restricted; every other usage passes.
			if(columnUsage != ColumnUsages.AsDataColumn) { return true; }
			var ds = column?.DataSource;
			var vs = ds as ViewDataSource;
			TraceHelper.Assert((vs?.View as DynamicBasisdatenView) != null);
			// Compares the innermost column name, so a wrapped column still matches on its
			// underlying name; a null column yields false.
			if (column?.InnerMostColumnName == "Key")
			{
				return true;
			}
			return false;
		}
	}
}
