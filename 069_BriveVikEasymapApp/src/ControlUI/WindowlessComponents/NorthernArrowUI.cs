/*
 * Lets the base class bind the component, then keeps a typed reference to it as a NorthernArrow.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.App;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;


namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
    [BoundProperty("ControlName", BindingType.forceDeletion)]
    public class NorthernArrowUI : WindowlessComponentControlUI
    {
        NorthernArrow m_NorthernArrow;

        public override void Bind(ILTComponent o)
        {
            base.Bind(o);
            // A component that is not a NorthernArrow leaves the field null instead of throwing.
            m_NorthernArrow = o as NorthernArrow;
        }
    } // NorthernArrowUI

} // BriveVik.Easymap.App.ControlUI.WindowlessComponents
