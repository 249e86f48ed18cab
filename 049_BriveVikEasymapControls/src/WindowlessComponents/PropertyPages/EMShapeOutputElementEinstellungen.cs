using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// General page for the output of a shape layer (EMShapeOutputElement): the map object
    /// wrapper page (area number and name, original position, reset verbs) for the wrapped shape.
    /// </summary>
    [BriveVik.Common.PropertyGrid.DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class EMShapeOutputElementEinstellungen : MapObjectWrapperSurrogateAllgemein
    {
        static EMShapeOutputElementEinstellungen()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EMShapeOutputElementEinstellungen));
        }

        public EMShapeOutputElementEinstellungen(EMShapeOutputElement shapeOutputElement) : base(shapeOutputElement)
        {
        }
    }
}
