using System;
using System.Windows.Forms;

using BriveVik.Common.Controls;
using BriveVik.Common.UIElements;

using CALLER_IWINDOW = BriveVik.Common.UIElements.IWindow;

namespace System.Windows.Forms
{
    /// <summary>
    /// Displays a progress modal dialog box, than runs background.
    /// </summary>
    public class PleaseWait : Progress
    {
        /// <summary>
        /// Creates the dialog Window without a parent given: the form is looked up as for a null
        /// parent.
        /// </summary>
        public PleaseWait()
            : base((IWin32Window)null, null, false)
        { }

        /// <summary>
        /// Creates the dialog Window without a static text.
        /// </summary>
        /// <param name="parent">Handle needed to create the background ModalProgress dialog.</param>
        public PleaseWait(IWin32Window parent)
            : base(parent, null, false)
        { }

        /// <summary>
        /// Creates the dialog Window without a static text.
        /// </summary>
        /// <param name="parent">Handle needed to create the background ModalProgress dialog.</param>
        public PleaseWait(CALLER_IWINDOW parent)
            : base(parent.ToWin32(), null, false)
        { }

        /// <summary>
        /// Creates the dialog Window with a static text.
        /// </summary>
        /// <param name="parent">Handle needed to create the background ModalProgress dialog.</param>
        /// <param name="action">Specifies the static text to be shown in the dialog box.</param>
        public PleaseWait(IWin32Window parent, string action)
            : base(parent, action, false)
        { }

        /// <summary>
        /// Creates the dialog Window with a static text.
        /// </summary>
        /// <param name="parent">Handle needed to create the background ModalProgress dialog.</param>
        /// <param name="action">Specifies the static text to be shown in the dialog box.</param>
        public PleaseWait(CALLER_IWINDOW parent, string action)
            : base(parent.ToWin32(), action, false)
        { }
    }
}
