using System;
using System.ComponentModel;

namespace System
{
    /// <summary>
    /// Delegate that returns a font.
    /// </summary>
    /// <param name="context">Context.</param>
    /// <param name="defaultResult">Used when nothing is returned by subscribers.</param>
    /// <returns>A font object for use by editor.</returns>
    public delegate BriveVik.Drawing.Font GetFontDelegate(ITypeDescriptorContext context, BriveVik.Drawing.Font defaultResult);

    /// <summary>
    /// Delegate that returns a color.
    /// </summary>
    /// <param name="context">Context.</param>
    /// <param name="defaultResult">The result of whatever real process does the color lookups.</param>
    /// <returns>An ARGB Color.</returns>
    public delegate BriveVik.Drawing.Color GetColorDelegate(ITypeDescriptorContext context, BriveVik.Drawing.Color defaultResult);
}
