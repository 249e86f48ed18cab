/*
 * Paints the icon for a PropertyDescriptor's data type in a grid cell. The property type, the cell
 * size, white and the cell's drawing factory go to TypeIconProviders, and any returned image is
 * stretched over the cell.
 */
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Graphics.TypeEditors
{
    public class PropertyDescriptorDataTypeEditor : LTTypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            PropertyDescriptor pd = e.Value as PropertyDescriptor;
            // Non-descriptor values and a null icon both leave the cell blank.
            if (pd == null)    return;


            IImage im = TypeIconProviders.GetTypeIcon(pd.PropertyType, new IconProviderArgs(e.Bounds.Size, Color.White, e.Graphics.DrawingFactory));
            if (im != null)
            {
                e.Graphics.DrawImage(im, e.Bounds);
            }
        }

    }
}
