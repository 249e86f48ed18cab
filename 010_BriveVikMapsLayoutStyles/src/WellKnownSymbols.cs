/*
 * Lists basic symbol shapes. None comes first, so it is the zero default.
 */
using BriveVik.Maps.Layout.Styles.UI;
using System.ComponentModel;

namespace BriveVik.Maps.Layout.Styles
{
	[TypeConverter(typeof(WellKnownSymbolsConverter))]
	public enum WellKnownSymbols
	{
		None, 
		Circle, 
		Square, 
		Triangle, 
		Star
	}
}
