using f=System.Windows.Forms;
using gd=System.Drawing;

namespace BriveVik.WindowlessComponents.Editor {
	partial class BaseWindowlessComponentEditorControl	
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if ( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();

			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
