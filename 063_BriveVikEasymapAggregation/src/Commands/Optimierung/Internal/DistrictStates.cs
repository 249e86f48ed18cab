/*
 * Flags enum: New and Deleted are separate bits and can combine, while Default means neither is
 * set.
 */
using System;

namespace BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal
{
	[Flags]
	public enum DistrictStates { Default = 0, New = 1, Deleted = 2 };
}
