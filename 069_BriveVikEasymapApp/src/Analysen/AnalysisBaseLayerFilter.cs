/*
 * Decides whether a geographic layer may serve as the basis of an analysis by checking both the
 * layer's own type and the type of its logical layer against an allowed list and a fixed forbidden
 * list. A match in either list counts if either of the two types matches. Any forbidden match
 * overrides an allowed one.
 */
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;

namespace BriveVik.Easymap.App.Analysen
{
	/// <summary>
	/// Filter, bestimmt, welche Layer als Grundlage einer Analyse benutzt werden dürfen.
	/// </summary>
	public class AnalysisBaseLayerFilter
	{
		/// <summary>
		/// By default, only layers matching ILogicalAreaLayer are allowed.
		/// </summary>
		public AnalysisBaseLayerFilter()
			: this(new Type[] { typeof(ILogicalAreaLayer) })
		{
		}

		/// <summary>
		/// Shared by every instance and not settable through a constructor, so these types are
		/// rejected even when passed as allowed.
		/// </summary>
		private Type[] m_forbiddenGeographicLayerTypes = new Type[] { 
		typeof(BriveVik.Maps.Analysis.Layers.AnalysisGeographicLayer), 
		typeof(ILogicalDeadBorderLayer) };

		public AnalysisBaseLayerFilter(Type[] allowedGeographicLayerTypes)
		{
			m_allowedGeographicLayerTypes = allowedGeographicLayerTypes;
		}

		private Type[] m_allowedGeographicLayerTypes;

		public bool IsValidLayer(GeographicLayer layer)
		{
			ILogicalLayer logicalLayer = layer.LogicalLayer;
			Type logicalType = logicalLayer.GetType();
			Type geoType = layer.GetType();
			// Starts invalid, so an empty allowed list rejects every layer.
			bool valid = false;
			for (int i = 0; i < m_allowedGeographicLayerTypes.Length; i++)
			{
				if (BriveVik.Common.Utilities.TypeHelpers.MatchType(logicalType, m_allowedGeographicLayerTypes[i])
				|| BriveVik.Common.Utilities.TypeHelpers.MatchType(geoType, m_allowedGeographicLayerTypes[i]))
				{
					valid = true;
				}
			}
			for (int i = 0; i < m_forbiddenGeographicLayerTypes.Length; i++)
			{
				if (BriveVik.Common.Utilities.TypeHelpers.MatchType(logicalType, m_forbiddenGeographicLayerTypes[i])
				|| BriveVik.Common.Utilities.TypeHelpers.MatchType(geoType, m_forbiddenGeographicLayerTypes[i]))
				{
					valid = false;
				}
			}
			return valid;
		}
	}
}
