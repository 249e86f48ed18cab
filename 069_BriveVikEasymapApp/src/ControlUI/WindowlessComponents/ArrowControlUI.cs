using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.UIElements;
using BriveVik.Common.Winforms;
using BriveVik.Data.Winforms;
using BriveVik.Easymap.App.AppHelpers;
using BriveVik.Easymap.App.ControlUI.Common;
using BriveVik.Easymap.App.ControlUI.Common.Page;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.ResourcesDesign;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Distances;
using BriveVik.WindowlessComponents.Special.Predefined.Routing;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents {
    [BoundProperty("ControlName",BindingType.forceDeletion)]
    public class ArrowControlUI:WindowlessComponentControlUI {

        private Arrow m_Arrow;
        /// <summary>
        /// Base binding runs first. m_Arrow is null when the bound component is not an Arrow.
        /// </summary>
        public override void Bind(ILTComponent o) {
            base.Bind(o);
            m_Arrow=o as Arrow;
        }
    }
}
