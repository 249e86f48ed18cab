/*
 * Point analysis bound to a layer's indexed objects: it gives each object's geographic position
 * and label. It offers BeginDraw and EndDraw alongside per-object and per-label draw calls, each
 * of which returns the rectangle it drew. It also reports capabilities, editing mode, the arrow
 * style and a logical filter for a mask, and takes notice of moved objects.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Analysis.Layers
{
	public interface ILayerBoundPointAnalysis :
		IIndexedOutputObjectsAnalysis
	{
		bool ResetManualMovementsIfObjectPositionChanged { get; }

		IGeoCoordinate ObjectPosition(int n);

		void BeginDraw(AnalysisPaintArgs paintArgs);
		RectangleF DrawObject(PointAnalysisPaintArgs paintArgs);
		string GetObjectLabel(int n);
		RectangleF DrawLabel(DrawAnalysisLabelArgs labellingArgs);
		void EndDraw(AnalysisPaintArgs paintArgs);

		bool EditingMode
		{
			get;
		}
		ILinearStyle StylePosArrows {
			get;
		}

		LayerBoundPointAnalysisCapabilities PointAnalysisCapabilities { get; }

		IFilter GetLogicalFilter(Providers.Masks.IMask m);

		void RealizeCurrentMeasurementFactor();
		void InformLayerObjectMoved(int n);
	}
}
