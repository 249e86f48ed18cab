/*
 * Wizard dialog holding a single AggregationEditorPage, with a preview button added to the bottom
 * panel. Host and TableUITypeDescriptor forward straight to that page. The IServiceProvider
 * implementation hands out the same two objects by type and returns null for any other service.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Help;
using BriveVik.Common.UIElements;
using BriveVik.Common.Utilities.UI_Helper;

namespace BriveVik.Data.Common.Views.Editors
{
	[LTHelp("Dialog_Abfrage")]
	public class ViewEditorDialog : WizardDialog, IServiceProvider
	{
		#region Constructors

		public ViewEditorDialog()
		{
			InitializeComponent();

			#region Preview button

			PanelBottom.Controls.Add(btnPreview);

			// Scales the moved button by the ratio of current to design-time auto-scale
			// dimensions; for example, 8x16 against 6x13 gives factors of about 1.33 and 1.23.
			btnPreview.Scale(new System.Drawing.SizeF(CurrentAutoScaleDimensions.Width / AutoScaleDimensions.Width,
				CurrentAutoScaleDimensions.Height / AutoScaleDimensions.Height));

			#endregion

			// The page must exist before Host or TableUITypeDescriptor is used, because both
			// forward to it.
			Page = new AggregationEditorPage();
			AddPage(Page);
		}

		#endregion

		#region Properties

		public AggregationEditorPage Page { get; private set; }

		public IViewEditorHost Host
		{
			get { return Page.Host; }
			set { Page.Host = value; }
		}

		public UITypeDescriptor TableUITypeDescriptor
		{
			get { return Page.TableUITypeDescriptor; }
			set { Page.TableUITypeDescriptor = value; }
		}

		#endregion

		#region Events

		private void btnPreview_Click(object sender, EventArgs e)
		{
			// The preview itself is produced by the page, using whatever the user has edited there
			// so far.
			Page.ShowPreview();
		}

		#endregion

		object IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType == typeof(IViewEditorHost)) return Host;
			if (serviceType == typeof(UITypeDescriptor)) return TableUITypeDescriptor;

			return null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewEditorDialog));
			this.windowState1 = new WindowState(this.components);
			this.btnPreview = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// windowState1
			// 
			this.windowState1.Control = this;
			this.windowState1.SavePosition = false;
			this.windowState1.VersionIndependend = true;
			this.windowState1.IsModalDialog = true;
			// 
			// btnPreview
			// 
			resources.ApplyResources(this.btnPreview, "btnPreview");
			this.btnPreview.Name = "btnPreview";
			this.btnPreview.UseVisualStyleBackColor = true;
			this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
			// 
			// ViewEditorDialog
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.btnPreview);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ViewEditorDialog";
			this.ResumeLayout(false);
		}
		#endregion
		private System.ComponentModel.IContainer components;
		internal WindowState windowState1;
		private System.Windows.Forms.Button btnPreview;
	}
}
