/*
 * Holds a logical layer's shadow colour and width as plain fields for editing. Init copies them
 * in.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles
{
    /// <summary>
    /// Mit dieser Klasse werden Textformatierungsparameter im PropertyGrid editierbar gemacht.
    /// </summary>
    public class EditableTextShadow
    {
        public float Width;
        public Color Color;

        public void Init(MelraniaLogicalLayer ll)
        {
            Color = ll.Schattenfarbe;
            Width = ll.Schattenbreite;
        }

        /// <summary>
        /// Copies the edited values back to the layer.
        /// </summary>
        public void WriteBack(MelraniaLogicalLayer ll)
        {
            ll.Schattenfarbe = Color;
            ll.Schattenbreite = Width;
        }
    }
}
