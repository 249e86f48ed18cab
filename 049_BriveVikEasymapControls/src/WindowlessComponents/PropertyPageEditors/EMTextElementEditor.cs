/*
 * Supplies both pages for an EMTextElement: a TextElementSurrogateAllgemein as the general page
 * and a TextElementSurrogateEinstellungen as the specific page, each a new surrogate around the
 * element.
 */
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    public class EMTextElementEditor : BaseWinformsPropertyPageEditor<EMTextElement>
    {
        public EMTextElementEditor()
        {
        }

        protected override object CreatePageAllgemein(EMTextElement t)
        {
            return new TextElementSurrogateAllgemein(t);
        }

        protected override object CreateSpecificPage(EMTextElement t)
        {
            return new TextElementSurrogateEinstellungen(t);
        }
    }
}
