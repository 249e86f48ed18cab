/*
 * Gives an EMImageElement its specific property page by wrapping it in an
 * ImageElementSurrogateEinstellungen; the general-page hook is left to the base class.
 */
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    class EMImageElementEditor : BaseWinformsPropertyPageEditor<EMImageElement>
    {
        public EMImageElementEditor()
        {
        }

        protected override object CreateSpecificPage(EMImageElement t)
        {
            return new ImageElementSurrogateEinstellungen(t);
        }
    }
}
