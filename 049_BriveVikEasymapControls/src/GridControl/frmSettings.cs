using System.Data.Common;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common.Columns;
using BriveVik.Undo;

namespace BriveVik.Easymap.Controls.GridControl;
	/// <summary>
	/// Dialog für die Tabelleneigenschaften.
	/// </summary>
	public class frmSettings : WizardDialog
		{
		private PageSpaltenSettings m_PageSpaltenSettings;
		private GridControl m_GridControl;

		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Builds the single settings page. The public constructor chains to this one, so the page
		/// exists before any property passes a value through to it.
		/// </summary>
		private frmSettings()
			{
			//
			// Erforderlich für die Unterstützung des Windows Form-Designers
			//
			InitializeComponent();

			this.m_PageSpaltenSettings = new PageSpaltenSettings();
			Pages.Add(this.m_PageSpaltenSettings);
			SetHelpProvider("TabellenEigenschaften");
			}

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="frmSettings"/>-Klasse.
		/// </summary>
		public frmSettings(GridControl grid) : this()
			{
			this.m_GridControl = grid;
			}
		/// <summary>
		/// Handhabt den UndoManager.
		/// </summary>
		public UndoManager UndoManager
			{
			get { return this.m_PageSpaltenSettings.UndoManager; }
			set { this.m_PageSpaltenSettings.UndoManager = value; }
			} // Property UndoManager
		/// <summary>
		/// Handhabt die Ueberschrift.
		/// </summary>
		public string Caption
			{
			get { return this.m_PageSpaltenSettings.Caption; }
			set { this.m_PageSpaltenSettings.Caption = value; }
			} // Property Caption
		/// <summary>
		/// Handhabt den GridControl.
		/// </summary>
		public GridControl GridControl
			{
			get
				{
				return this.m_GridControl;
				} // Get
			} // Property GridControl
		/// <summary>
		/// Handhabt den CurrentColumnIndex.
		/// </summary>
		public int CurrentColumnIndex
			{
			get { return this.m_PageSpaltenSettings.CurrentColumnIndex; }
			set { this.m_PageSpaltenSettings.CurrentColumnIndex = value; }
			} // Property CurrentColumnIndex

		/// <summary>
		/// Gibt die von der Ressourcenliste verwendeten Ressourcen bereinigt frei.
		/// </summary>
		protected override void Dispose( bool disposing )
			{
			if( disposing )
				{
				if (components != null) 
					{
					components.Dispose();
					}
				}
			base.Dispose( disposing );
			}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
			{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSettings));
			this.SuspendLayout();
			// 
			// frmSettings
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Font = null;
			this.Icon = null;
			this.Name = "frmSettings";
			this.WizardMode = BriveVik.Common.Controls.Wizard.WizardModes.OKCancel;
			this.ResumeLayout(false);

			}
		#endregion
		} // public class frmSettings
