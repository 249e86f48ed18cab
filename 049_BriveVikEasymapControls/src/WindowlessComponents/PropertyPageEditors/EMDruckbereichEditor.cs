/*
 * Returns no specific page for EMDruckbereich, so the base class disposes the unused Einstellungen
 * grid and shows only Allgemein.
 */
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    internal class EMDruckbereichEditor : BaseWinformsPropertyPageEditor<EMDruckbereich>
    {
        override protected object CreateSpecificPage(EMDruckbereich t)
        {
            return null;
        }
    }
}
