/*
 * Flag roles of a geo column that combine bitwise, so ElementProperty | Key gives 3.
 */
using System;


namespace BriveVik.Maps.Providers.Data
{
	[Flags]
	public enum GeoColumnRoles
        {
            None = 0,
			ElementProperty = 1,
			Key = 2
		}
}
