/*
 * Callbacks that take an array of ILTComponent or of WindowlessComponent and return a bool.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.MapViewHelper
{
    public delegate bool LTComponentsProc(ILTComponent[] cmps);

    public delegate bool WindowlessComponentsProc(WindowlessComponent[] cmps);
}
