/*
 * Wizard dialog with a single KopplungList page for managing table links in layers. It runs in
 * finish mode and fills its caption automatically, using a fixed caption image.
 */
using BriveVik.Data;
using BriveVik.Easymap.App.Properties;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Layout;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Easymap.Controls;
using BriveVik.Common;
using Resources = BriveVik.Easymap.App.Properties.Resources;
using KopplungList = BriveVik.Easymap.Controls.Kopplung.KopplungList;

namespace BriveVik.Easymap.App.Kopplung
{
    /// <summary>
	/// <para>
	/// Dialog, der die Tabellenverknüpfung in Layern verwaltet.
	/// </para>
    /// </summary>
    [LTHelpAttribute("Dialog_Kopplung")]
    public class KopplungDialog : WizardDialog
    {
		#region Members

        /// <summary>
        /// This page is created together with the dialog and added in the constructor as its only
        /// page. The KopplungList property returns this same instance, so the list can be set up
        /// before the dialog is shown.
        /// </summary>
        KopplungList m_kl = new KopplungList();

        #endregion


        #region Constructors

        public KopplungDialog()
        {
            Title = "";
			AutoFillCaption = true;

            Pages.Add(m_kl);

			WizardMode = WizardModes.Finish;

            CaptionImage = Resources.Karte_Tabelle_verknuepfen;
        }

        #endregion

        #region Public Members

        public KopplungList KopplungList
        {
            get { return m_kl; }
        }

        #endregion
		
		#region Windows Forms Designer generated code        

		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KopplungDialog));
            this.SuspendLayout();
            // 
            // this.AccessibleDescription;
            // 
            this.AccessibleDescription = null;
            // 
            // this.AccessibleName;
            // 
            this.AccessibleName = null;
            // 
            // this.BackColor;
            // 
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            // 
            // this.Font;
            // 
            this.Font = null;
            // 
            // this.Icon;
            // 
            this.Icon = null;
            this.Name = "KopplungDialog";
            this.Title = null;
            this.ResumeLayout(false);
        }
		#endregion
    }
}
