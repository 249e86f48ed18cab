/*
 * Defines a key source that reports whether it can supply base keys for a destination
 * AggregationStructure and yields them. It also holds selected and marked key collections, a
 * Sel/Mark switch, and default and warning messages.
 */
using System.Collections.Generic;
using BriveVik.Maps.Aggregation.Physical;


namespace BriveVik.Easymap.Aggregation.Assignment.DragDrop {
	public enum ZuordnungSelectedKeysType {
		Sel,
		Mark
	}

	public interface IZuordnungData {
		bool CanProvideBaseKeys( AggregationStructure destination );
		IEnumerable<object> GetBaseKeys( AggregationStructure destination );

		IEnumerable<object> SelKeys { get; set; }
		IEnumerable<object> MarkedKeys { get; set; }
		ZuordnungSelectedKeysType SelectedKeysType { get; set; }
		IEnumerable<object> SelectedKeys { get; }

		string DefaultMessage { get; set; }
		string WarningMessage { get; set; }
	}
}
