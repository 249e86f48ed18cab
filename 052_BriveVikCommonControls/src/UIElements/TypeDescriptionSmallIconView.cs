/*
 * Gives the described list 16 × 16 images. The override changes the size asked of the descriptor,
 * and the constructor resizes the image list.
 */
using BriveVik.Common.UIElements;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.UIElements
{
    public class TypeDescriptionSmallIconView : TypeDescriptionListView
    {
        public TypeDescriptionSmallIconView()
        {
            // Runs after the base constructor has set the shared image list to 32 pixels. Because
            // that list is also LargeImageList, both shrink.
            SmallImageList.ImageSize = PreferredImageSize;
        }

        protected override Size PreferredImageSize
        {
            get
            {
                return new Size(16, 16);
            }
        }
    }
}
