/*
 * Flags values occupy bits 0, 1, 8 and 9, so reference and property-store choices combine; zero
 * matches no member.
 */
using System;


namespace BriveVik.Easymap.Aggregation.Factories {
	[Flags]
	public enum CreateViewOptions {
		BasicReference = 1,
		ReferenceView = 2,
		BasicPropertyStore = 256,
		PropertyStoreView = 512,
	}
}
