using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Kopplung.EditController;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Analysen
{
	/// <summary>
	/// Editing controller for one analysis: offers the document's tables and layers that the analysis
	/// may use (not itself, no analyses or analysis layers, only layers of the required logical layer
	/// types, for diagram analyses only tables with numeric columns).
	/// </summary>
	public class AnalysisDependentObjectNavigator : DefaultEditDataLayerController
	{
		private static readonly Type[] DefaultLayerTypes = new Type[] { typeof(ILogicalAreaLayer) };
		private static readonly Type[] ForbiddenLayerTypes = new Type[] { typeof(AnalysisGeographicLayer), typeof(ILogicalDeadBorderLayer) };

		private Type[] m_allowedLayerTypes;

		protected AnalysisDependentObjectNavigator(Analysis analysis, EMDocument doc, Type[] allowedLayerTypes)
			: base(doc, AnalyseGeocoderDefinitionRanges.All, KopplungTypes.Default)
		{
			Analysis = analysis;
			m_allowedLayerTypes = allowedLayerTypes ?? DefaultLayerTypes;
		}

		public Analysis Analysis { get; private set; }

		/// <summary>
		/// Controller for the analysis; layer types from the analysis (map-based) or the area layer default.
		/// </summary>
		public static IEMEditingController GetForAnalysis(Analysis a, EMDocument doc)
		{
			return GetForAnalysis(a, doc, false);
		}

		/// <summary>
		/// As <see cref="GetForAnalysis(Analysis, EMDocument)"/>; with extensions decoration and border
		/// layers are offered as well. The controller comes wrapped in a <see cref="FilteredEditingController"/>
		/// so that callers can narrow it and switch the coupling filter.
		/// </summary>
		public static IEMEditingController GetForAnalysis(Analysis a, EMDocument doc, bool enableExtensions)
		{
			Type[] types = (a as MapBasedAnalysis)?.RequiredLayerTypes ?? DefaultLayerTypes;
			if (enableExtensions)
				types = types.Union(new Type[] { typeof(ILogicalDecorationLayer), typeof(ILogicalBorderLayer) }).Distinct().ToArray();
			return new FilteredEditingController(new AnalysisDependentObjectNavigator(a, doc, types));
		}

		/// <summary>
		/// Controller for the analysis offering layers of the given logical layer types.
		/// </summary>
		public static IEMEditingController GetForAnalysis(Analysis a, EMDocument doc, Type[] requiredLayerTypes)
		{
			return new FilteredEditingController(new AnalysisDependentObjectNavigator(a, doc, requiredLayerTypes));
		}

		public override IEnumerable<object> GetTables()
		{
			foreach (var t in base.GetTables())
			{
				if (object.ReferenceEquals(t, Analysis))
					continue;
				if (t is Analysis || t is IAnalysisLayer)
					continue;
				if (Analysis is IDiagramAnalysis && !HasArithmeticalColumn(t))
					continue;
				yield return t;
			}
		}

		private static bool HasArithmeticalColumn(object table)
		{
			var ds = table.ToDataSource();
			if (ds == null)
				return false;
			foreach (Column c in ds.Columns)
			{
				if (!c.Hidden && c.DataType.IsArithmeticalType(c.TypeConverter))
					return true;
			}
			return false;
		}

		protected override IEnumerable<GeographicLayer> InternalGetLayers()
		{
			foreach (var gl in base.InternalGetLayers())
			{
				if (gl.LogicalLayer == null)
					continue;
				var t = gl.LogicalLayer.GetType();
				if (!m_allowedLayerTypes.Any(_a => LTComponentHelper.MatchType(t, _a)))
					continue;
				if (ForbiddenLayerTypes.Any(_f => LTComponentHelper.MatchType(t, _f)))
					continue;
				yield return gl;
			}
		}
	}
}
