using System.Drawing;
using System.Windows.Forms;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.DragDropHelper
{
    /// <summary>
    /// Clipboard/drag data of a raster image together with its vector (metafile) form: the bitmap
    /// is offered as Bitmap, the metafile as EnhancedMetafile where it is a GDI+ metafile.
    /// </summary>
    public class GenericRasterImageDataObject : DataObject
    {
        public GenericRasterImageDataObject(Bitmap bitmap, IMetafile metafile)
        {
            if (bitmap != null)
                SetData(DataFormats.Bitmap, true, bitmap);
            WFMetafile wfMetafile = metafile as WFMetafile;
            if (wfMetafile != null && wfMetafile.Metafile != null)
                SetData(DataFormats.EnhancedMetafile, false, wfMetafile.Metafile);
        }
    }
}
