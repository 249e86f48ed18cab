/*
 * Puts a GeographicAreaSurrogate1 on the Allgemein page and a GeographicAreaSurrogate2 on the
 * Einstellungen page, one of each for every selected GeographicArea.
 */
using BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Maps.Layout.Winforms.Styles.UI;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    internal class EMGeographicAreaEditor : BaseWinformsPropertyPageEditor<GeographicArea>
    {
        override protected object CreatePageAllgemein(GeographicArea t)
        {
            var sg1 = new GeographicAreaSurrogate1(t);

            // The setter ignores its component argument and always applies the value to the area t
            // that this surrogate was built for.
            sg1.SetterCanSelect = (WindowlessComponent wc, bool v) =>
                {
                    t.SetCanSelect(v);
                };
            return sg1;
        }

        override protected object CreateSpecificPage(GeographicArea t)
        {
            var sg2 = new GeographicAreaSurrogate2(t);
            return sg2;
        }

    }
}
