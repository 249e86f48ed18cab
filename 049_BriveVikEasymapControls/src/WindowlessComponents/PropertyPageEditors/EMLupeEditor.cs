/*
 * Supplies both property pages for a Lupe: a LupeSurrogateAllgemein as the general page and a
 * GenericSurrogateDarstellung as the specific page, each a new surrogate around the same Lupe.
 */
using System.Drawing;
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Winforms.ComponentModel;
using TransparentImage = BriveVik.Common.Graphics.TransparentImage.TransparentImage;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    class EMLupeEditor : BaseWinformsPropertyPageEditor<Lupe>
    {
        public EMLupeEditor()
        {
        }


        protected override object CreatePageAllgemein(Lupe t)
        {
            return new LupeSurrogateAllgemein(t);
        }

        protected override object CreateSpecificPage(Lupe t)
        {
            return new GenericSurrogateDarstellung(t);
        }
    }
}
