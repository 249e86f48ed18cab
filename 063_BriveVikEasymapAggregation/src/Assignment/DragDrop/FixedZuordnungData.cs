/*
 * Drag-and-drop assignment data whose source is a fixed geographic structure. The selected keys
 * come from SelKeys or MarkedKeys, depending on SelectedKeysType. GetBaseKeys returns them
 * unchanged when there is no destination or when the destination's base layer matches the source.
 * When the destination itself matches, it expands each key into its contained segments through the
 * destination's DualReference. Any other destination throws, and CanProvideBaseKeys tests for the
 * two matching cases.
 */
namespace BriveVik.Easymap.Aggregation.Assignment.DragDrop
{
	using Physical = BriveVik.Maps.Aggregation.Physical;
	using Common = BriveVik.Maps.Aggregation.Common;
	using Collections = System.Collections.Generic;
	using Common2 = BriveVik.Maps.Providers;

	public class FixedZuordnungData : IZuordnungData
	{
		private Common2.IGeographicStructure m_src;

		public Common2.IGeographicStructure AssignSource
		{
			get { return m_src; }
			set { m_src = value; }
		}

		public Collections.IEnumerable<object> SelKeys { get; set; }

		public Collections.IEnumerable<object> MarkedKeys { get; set; }

		public ZuordnungSelectedKeysType SelectedKeysType { get; set; }

		public Collections.IEnumerable<object> SelectedKeys
		{
			// Mark selects MarkedKeys; any other value selects SelKeys.
			get { return (SelectedKeysType == ZuordnungSelectedKeysType.Mark) ? (MarkedKeys) : (SelKeys); }
		}

		public string DefaultMessage { get; set; }

		public string WarningMessage { get; set; }

		public bool CanProvideBaseKeys(Physical.AggregationStructure destination)
		{
			return Common.BaseLayerComparer.Instance.Equals(destination.BaseLayer, AssignSource) ||
				Common.BaseLayerComparer.Instance.Equals(destination, AssignSource);
		}

		/// <summary>
		/// This is an iterator, so the segments are looked up only when the result is enumerated.
		/// </summary>
		private static Collections.IEnumerable<object> GetAllContainedSegments(Collections.IEnumerable<object> keys, Physical.AggregationStructure destination)
		{
			foreach (object key in keys)
			{
				foreach (object k in destination.DualReference.ContainedSegments(key))
				{
					yield return k;
				}
			}
		}

		public Collections.IEnumerable<object> GetBaseKeys(Physical.AggregationStructure destination)
		{
			if (destination == null)
			{
				return SelectedKeys;
			}

			// The destination itself is tested first, so when both it and its base layer match,
			// segment expansion wins.
			if (Common.BaseLayerComparer.Instance.Equals(destination, AssignSource))
			{
				return GetAllContainedSegments(SelectedKeys, destination);
			}

			if (Common.BaseLayerComparer.Instance.Equals(destination.BaseLayer, AssignSource))
			{
				return SelectedKeys;
			}

			// Reached only when CanProvideBaseKeys would return false for this destination.
			throw new System.InvalidOperationException("104023052011");
		}
	}
}
