/*
 * Collects the layers of one map and derives a reducing mask from the first area layer that
 * provides masks. The mask is built only when that layer has an element keyed by DBNull with a
 * non-empty area. It covers the keys of all elements that pass IsNotNullOrDBNull.
 * ApplyReducedMasks saves the map's mask and sets the reduced one, and RestoreMask puts the saved
 * mask back, so the two are called as a pair. The map is the GeographicArea of the first layer
 * added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Easymap.Controls.MapViewHelper.Kartenexport {
	using WindowlessComponents = global::BriveVik.WindowlessComponents;
	internal class DBNullMaskHandler {
		private List<WindowlessComponents.Special.Predefined.GeographicLayer> m_layers = new List<WindowlessComponents.Special.Predefined.GeographicLayer>();
		private Maps.Providers.Masks.IMask m_additionalMask;
		private Maps.Providers.Masks.IMask m_currentMask;
		public void AddLayer(WindowlessComponents.Special.Predefined.GeographicLayer gl) {
			m_layers.Add(gl);

			if (!(gl.LogicalLayer is Maps.Providers.ILogicalAreaLayer)) return;
			// Only the first qualifying layer yields a mask; later layers are just added to the
			// list.
			if (m_additionalMask != null) return;
			var gst = gl.LogicalLayer as Maps.Providers.Masks.IMaskProvider;
			if (gst == null) return;
			var lel = gl.LogicalLayer.Elements[DBNull.Value];
			if (lel == null || IsAreaEmpty(lel)) return;

			m_additionalMask = gst.GetMask(gl.LogicalLayer.Elements.Cast<Maps.Providers.ILayerElement>().Select(_el => _el.Key).Where(o => o.IsNotNullOrDBNull()));
		}
		private static bool IsAreaEmpty(Maps.Providers.ILayerElement lel) {
			// Rectangle-bound elements are tested by their placement and all others by their
			// polygon's area.
			if (lel is Common.Interfaces.ControlBehaviour.IRectBound) return BriveVik.Drawing.RectangleFExtensions.IsAreaEmpty((lel as Common.Interfaces.ControlBehaviour.IRectBound).ParentPlacement);
			return (lel as Maps.Providers.IPolygonBound).Shape.Area == 0;
		}
		public void Clear() {
			m_layers.Clear();
			m_additionalMask = null;
		}
		private WindowlessComponents.Special.Predefined.GeographicArea Map => m_layers.Count == 0 ? null : m_layers.First().GeographicArea;
		public void ApplyReducedMasks() {
			if (m_additionalMask == null) return;
			if (Map == null) return;
			// The saved mask is what RestoreMask reinstates. Calling this twice without
			// RestoreMask in between would save the already reduced mask.
			m_currentMask = Map.Mask;

			Maps.Providers.Masks.IMask newMask;
			// Without an existing mask, the additional mask is used alone; otherwise only the
			// intersection remains.
			if (m_currentMask == null) {
				newMask = m_additionalMask;
			} else {
				newMask = m_currentMask.IntersectWith(m_additionalMask);
			}
			Map.Mask = newMask;
		}
		public void RestoreMask() {
			if (m_additionalMask == null) return;
			if (Map == null) return;
			Map.Mask = m_currentMask;
		}
	}
}
