// Stand-in for the PowerPoint interop assembly (Microsoft.Office.Interop.PowerPoint): reads what an inserted
// picture file is and how large it is, as PowerPoint does when a picture is inserted.
using System;
using System.IO;
using DocumentFormat.OpenXml.Packaging;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// A picture file to embed: its bytes, its part type and its natural size in points.
    /// </summary>
    internal sealed class PictureFile
    {
        public byte[] Data { get; private set; }
        public PartTypeInfo PartType { get; private set; }
        public float WidthPt { get; private set; }
        public float HeightPt { get; private set; }

        public static PictureFile Load(string filename)
        {
            if (!File.Exists(filename))
                throw new ArgumentException("The picture file does not exist: " + filename, "FileName");

            var pf = new PictureFile();
            pf.Data = File.ReadAllBytes(filename);
            pf.PartType = GetPartType(pf.Data, filename);
            pf.ReadSize();
            return pf;
        }

        private static PartTypeInfo GetPartType(byte[] d, string filename)
        {
            if (d.Length >= 44 && BitConverter.ToInt32(d, 0) == 1 && BitConverter.ToInt32(d, 40) == 0x464D4520)
                return ImagePartType.Emf;
            if (d.Length >= 8 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
                return ImagePartType.Png;
            if (d.Length >= 3 && d[0] == 0xFF && d[1] == 0xD8)
                return ImagePartType.Jpeg;
            if (d.Length >= 6 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
                return ImagePartType.Gif;
            if (d.Length >= 2 && d[0] == 'B' && d[1] == 'M')
                return ImagePartType.Bmp;
            if (d.Length >= 4 && ((d[0] == 'I' && d[1] == 'I') || (d[0] == 'M' && d[1] == 'M')))
                return ImagePartType.Tiff;
            if (d.Length >= 4 && BitConverter.ToUInt32(d, 0) == 0x9AC6CDD7)
                return ImagePartType.Wmf;

            string ext = Path.GetExtension(filename).ToLowerInvariant();
            if (ext == ".wmf")
                return ImagePartType.Wmf;
            if (ext == ".emf")
                return ImagePartType.Emf;
            throw new ArgumentException("Unsupported picture format: " + filename, "FileName");
        }

        /// <summary>
        /// EMF: the frame of the header (in 0.01 mm); other formats: their pixel size at their
        /// resolution (96 dpi when none is stored).
        /// </summary>
        private void ReadSize()
        {
            if (PartType == ImagePartType.Emf)
            {
                int left = BitConverter.ToInt32(Data, 24);
                int top = BitConverter.ToInt32(Data, 28);
                int right = BitConverter.ToInt32(Data, 32);
                int bottom = BitConverter.ToInt32(Data, 36);
                WidthPt = (right - left) / 2540f * 72f;
                HeightPt = (bottom - top) / 2540f * 72f;
            }
            else
            {
                try
                {
                    using (var ms = new MemoryStream(Data))
                    using (var img = System.Drawing.Image.FromStream(ms))
                    {
                        float dpiX = img.HorizontalResolution > 1 ? img.HorizontalResolution : 96f;
                        float dpiY = img.VerticalResolution > 1 ? img.VerticalResolution : 96f;
                        WidthPt = img.Width / dpiX * 72f;
                        HeightPt = img.Height / dpiY * 72f;
                    }
                }
                catch (Exception)
                {
                    WidthPt = 0;
                    HeightPt = 0;
                }
            }

            // A size that cannot be read counts as one inch square.
            if (WidthPt <= 0 || HeightPt <= 0)
            {
                WidthPt = 72f;
                HeightPt = 72f;
            }
        }
    }
}
