/*
 * Paints brush previews as BrushEditor does, except for NonParsableBrush values, for which it
 * paints nothing.
 */
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;

using SWF = System.Windows.Forms;


namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Editing.TypeEditors
{
    public class NullableBrushEditor : BrushEditor
    {
        public override void PaintValue(PaintValueEventArgs e)
        {
            if(! (e.Value is NonParsableBrush))
            {
                base.PaintValue(e);
            }
        }
    }
}
