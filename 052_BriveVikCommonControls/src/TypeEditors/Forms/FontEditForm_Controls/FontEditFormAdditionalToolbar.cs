/*
 * Provides a borderless floating form, kept out of the taskbar, with two image buttons and a text
 * label. Each button click is re-raised as a public event with the form as sender. The label text
 * is read and written through IncrementDisplay. Closing the form drops every subscriber.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors.Forms.FontEditForm_Controls
{
	public class FontEditFormAdditionalToolbar : Form
	{
		#region Constructor

		public FontEditFormAdditionalToolbar()
		{
			InitializeComponent();
		}

		#endregion Constructor

		#region Overrides

		protected override void OnClosing(CancelEventArgs e)
		{
			// Subscribers are cleared only after the base closing logic has run, so the form holds
			// no references to listeners once closed.
			base.OnClosing(e);

			VergroessernClicked = null;
			VerkleinernClicked = null;
		}

		#endregion Overrides

		#region Events

		public event System.EventHandler VergroessernClicked;

		#endregion Events

		#region EventHandler

		private void buttonVergroessern_Click(object sender, System.EventArgs e)
		{
			// The form is passed as sender instead of the button. With no subscribers, nothing is
			// raised.
			VergroessernClicked?.Invoke(this, e);
		}

		public event System.EventHandler VerkleinernClicked;

		private void buttonVerkleinern_Click(object sender, System.EventArgs e)
		{
			VerkleinernClicked?.Invoke(this, e);
		}

		#endregion EventHandler

		#region Properties

		public string IncrementDisplay { get => labelIncrement.Text; set => labelIncrement.Text = value; }

		/// <summary>
		/// These are the same resource images the buttons get in InitializeComponent, so callers
		/// can show matching icons.
		/// </summary>
		public static System.Drawing.Image ImageVergroessern => Properties.Resources.Schrift_Vergroessern;

		public static System.Drawing.Image ImageVerkleinern => Properties.Resources.Schrift_Verkleinern;

		#endregion Properties

		#region Windows Forms Designer support

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Button buttonVergroessern;
		private System.Windows.Forms.Button buttonVerkleinern;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label labelIncrement;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				
				// The container owns toolTip1, so disposing it releases the tooltip too.
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		

		#endregion Windows Forms Designer support

		#region Designer generated code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt dieser Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FontEditFormAdditionalToolbar));
			this.buttonVergroessern = new System.Windows.Forms.Button();
			this.buttonVerkleinern = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.labelIncrement = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonVergroessern
			// 
			this.buttonVergroessern.Image = global::BriveVik.Common.Controls.Properties.Resources.Schrift_Vergroessern;
			resources.ApplyResources(this.buttonVergroessern, "buttonVergroessern");
			this.buttonVergroessern.Name = "buttonVergroessern";
			this.toolTip1.SetToolTip(this.buttonVergroessern, resources.GetString("buttonVergroessern.ToolTip"));
			this.buttonVergroessern.UseVisualStyleBackColor = true;
			this.buttonVergroessern.Click += new System.EventHandler(this.buttonVergroessern_Click);
			// 
			// buttonVerkleinern
			// 
			this.buttonVerkleinern.Image = global::BriveVik.Common.Controls.Properties.Resources.Schrift_Verkleinern;
			resources.ApplyResources(this.buttonVerkleinern, "buttonVerkleinern");
			this.buttonVerkleinern.Name = "buttonVerkleinern";
			this.toolTip1.SetToolTip(this.buttonVerkleinern, resources.GetString("buttonVerkleinern.ToolTip"));
			this.buttonVerkleinern.UseVisualStyleBackColor = true;
			this.buttonVerkleinern.Click += new System.EventHandler(this.buttonVerkleinern_Click);
			// 
			// labelIncrement
			// 
			resources.ApplyResources(this.labelIncrement, "labelIncrement");
			this.labelIncrement.Name = "labelIncrement";
			// 
			// FontEditFormAdditionalToolbar
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelIncrement);
			this.Controls.Add(this.buttonVerkleinern);
			this.Controls.Add(this.buttonVergroessern);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FontEditFormAdditionalToolbar";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}

		#endregion Designer generated code
	}
}
