/*
 * Extends IPolylineView3 with a read-only accessor for the polyline draw style.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace KERNELLib
{
	[TypeIdentifier("{A36FAB9B-CA09-413A-AA7B-4406B752A92B}", "KERNELLib.IPolylineView4")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("A36FAB9B-CA09-413A-AA7B-4406B752A92B")]
	[ComImport]
	public interface IPolylineView4 : IPolylineView3
	{
		/// <summary>
		/// The style comes back through an out parameter as an EDrawStyle value, and this interface
		/// declares no matching setter.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void get_DrawStyle(out EDrawStyle pVal);
	}
}
