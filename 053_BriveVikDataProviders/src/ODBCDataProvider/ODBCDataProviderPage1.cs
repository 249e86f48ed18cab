/*
 * Wizard page where the user types, picks or browses for an ODBC connection string, backed by a
 * most-recently-used list stored under the "MRU\ODBC" subkey. On activation, the provider's
 * current string is added to that list, and the combo is refilled with its first entry selected.
 * Every edit, selection change, leave or browse revalidates the page, and Next is enabled only
 * when the text is non-empty. Next and Finish both write the text to the provider and record it in
 * the MRU list.
 */
using Resources = BriveVik.Data.Providers.Properties.Resources;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Buttons;
using BriveVik.Common.Utilities;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Data.Providers.UI.Surrogates;
using BriveVik.Data.Providers.Properties;


namespace BriveVik.Data.Providers.ODBCDataProvider
{
   public class ODBCDataProviderPage1 : BriveVik.Common.Controls.Wizard.WizardPage
   {

      private System.ComponentModel.IContainer components = null;
      private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbConnectionString;
      private BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList mruList1;
      private Button btnBrowse;
      private Label label1;

      /// <summary>
      /// Must be set before the page activates or Next is pressed, because both handlers
      /// dereference it.
      /// </summary>
      private ODBCDataProvider m_Provider;
      public ODBCDataProviderPage1() {
         InitializeComponent();

         CaptionXamlImageDefinition = Resources.ODBC;
      }

      public ODBCDataProvider Provider
      {
         get { return m_Provider; }
         set { m_Provider = value; }
      }

      /// <summary>
      /// Reloads the MRU entries and replaces the combo items with their Filename values. Selecting
      /// index 0 puts the first entry into the combo text, which is what validation checks.
      /// </summary>
      private void FillList()
      {
         mruList1.Load();
         cmbConnectionString.Items.Clear();
         foreach (IMRUItem item in mruList1.Items)
            cmbConnectionString.Items.Add(item.Filename);


         if (cmbConnectionString.Items.Count > 0)
            cmbConnectionString.SelectedIndex = 0;
      }


      private void btnBrowse_Click(object sender, EventArgs e)
      {
         // The current text is passed in as the starting point. An empty result or an unchanged
         // string leaves the text as it is.
         var newConnString = ODBCConnectionDialog.DisplayConnectionDialog(this, cmbConnectionString.Text);
         if (!string.IsNullOrEmpty(newConnString))
            if (newConnString != cmbConnectionString.Text)
               cmbConnectionString.Text = newConnString;

         ValidatePage(false);
      }


      private void ODBCDataProviderPage1_ValidatingPage(object sender, CancelEventArgs e)
      {
         // Only emptiness is checked; the connection string is not tested here.
         CanNext = !string.IsNullOrEmpty(cmbConnectionString.Text);
      }

      private void ODBCDataProviderPage1_NextPressed(object sender, CancelEventArgs e)
      {
         Provider.ConnectionString = cmbConnectionString.Text;
         
         mruList1.AddFile(cmbConnectionString.Text, false);
      }

      private void ODBCDataProviderPage1_PageActivating(object sender, EventArgs e)
      {
         mruList1.Load();

         // The provider's existing string goes into the MRU list before FillList, so the combo can
         // offer it again.
         if (!string.IsNullOrEmpty(Provider.ConnectionString))
            mruList1.AddFile(Provider.ConnectionString, false);

         FillList();
         ValidatePage(false);
      }

      private void ODBCDataProviderPage1_FinishPressed(object sender, CancelEventArgs e)
      {
         // Finish reuses the Next handler, so both paths store the connection string on the
         // provider.
         ODBCDataProviderPage1_NextPressed(sender, e);
      }

      private void cmbConnectionString_SelectedIndexChanged(object sender, EventArgs e)
      {
         ValidatePage(false);
      }

      private void cmbConnectionString_Leave(object sender, EventArgs e)
      {
         ValidatePage(false);
      }

      private void cmbConnectionString_TextUpdate(object sender, EventArgs e)
      {
         ValidatePage(false);
      }

		#region Component Designer generated code

      /// <summary>
      /// Verwendete Ressourcen bereinigen.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Erforderliche Methode für die Designerunterstützung.
      /// Der Inhalt der Methode darf mit dem Code-Editor nicht geändert werden.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(global::BriveVik.Data.Providers.ODBCDataProvider.ODBCDataProviderPage1));
         this.btnBrowse = new System.Windows.Forms.Button();
         this.label1 = new System.Windows.Forms.Label();
         this.cmbConnectionString = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
         this.mruList1 = new BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList(this.components);
         this.SuspendLayout();
         // 
         // btnBrowse
         // 
         resources.ApplyResources(this.btnBrowse, "btnBrowse");
         this.btnBrowse.Name = "btnBrowse";
         this.btnBrowse.UseVisualStyleBackColor = true;
         this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // cmbConnectionString
         // 
         resources.ApplyResources(this.cmbConnectionString, "cmbConnectionString");
         this.cmbConnectionString.FormattingEnabled = true;
         this.cmbConnectionString.Name = "cmbConnectionString";
         this.cmbConnectionString.SelectedIndexChanged += new System.EventHandler(this.cmbConnectionString_SelectedIndexChanged);
         this.cmbConnectionString.TextUpdate += new System.EventHandler(this.cmbConnectionString_TextUpdate);
         this.cmbConnectionString.Leave += new System.EventHandler(this.cmbConnectionString_Leave);
         // 
         // mruList1
         // 
         this.mruList1.SubKey = "MRU\\ODBC";
         // 
         // ODBCDataProviderPage1
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CanFinish = false;
         this.Controls.Add(this.cmbConnectionString);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.btnBrowse);
         this.Name = "ODBCDataProviderPage1";
         this.PageActivating += new System.EventHandler(this.ODBCDataProviderPage1_PageActivating);
         this.NextPressed += new System.ComponentModel.CancelEventHandler(this.ODBCDataProviderPage1_NextPressed);
         this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.ODBCDataProviderPage1_FinishPressed);
         this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.ODBCDataProviderPage1_ValidatingPage);
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion


   }
}
