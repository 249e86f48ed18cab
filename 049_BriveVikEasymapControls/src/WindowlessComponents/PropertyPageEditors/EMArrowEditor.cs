/*
 * Keeps the base Allgemein page and adds an Einstellungen page holding one
 * ArrowSurrogateEinstellungen for every selected arrow.
 */
using System.Windows.Forms;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    internal class EMArrowEditor : BaseWinformsPropertyPageEditor<Arrow>
    {
        protected override object? CreateSpecificPage(Arrow t)
        {
            return new ArrowSurrogateEinstellungen(t);
        }
    }
}
