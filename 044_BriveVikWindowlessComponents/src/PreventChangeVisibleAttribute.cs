using System;
using System.ComponentModel;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Der Sichtbarkeitszustand des Elements kann nicht geändert werden.
    /// </summary>
    [Description("Sichtbarkeitszustand des Elements kann nicht geändert werden")]
    public class PreventChangeVisibleAttribute : Attribute
    {
    }
}
