/*
 * Builds masks from an area layer by splitting its polygons into border polylines labelled with
 * the keys of the areas on either side, then assembling the outline of a chosen key set. The
 * splitters are built lazily by the first GetMaskPolygon call and cached in a list sorted by key.
 * Setting a different AreaLayer or NormalizeKeys, or calling Invalidate or Dispose, disposes them,
 * so the next call rebuilds. A border whose other side is also selected is left out, so
 * neighbouring selected areas merge into one outline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Comparison;
using BriveVik.Geometry;

namespace BriveVik.Maps.Providers.Masks
{
	public class PolygonSplitterMaskProvider : IDisposable
	{
		private List<LabelledPolyline> m_splitters;
		private ILogicalAreaLayer logicalAreaLayer;
		private bool _NormalizeKeys;

		public PolygonSplitterMaskProvider()
		{
		}

		public PolygonSplitterMaskProvider(ILogicalAreaLayer areaLayer)
		{
			AreaLayer = areaLayer;
		}

		public void Dispose()
		{
			DisposeSplitters();
		}

		public ILogicalAreaLayer AreaLayer
		{
			get { return logicalAreaLayer; }
			set
			{
				if (logicalAreaLayer == value)
					return;
				Invalidate();
				logicalAreaLayer = value;
			}
		}

		public void Invalidate()
		{
			DisposeSplitters();
		}

		private void DisposeSplitters()
		{
			if (m_splitters == null)
				return;
			foreach (LabelledPolyline splitter in m_splitters)
			{
				if (splitter.Polyline != null)
					splitter.Polyline.Dispose();
				splitter.Polyline = null;
			}
			m_splitters = null;
		}

		public bool NormalizeKeys
		{
			get { return _NormalizeKeys; }
			set
			{
				if (_NormalizeKeys == value)
					return;
				_NormalizeKeys = value;
				Invalidate();
			}
		}

		public Func<ILayerElement, object> KeyAccessor { get; set; }

		/// <summary>
		/// When KeyAccessor is set, it replaces the element's own Key as the label of that area.
		/// </summary>
		private object GetElementKey(ILayerElement le)
		{
			if (KeyAccessor == null)
				return le.Key;
			return KeyAccessor(le);
		}

		/// <summary>
		/// Building and lookup both pass keys through here, so the two sides match; that is why
		/// toggling NormalizeKeys discards the built splitters.
		/// </summary>
		private object NormalizeKey(object key)
		{
			if (NormalizeKeys)
				return LTGeneralKeyComparer.GetNormalizedString(key);
			return key;
		}

		private void BuildSplitters()
		{
			if (AreaLayer == null)
				return;
			PolygonSplitterF splitter = new PolygonSplitterF();
			foreach (ILayerElement element in AreaLayer.Elements)
			{
				object key = NormalizeKey(GetElementKey(element));
				splitter.Add(((IPolygonBound)element).Shape, key);
			}
			DisposeSplitters();
			// Each border yields up to two entries, one for each side that has a tag, so a shared
			// border is found from either area; Key2 keeps the tag of the other side, which may be
			// null.
			m_splitters = new List<LabelledPolyline>((int)AreaLayer.Elements.Count * 4);
			foreach (PolygonSplitterF.ResultingPolylineF result in splitter.Polylines)
			{
				if (result.LeftTag != null)
				{
					LabelledPolyline left = new LabelledPolyline();
					left.Key = result.LeftTag;
					left.Key2 = result.RightTag;
					left.Polyline = new PolylineF(result.Polyline);
					m_splitters.Add(left);
				}
				if (result.RightTag != null)
				{
					LabelledPolyline right = new LabelledPolyline();
					right.Key = result.RightTag;
					right.Key2 = result.LeftTag;
					right.Polyline = new PolylineF(result.Polyline);
					m_splitters.Add(right);
				}
			}
			// Sorted by Key for the binary search in GetMaskPolygon, so all keys must be
			// IComparable and comparable with each other.
			m_splitters.Sort();
		}

		public PolyPolygonF GetMaskPolygon(IEnumerable keys)
		{
			if (AreaLayer == null)
				throw new InvalidOperationException();
			if (m_splitters == null)
				BuildSplitters();
			ILookup<object, object> selectedKeys = keys.Cast<object>().ToLookup(key => NormalizeKey(key));
			LabelledPolyline probe = new LabelledPolyline();
			PolyPolygonFBuilder builder = new PolyPolygonFBuilder();
			foreach (object key in keys)
			{
				probe.Key = NormalizeKey(key);
				// BinarySearch lands on any entry with this key; the first loop steps back to the
				// first such entry, and the second collects all of them.
				int index = m_splitters.BinarySearch(probe);
				if (index < 0)
					continue;
				while (index > 0 && m_splitters[index].CompareTo(m_splitters[index - 1]) == 0)
					index--;
				while (index < m_splitters.Count && m_splitters[index].CompareTo(probe) == 0)
				{
					LabelledPolyline splitter = m_splitters[index];
					if (splitter.Key2 == null || !selectedKeys.Contains(splitter.Key2))
						builder.AddBorder(splitter.Polyline.Points);
					index++;
				}
			}
			try
			{
				return new PolyPolygonF(builder.PolyPolygon);
			}
			finally
			{
				builder.Dispose();
			}
		}

		private class LabelledPolyline : IComparable<LabelledPolyline>
		{
			public object Key;
			public object Key2;
			public PolylineF Polyline;

			public int CompareTo(LabelledPolyline other)
			{
				return ((IComparable)Key).CompareTo(other.Key);
			}
		}
	}
}
