using System.Windows.Forms;
using BriveVik.Easymap.Controls.TreeNodeExplorer;

namespace BriveVik.Easymap.Controls
{
	/// <summary>
	/// "NodeMassstabsbereiche"
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(InhaltExplorer), "Resources.massstabsbereich.png")]
	[global::BriveVik.Common.Help.LTHelpAttribute("ScaleExplorer")]
	public class ScaleExplorer : InhaltExplorer
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="ScaleExplorer"/>-Klasse.
		/// </summary>
		public ScaleExplorer()
		{
			InitializeComponent();

			// The flag is raised while the two properties are set so the base class treats the
			// changes like loading from XML; the finally clause clears it even if a setter throws.
			_IsReadXml = true;
			try
			{
				ShowMapScaleButton = false;
				ShowMapScale = true;
			}
			finally
			{
				_IsReadXml = false;
			}


			// The auto-expand button is hidden only if the base toolbar contains it; the null
			// check keeps construction working when it is absent.
			ToolStripItem item = ToolStrip.Items["toolAutoExpand"];
			if (item != null)
				item.Visible = false;
		}

		/// <summary>
		/// Liefert die Überschrift der Komponente.
		/// </summary>
		public override string Caption
		{
			get
			{
				return Properties.Resources.ScaleExplorer;
			}
			// The setter ignores its value, so the caption always comes from the resources.
			set
			{
			}
		}

		protected override void AddNodeElements(LTComponentNode node)
		{
			base.AddNodeElements(node);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.</summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
