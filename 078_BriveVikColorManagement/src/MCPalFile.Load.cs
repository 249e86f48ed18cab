using System;
using BriveVik.Common.Graphics;

namespace BriveVik.ColorManagement
{
    public partial class MCPalFile
    {
        /// <summary>
        /// The colours of a palette file (*.pal, as PalFile reads it) as GDI+ colours; null when
        /// the file holds no palette.
        /// </summary>
        public static System.Drawing.Color[] LoadFromFile(string filename)
        {
            BriveVik.Drawing.Color[] colors = PalFile.LoadFromFile(filename);
            if (colors == null)
            {
                return null;
            }
            System.Drawing.Color[] result = new System.Drawing.Color[colors.Length];
            for (int n = 0; n < colors.Length; n++)
            {
                result[n] = System.Drawing.Color.FromArgb(colors[n].ToArgb());
            }
            return result;
        }
    }
}
