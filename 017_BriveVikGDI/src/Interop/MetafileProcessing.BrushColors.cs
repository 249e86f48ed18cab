using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace BriveVik.GDI.Interop
{
    public partial class MetafileProcessing
    {
        /// <summary>
        /// The colours of the solid brushes a metafile creates (EMF CreateBrushIndirect and EMF+ solid brush
        /// objects), in the order they first appear.
        /// </summary>
        public static System.Drawing.Color[] GetUsedBrushColors(Metafile metafile)
        {
            var colors = new List<System.Drawing.Color>();
            using (var bitmap = new System.Drawing.Bitmap(1, 1))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.EnumerateMetafile(metafile, new System.Drawing.Point(0, 0), (type, flags, size, data, callbackData) =>
                {
                    if (data == IntPtr.Zero || size < 12)
                        return true;
                    byte[] bytes = new byte[size];
                    Marshal.Copy(data, bytes, 0, size);
                    System.Drawing.Color? color = null;
                    // CreateBrushIndirect: brush index, then LOGBRUSH (style, COLORREF r g b 0, hatch); style 0 is solid.
                    if (type == EmfPlusRecordType.EmfCreateBrushIndirect && BitConverter.ToUInt32(bytes, 4) == 0)
                        color = System.Drawing.Color.FromArgb(bytes[8], bytes[9], bytes[10]);
                    // EMF+ object record holding a brush (object type 1 in flag bits 8-14): version, brush type 0 (solid), ARGB.
                    else if (type == EmfPlusRecordType.Object && ((flags >> 8) & 0x7F) == 1 && BitConverter.ToUInt32(bytes, 4) == 0)
                        color = System.Drawing.Color.FromArgb(BitConverter.ToInt32(bytes, 8));
                    if (color.HasValue && !colors.Contains(color.Value))
                        colors.Add(color.Value);
                    return true;
                });
            }
            return colors.ToArray();
        }
    }
}
