/*
 * Supplies both pages for an EMRTFTextElement: a GenericSurrogate as the general page and an
 * RTFTextElementSurrogateEinstellungen as the specific page, each created around the element on
 * every call.
 */
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    class EMRTFTextElementEditor : BaseWinformsPropertyPageEditor<EMRTFTextElement>
    {
        public EMRTFTextElementEditor()
        {
        }

        protected override object CreatePageAllgemein(EMRTFTextElement t)
        {
            return new GenericSurrogate(t);
        }

        protected override object CreateSpecificPage(EMRTFTextElement t)
        {
            return new RTFTextElementSurrogateEinstellungen(t);
        }
    }
}
