// Stand-in for the native half of the open-file control (BriveVik.Printing.UI.CtrlOpenFile): the
// C++ class COpenFilePanel that hosted the Windows open-file dialog inside the control. That
// native code is not available; only the layout the managed code reads is kept.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// The native open-file panel as CtrlOpenFile sees it: the window handle of the hosted dialog
/// lies at byte offset 32.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 36)]
internal struct COpenFilePanel
{
    [FieldOffset(32)]
    public int m_hWnd;
}
