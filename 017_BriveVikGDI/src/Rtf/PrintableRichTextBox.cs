/*
 * Rich text box control, hidden from the designer toolbox, that adds one extended window-style bit
 * whenever its create parameters are read. Once its window handle exists, it sends one native
 * message to that window. Disposal runs a managed-release step before handing off to the base
 * class.
 */
using System.ComponentModel;
using BriveVik.GDI;
using System.Runtime.ExceptionServices;
using System;
using System.Windows.Forms;

namespace BriveVik.GDI.Rtf
{
    [ToolboxItem(false)]
    public partial class PrintableRichTextBox : RichTextBox
    {
        public PrintableRichTextBox()
        {
        }

        private void ReleaseManaged()
        {
        }


        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // The OR keeps every style bit the base class chose and only adds this one.
                cp.ExStyle |= 32;
                return cp;
            }
        }

        protected override unsafe void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            IntPtr ptr = this.Handle;
            // This runs after base.OnHandleCreated so the handle is valid, and it runs again
            // whenever the handle is recreated.
            Module1.SendMessageW((HWND__*)ptr.ToPointer(), 1226u, 1ul, 1L);
        }

        [HandleProcessCorruptedStateExceptions]
        unsafe protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block makes base disposal run even if ReleaseManaged throws.
                try
                {
                    ReleaseManaged();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
