/*
 * Declares the MSHTML host UI handler interface and the sequential structs its methods pass, so a
 * managed site object can be handed to the browser as this COM interface. The browser calls
 * through the vtable, so inserting or reordering a method shifts every later slot.
 */
using System;
using System.Runtime.InteropServices;

namespace BriveVik.WinApi.MsHtml
{
	/// <summary>
	/// MSHTML host UI handler (mshtmhst.h); a hosting site implements it to customise the
	/// browser's UI. Methods in vtable order, every one returning its HRESULT.
	/// </summary>
	[ComImport]
	[Guid("BD3F23C0-D43E-11CF-893B-00AA00BDCE1A")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IDocHostUIHandler
	{
		/// <summary>
		/// PreserveSig hands the int result straight back to the browser instead of turning a
		/// failing HRESULT into an exception.
		/// </summary>
		[PreserveSig]
		int ShowContextMenu(int dwID, ref POINT pt, IntPtr pcmdtReserved, IntPtr pdispReserved);

		[PreserveSig]
		int GetHostInfo(ref DOCHOSTUIINFO info);

		[PreserveSig]
		int ShowUI(int dwID, IntPtr activeObject, IntPtr commandTarget, IntPtr frame, IntPtr doc);

		[PreserveSig]
		int HideUI();

		[PreserveSig]
		int UpdateUI();

		[PreserveSig]
		int EnableModeless(bool fEnable);

		[PreserveSig]
		int OnDocWindowActivate(bool fActivate);

		[PreserveSig]
		int OnFrameWindowActivate(bool fActivate);

		[PreserveSig]
		int ResizeBorder(ref COMRECT rect, IntPtr doc, bool fFrameWindow);

		[PreserveSig]
		int TranslateAccelerator(ref MSG msg, ref Guid group, int nCmdID);

		[PreserveSig]
		int GetOptionKeyPath([Out, MarshalAs(UnmanagedType.LPArray)] string[] pbstrKey, int dw);

		[PreserveSig]
		int GetDropTarget(IntPtr pDropTarget, out IntPtr ppDropTarget);

		[PreserveSig]
		int GetExternal([MarshalAs(UnmanagedType.IDispatch)] out object ppDispatch);

		[PreserveSig]
		int TranslateUrl(int dwTranslate, [MarshalAs(UnmanagedType.LPWStr)] string strURLIn, [MarshalAs(UnmanagedType.LPWStr)] out string pstrURLOut);

		[PreserveSig]
		int FilterDataObject(IntPtr pDO, out IntPtr ppDORet);
	}

	/// <summary>
	/// DOCHOSTUIINFO: filled in by GetHostInfo.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DOCHOSTUIINFO
	{
		public int cbSize;
		/// <summary>
		/// A bitwise OR of DOCHOSTUIFLAG values; ENABLE_FORMS_AUTOCOMPLETE | DPI_AWARE gives
		/// 0x40004000.
		/// </summary>
		public int dwFlags;
		public int dwDoubleClick;
		/// <summary>
		/// Kept as IntPtr, so the marshaller passes these two pointers through unchanged.
		/// </summary>
		public IntPtr pchHostCss;
		public IntPtr pchHostNS;
	}

	/// <summary>
	/// DOCHOSTUIFLAG values for DOCHOSTUIINFO.dwFlags.
	/// </summary>
	[Flags]
	public enum DOCHOSTUIFLAG : int
	{
		ENABLE_FORMS_AUTOCOMPLETE = 0x00004000,
		DPI_AWARE = 0x40000000,
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int x;
		public int y;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct COMRECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct MSG
	{
		public IntPtr hwnd;
		public int message;
		public IntPtr wParam;
		public IntPtr lParam;
		public int time;
		/// <summary>
		/// The message point is split into pt_x and pt_y, keeping the native field order of the
		/// embedded POINT.
		/// </summary>
		public int pt_x;
		public int pt_y;
	}
}
