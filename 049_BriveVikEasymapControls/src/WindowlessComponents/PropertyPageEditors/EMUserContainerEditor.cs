/*
 * Supplies a UserContainerSurrogateAllgemein as the general page and a GenericSurrogateDarstellung
 * as the specific page for a UserContainer.
 */
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    class EMUserContainerEditor : BaseWinformsPropertyPageEditor<UserContainer>
    {
        public EMUserContainerEditor()
        {
        }

        protected override object CreatePageAllgemein(UserContainer t)
        {
            UserContainerSurrogateAllgemein ucsa = new UserContainerSurrogateAllgemein(t);

            // The setter ignores its component argument and always calls SetCanSelect on the
            // container this page was created for.
            ucsa.SetterCanSelect = delegate (WindowlessComponent wc, bool v)
             {
                 t.SetCanSelect(v);
             };

            return ucsa;
        }

        protected override object CreateSpecificPage(UserContainer t)
        {
            return new GenericSurrogateDarstellung(t);
        }
    }
}
