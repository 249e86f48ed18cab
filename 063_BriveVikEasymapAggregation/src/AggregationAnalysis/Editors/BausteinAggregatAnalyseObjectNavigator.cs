/*
 * Wraps another analysis editing controller and narrows what it offers to the structure of the
 * implant's calculation. Tables and layers from the wrapped controller are filtered against the
 * supported structures, maps pass through unchanged, and a group-by column request is reduced to a
 * single column. The supported structures are the calculation's structure and its recursive base
 * layers, with a subdistrict structure first replaced by its base layer. They are recomputed on
 * each access, so they follow changes to the implant's calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.Editors
{
	internal class BausteinAggregatAnalyseObjectNavigator : IAnalysisEditingController
	{
		#region ** members

		private IAnalysisEditingController m_basis;
		private BausteinAnalyseImplantat m_implantat;

		#endregion ** members

		#region ** public

		/// <summary />
		public BausteinAggregatAnalyseObjectNavigator(BausteinAnalyseImplantat implantat, IAnalysisEditingController basis)
			: base()
		{
			this.m_basis = basis;
			this.m_implantat = implantat;
		}

		/// <summary />
		public static IEnumerable<IGeographicStructure> GetSupportedStuctures(AggregationStructure struktur)
		{
			// A subdistrict structure is swapped for its base layer; if that base layer is not an
			// AggregationStructure, the cast yields null and the result is empty.
			if (struktur.StructureType == AggregationStructure.AggregationStructureTypes.Subdistrict)
				struktur = struktur.BaseLayer as AggregationStructure;
			if (struktur == null)
				return new IGeographicStructure[0];

			return StructuralTree.GetBaseLayersRecursive(struktur);
		}

		/// <summary />
		public IEnumerable<IGeographicStructure> SupportedStuctures
		{
			get
			{
				// Without an implant or a calculation, nothing is supported, so IsAllowedLayer
				// then rejects every layer.
				if (this.m_implantat == null || this.m_implantat.Berechnung == null) return new IGeographicStructure[0];
				return GetSupportedStuctures(this.m_implantat.Berechnung.Struktur);
			}
		}

		#endregion ** public

		private bool IsAllowedTable(object rtp)
		{
			var td = rtp as DynamicBasisdatenView;
			if (td == null) return false;

			// Tables are only narrowed when a calculation with a structure exists; otherwise every
			// DynamicBasisdatenView passes, while other objects are still rejected above.
			if (this.m_implantat.Berechnung == null || this.m_implantat.Berechnung.Struktur == null) return true;

			foreach (IGeographicStructure sup in this.SupportedStuctures)
			{
				ILTComponent supported = sup as ILTComponent;
				// A logical layer that is not itself a component is looked up in the table's
				// document to find the component holding it, so that a name is available for the
				// comparison below.
				if (supported == null && sup is ILogicalLayer && td.Document != null)
				{
					supported = BaseLayerHolderComponent.Find(td.Document.AggregationStructureManager.Items, sup as ILogicalLayer);
				}

				// A table matches when it was created for a structure whose component name equals
				// that of a supported structure.
				if (supported != null && td.Properties.CreatedForStructureName == supported.Name)
					return true;
			}

			return false;
		}

		private bool IsAllowedLayer(GeographicLayer gl)
		{
			foreach (IGeographicStructure sup in this.SupportedStuctures)
			{
				if (BaseLayerComparer.Instance.Equals(gl.LogicalLayer, sup))
					return true;
			}

			return false;
		}

		#region IAnalysisEditingController Member

		/// <summary />
		public IEnumerable<object> GetTables()
		{
			return this.m_basis.GetTables().Where(IsAllowedTable);
		}

		/// <summary />
		public IEnumerable<GeographicLayer> GetLayers()
		{
			return this.m_basis.GetLayers().Where(IsAllowedLayer);
		}

		/// <summary />
		public IEnumerable<GeographicArea> GetMaps()
		{
			return this.m_basis.GetMaps();
		}

		/// <summary>
		/// Other column requests pass through; the group-by column of a table is chosen below.
		/// </summary>
		public IEnumerable<Column> GetColumns(IDataSource table, ColumnUsages columnUsage = ColumnUsages.Generic)
		{
			if (columnUsage != ColumnUsages.GroupByColumn) return this.m_basis.GetColumns(table, columnUsage);

			// A group-by column whose innermost name is "Key" is preferred over all others.
			Column groupby = this.m_basis.GetColumns(table, ColumnUsages.GroupByColumn).Where(_col => _col.InnerMostColumnName == "Key").FirstOrDefault();
			if (groupby != null) return new[] { groupby };

			var available = this.m_basis.GetColumns(table, ColumnUsages.GroupByColumn).ToArray();
			// Without "Key", the first column is used, skipping a leading "BaseColor" when another
			// column follows; e.g. [BaseColor, Name] gives Name, and [Name, BaseColor] gives Name.
			if (available.Length >= 2 && available[0].InnerMostColumnName == "BaseColor") return new[] { available[1] };
			return new[] { available[0] };
		}

		#endregion IAnalysisEditingController Member
	}
}
