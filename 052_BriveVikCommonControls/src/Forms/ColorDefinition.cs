using System.Drawing;

namespace BriveVik.Common.Controls.Forms
{
    /// <summary>
    /// Fixed colours of the MetroForm frame.
    /// </summary>
    internal static class ColorDefinition
    {
        public static Color DisabledButtonColor => Color.FromArgb(109, 109, 109);
    }
}
