/*
 * Binds an arrow decoration component; after the base binding, the component is also kept typed as
 * Arrow, or null when it is another kind of component.
 */
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.UIElements;
using BriveVik.Common.Winforms;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents {
    [BoundProperty("ControlName",BindingType.forceDeletion)]
    public class ArrowControlUI:WindowlessComponentControlUI {

        private Arrow m_Arrow;
        public override void Bind(ILTComponent o) {
            base.Bind(o);
            m_Arrow=o as Arrow;
        }
    }
}
