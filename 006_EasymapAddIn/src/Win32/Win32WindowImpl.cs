using System;
using System.Windows.Forms;

namespace Easymap.AddIn.Win32
{
    /// <summary>
    /// A native window handle as owner for Windows Forms dialogs.
    /// </summary>
    internal sealed class Win32WindowImpl : IWin32Window
    {
        internal Win32WindowImpl(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
