/*
 * Answers two questions about an analysis layer: whether its element visibility depends on a
 * data-source filter, and the union of its visible element bounds. Layers that provide virtual
 * children are measured child by child; other layers use their own location bounds.
 */
using BriveVik.Maps.Analysis.Common;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Drawing;

namespace BriveVik.Maps.Analysis.Layers.Helper
{
	public static class VisibleElementBoundsHelper
	{

		public static bool ElementVisibilityIsDataSourceFilterDependent(Analysis a)
		{
			var wc = a.AnalyseLayer;

			var dcalSupport = (wc is SelfDrawnAnalysisLayer) || (wc is ShapeOutputLayer);
			if (!dcalSupport)
				return false;

			var vcplayer = wc as IVirtualChildProvidingLayer; 

			if (vcplayer != null)
				return true;

			return false;
		}

		public static RectangleF GetVisibleElementBounds(Analysis a)
		{
			var vcplayer = a.AnalyseLayer as IVirtualChildProvidingLayer;
			if (vcplayer != null)
			{
				var ret = RectangleF.EmptyGstv;
				foreach (var vc in vcplayer.EnumerateVChilds())
				{
					if (vc.Location.IsEmpty())
						continue;
					if (vc.Visible)
					{
						ret.Insert(vc.Location.Bounds);
					}
				}
				// If no child is both visible and located, the sentinel is unchanged and
				// RectangleF.Empty is returned.
				if (ret != RectangleF.EmptyGstv)
					return ret;
			}
			else
			{
				return a.AnalyseLayer.Location.Bounds;
			}
			return RectangleF.Empty;
		}
	}
}
