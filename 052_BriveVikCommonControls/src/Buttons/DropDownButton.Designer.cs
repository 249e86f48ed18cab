using System.Windows.Forms;

using BriveVik.Common.Controls.Toolstrips;

using BriveVik.Theming.Winforms.FlatStyleSupport;

namespace BriveVik.Common.Controls.Buttons {
	// Designer fields of DropDownButton; InitializeComponent stands in DropDownButton.2.cs.
	partial class DropDownButton {
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private DefaultSizeToolStrip toolStrip1;
		private ToolStripDropDownButton toolStripDropDownButton1;

		private FlatStyle _FlatStyle;
		private FlatAppearanceStub _FlatAppearance;
		private ToolStripRenderer m_prevRenderer;
	}
}
