namespace BriveVik.Data.Matching
{
	using System.Windows.Forms;
	using System.ComponentModel;
	using BriveVik.Data.Common;
	using BriveVik.Data.List;
	using BriveVik.Common.Controls.Textfields;
	using BriveVik.Common.Controls;
	using BriveVik.Common.Controls.Localization;

	partial class GenericMacroPage
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		protected System.Windows.Forms.ToolTip toolTip1;
		protected TextBoxBausteinContextMenu textBoxBausteinContextMenu1;
		private LocalizedText localizedTextKeineTabelleAusgewaehlt;
		private GenericMacroCtrl genericMacroControl1;

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericMacroPage));
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.localizedTextKeineTabelleAusgewaehlt = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.textBoxBausteinContextMenu1 = new BriveVik.Common.Controls.Textfields.TextBoxBausteinContextMenu(this.components);
			this.genericMacroControl1 = new BriveVik.Data.Matching.GenericMacroCtrl();
			this.SuspendLayout();
			//
			// localizedTextKeineTabelleAusgewaehlt
			//
			resources.ApplyResources(this.localizedTextKeineTabelleAusgewaehlt, "localizedTextKeineTabelleAusgewaehlt");
			//
			// textBoxBausteinContextMenu1
			//
			this.textBoxBausteinContextMenu1.Name = "textBoxBausteinContextMenu1";
			this.textBoxBausteinContextMenu1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			resources.ApplyResources(this.textBoxBausteinContextMenu1, "textBoxBausteinContextMenu1");
			this.textBoxBausteinContextMenu1.Textbox = null;
			//
			// genericMacroControl1
			//
			resources.ApplyResources(this.genericMacroControl1, "genericMacroControl1");
			this.genericMacroControl1.Erlaeuterung = "Die benutzerdefinierte Beschriftung kann aus konstanten Textelementen, Geografiedaten und sonstigen Daten zusammengesetzt werden. Sie ersetzt den Original-Kartentext bzw. die Standard-Beschriftung.";
			this.genericMacroControl1.Name = "genericMacroControl1";
			this.genericMacroControl1.NoDataDefaultText = "";
			this.genericMacroControl1.ChooseTable += new BriveVik.Data.Matching.ChooseTableEventHandler(this.genericMacroControl1_ChooseTable);
			this.genericMacroControl1.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.genericMacroControl1_PropertyChanged);
			//
			// GenericMacroPage
			//
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.genericMacroControl1);
			this.Name = "GenericMacroPage";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
