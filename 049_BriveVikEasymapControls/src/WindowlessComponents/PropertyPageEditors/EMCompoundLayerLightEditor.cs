/*
 * Uses the base editor unchanged for CompoundLayerLight selections: every instance must be of that
 * type, and only the Allgemein page is built because no specific page is defined.
 */
using BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Maps.Layout.Winforms.Styles.UI;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    public class EMCompoundLayerLightEditor : BaseWinformsPropertyPageEditor<CompoundLayerLight>
    {
    }
}
