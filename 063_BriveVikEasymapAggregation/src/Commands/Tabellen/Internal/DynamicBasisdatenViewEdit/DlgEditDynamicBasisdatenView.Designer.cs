namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.DynamicBasisdatenViewEdit
	{
	partial class DlgEditDynamicBasisdatenView
		{
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
			{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgEditDynamicBasisdatenView));
			this.btnVorschau = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnVorschau
			// 
			resources.ApplyResources(this.btnVorschau, "btnVorschau");
			this.btnVorschau.Name = "btnVorschau";
			this.btnVorschau.UseVisualStyleBackColor = true;
			this.btnVorschau.Click += new System.EventHandler(this.btnVorschau_Click);
			// 
			// DlgEditDynamicBasisdatenView
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.btnVorschau);
			this.Name = "DlgEditDynamicBasisdatenView";
			this.Controls.SetChildIndex(this.btnVorschau, 0);
			this.ResumeLayout(false);

			}

		#endregion

		private System.Windows.Forms.Button btnVorschau;
		}
	}
