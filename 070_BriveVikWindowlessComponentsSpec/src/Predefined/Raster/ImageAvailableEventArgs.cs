/*
 * Event data carrying an image number in the public field nImage.
 */
using System;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    public class ImageAvailableEventArgs : EventArgs
    {
        public int nImage;
    }
}
