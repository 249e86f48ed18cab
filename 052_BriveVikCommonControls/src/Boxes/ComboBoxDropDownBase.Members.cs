using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Theming.Winforms;
using BriveVik.Theming.Winforms.FlatStyleSupport;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// Constructor, fields and settings of <see cref="ComboBoxDropDownBase"/>.
    /// </summary>
    public partial class ComboBoxDropDownBase
    {
        protected IContainer components;
        private ToolStripDropDown m_DropDown;
        private ToolStripControlHost ControlHost;
        private Control _DropDownControl;
        private int m_LastCloseTime;
        private IFlatAppearance _flatAppearance;
        private ApplyColorSchemeArgs _lastThemingArgs;
        protected ToolTip _ToolTip;

        public ComboBoxDropDownBase()
        {
            InitializeComponent();
            InitializeDropDown();
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            TabStop = true;
        }

        /// <summary>True while the drop-down is open.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DroppedDown { get; private set; }

        /// <summary>True while the mouse is over the control; it is then drawn hot.</summary>
        protected bool MouseOverControl { get; private set; }

        /// <summary>
        /// DropDownList opens the list on a click anywhere; other styles only on the arrow.
        /// </summary>
        [DefaultValue(ComboBoxStyle.DropDownList)]
        public ComboBoxStyle DropDownStyle { get; set; } = ComboBoxStyle.DropDownList;

        [DefaultValue(FlatStyle.Standard)]
        public FlatStyle FlatStyle { get; set; } = FlatStyle.Standard;

        /// <summary>When set, the drop-down takes the width its content asks for.</summary>
        [DefaultValue(false)]
        public bool AutosizeDropDownWidth { get; set; }

        /// <summary>When a tooltip shows the text of the selected item.</summary>
        [DefaultValue(TooltipSettings.ShowForCropped)]
        public TooltipSettings TooltipSettings { get; set; } = TooltipSettings.ShowForCropped;
    }
}
