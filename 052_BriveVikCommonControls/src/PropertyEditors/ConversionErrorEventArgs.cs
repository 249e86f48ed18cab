/*
 * Event data that carries a conversion error message, with a settable Handled flag that receivers
 * can use to mark the error as dealt with.
 */
using System;

namespace BriveVik.Common.Controls.PropertyEditors
{
    public class ConversionErrorEventArgs : EventArgs
    {
        public ConversionErrorEventArgs(string message)
        {
            this.Message = message;
        }
        public string Message { get; }

        public bool Handled { get; set; }
    }
}
