/*
 * Declares a designer-supported control derived from NodeExplorer that adds no behaviour of its
 * own. The constructor builds an empty component container, and Dispose releases that container
 * before passing on to the base class.
 */
using System.ComponentModel;
using System.Drawing;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Undo;
using BriveVik.WindowlessComponents;
using BriveVik.Common.Help;
using System.Windows.Forms;
using System.Drawing.Drawing2D;


namespace BriveVik.Easymap.Controls
{
	[ToolboxBitmap(typeof(InhaltExplorer), "Resources.Inhaltsansicht.png")]
	[LTHelp("InhaltExplorer")]
	public class InhaltExplorer : NodeExplorer
	{
		private System.ComponentModel.IContainer components = null;

		#region Konstruktoren
		public InhaltExplorer()
		{
			InitializeComponent();
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			// disposing is false on the finalizer path, where managed objects such as the
			// container must not be touched.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);

		}
		#endregion

		#region Vom Komponenten-Designer generierter Code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
