using BriveVik.Drawing;
using MelraniaEngine;

namespace BriveVik.BrinoVik
{
    public unsafe partial class MGeoFreeObject
    {
        /// <summary>
        /// The bounding box of the object with the styles of the template: the text box for free
        /// texts (estimated from the font size), the symbol square otherwise.
        /// </summary>
        public RectangleF GetGstv(MGeoTemplate tpl)
        {
            if (tpl == null)
            {
                return new RectangleF(FreeObject.Mittelpunkt, SizeF.Empty);
            }
            return MelraniaRenderer.FreeObjectBounds(tpl.Template, FreeObject, null);
        }
    }
}
