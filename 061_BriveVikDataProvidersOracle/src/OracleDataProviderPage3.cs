using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.Winforms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls;
using BriveVik.Common;
using BriveVik.Data.Providers.Common;

namespace BriveVik.Data.Providers.Oracle
{
	/// <summary>
	/// Summary description for OracleDataProviderPage3.
	/// </summary>
  public class OracleDataProviderPage3 : PageChooseOrder
	{
    string oldDatabaseName = null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Initializes a new instance of the OracleDataProviderPage3 class.
    /// </summary>
    public OracleDataProviderPage3()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      this.CaptionXamlImageDefinition = Resources.Oracle;	
    }
    /// <summary>
    /// A changed SID clears the sort list, empties the column choice and resets the direction to
    /// the first entry. With the same SID, the page only revalidates and keeps the previous order.
    /// </summary>
    public override void Activate()
    {
      OracleDataProvider dp = (OracleDataProvider)this.Provider;
      if (dp.SID != this.oldDatabaseName)
      {
        this.lstItems.Items.Clear();
        this.cmbColumns.SelectedIndex = -1;
        this.cmbDirection.SelectedIndex = 0;
        this.oldDatabaseName = dp.SID;
      }
      else
      {
        ValidatePage(false);
      }
      base.Activate();
    }

    #region Component Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if( disposing )
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OracleDataProviderPage3));
      this.SuspendLayout();
      // 
      // OracleDataProviderPage3
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "OracleDataProviderPage3";
      this.ResumeLayout(false);

    }
    #endregion
    }
}
