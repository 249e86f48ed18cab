/*
 * Exposes one chart part with its label, a get-only brush and the name of its data column.
 */
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IChartPart 
	{
		#region Chart

		string	Label{get;set;}
		Common.Graphics.Brush	Brush{get;}
		string	DataColumnName{get;set;}

		#endregion

	}
}
