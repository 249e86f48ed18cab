/*
 * Declares two small types: event data that carries an editing control, and an attribute that
 * stores a SizeMode value on whatever it is applied to.
 */
using System;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Mouse.Selektion
{
    public class EditControlCreatedArgs : EventArgs
    {
        /// <summary>
        /// Internal, so only code in this assembly can create these arguments.
        /// </summary>
        internal EditControlCreatedArgs(Editor.IWindowlessComponentEditingControl editControl)
        {
            EditControl = editControl;
        }

        public Editor.IWindowlessComponentEditingControl EditControl { get; private set; }
    }

    public class DisableSizeModesAttribute : Attribute
    {
        public SizeMode DisabledSizeModes { get; set; }

        public DisableSizeModesAttribute(SizeMode sm)
        {
            DisabledSizeModes = sm;
        }
    }
}
