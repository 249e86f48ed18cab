using System;
using System.Drawing;
using System.Windows.Forms;

namespace Easymap.AddIn.COM
{
    /// <summary>
    /// Converts images to and from OLE pictures (IPictureDisp) for COM clients such as VBA. AxHost
    /// only offers the conversion to derived classes, hence this class; it is never created.
    /// </summary>
    internal sealed class MyAxHost : AxHost
    {
        private MyAxHost() : base(Guid.Empty.ToString())
        {
        }

        /// <summary>
        /// The OLE picture (IPictureDisp) for the image.
        /// </summary>
        public static object IPictureDispFromPicture(Image image)
        {
            return GetIPictureDispFromPicture(image);
        }

        /// <summary>
        /// The image of an OLE picture (IPictureDisp).
        /// </summary>
        public static Image PictureFromIPictureDisp(object picture)
        {
            return GetPictureFromIPictureDisp(picture);
        }
    }
}
