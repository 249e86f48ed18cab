/*
 * Exposes a BriveVik transparent image to COM. It draws the image into a square GDI+ bitmap with a
 * given replacement color and can save that bitmap to a file.
 */
using Easymap.AddIn.COM;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Drawing.Winforms;

using System.Runtime.InteropServices;

namespace Easymap.AddIn.Common.Graphics
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ISymbol))]
    public class Symbol : BaseObject, ISymbol
    {
        TransparentImage _Image;
        internal Symbol(TransparentImage tImage)
        {
            _Image = tImage;
        }

        #region ISymbol Members
        public string Filename { get { return this._Image.FileName; } }

        public SizeF Size { get { return _Image.Size.ToGDI(); } }

        public System.Drawing.Bitmap DrawToBitmap(int size, System.Drawing.Color replacementColor)
        {
            // Width and height both equal size, which must be positive for the Bitmap constructor.
            var bmp = new System.Drawing.Bitmap(size, size);
            // Drawing uses one pixel less than the bitmap so the image stays inside it. For size
            // 32, the image is drawn 31 by 31 around (15.5, 15.5).
            size--;
            using (var graph = System.Drawing.Graphics.FromImage(bmp))
            {
                graph.Clear(System.Drawing.Color.Transparent);
                graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                var args = new TransparentImageDrawArgs(graph.FromGDI(), new BriveVik.Drawing.SizeF(size, size),
                    new BriveVik.Drawing.PointF(size / 2f, size / 2f), replacementColor.FromGDI());
                _Image.DrawImages(args);
            }
            bmp.MakeTransparent();
            return bmp;
        }

        public void SaveToBitmap(string filename, int imageSize, string htmlReplacementColor)
        {
            var replacementColor = ColorHelper.ConvertStringToColor(htmlReplacementColor);
            // The bitmap from DrawToBitmap is disposed once saved. Direct callers of DrawToBitmap
            // must dispose it themselves.
            using (var bm = DrawToBitmap(imageSize, replacementColor.ToGDI()))
                bm.Save(filename);
        }
        #endregion
    }
}
