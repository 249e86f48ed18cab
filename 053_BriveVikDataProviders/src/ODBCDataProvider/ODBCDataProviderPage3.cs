/*
 * Wizard page for choosing the sort order on the ODBC source, built on PageChooseOrder. Activate
 * clears the chosen order items and resets the column and direction combos when the provider's
 * connection string differs from the one seen at the last activation. Otherwise it only
 * revalidates the existing choices before the base activation runs.
 */
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.Properties;

namespace BriveVik.Data.Providers.ODBCDataProvider
{
   public class ODBCDataProviderPage3 : PageChooseOrder
   {
      private System.ComponentModel.IContainer components;


      /// <summary>
      /// Starts null, so the first activation resets the page unless the connection string is also
      /// null.
      /// </summary>
      string oldFilename;

      public ODBCDataProviderPage3()
      {
         InitializeComponent();

         CaptionXamlImageDefinition = Resources.ODBC;

      }

      public override void Activate()
      {
         ODBCDataProvider p = (ODBCDataProvider)Provider;

         if (p.ConnectionString != oldFilename)
         {
            this.lstItems.Items.Clear();
            // -1 leaves no column selected after a change of connection, while direction falls
            // back to its first entry.
            this.cmbColumns.SelectedIndex = -1;
            this.cmbDirection.SelectedIndex = 0;
            oldFilename = p.ConnectionString;
         }
         else
            ValidatePage(false);

         base.Activate();
      }

      #region Component Designer generated code

      /// <summary> 
      /// Verwendete Ressourcen bereinigen.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if(components != null)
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ODBCDataProviderPage3));
			this.SuspendLayout();
			// 
			// ODBCDataProviderPage3
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ODBCDataProviderPage3";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
