/*
 * Page for the first step of a wizard that gathers Oracle connection settings: server, SID and
 * port, or a named instance, plus user name, password or OS authentication. Each control's change
 * handler writes straight into the shared OracleDataProvider, and m_IgnoreUpdate mutes those
 * handlers while the page fills the controls itself. On activation the page offers known servers
 * and instances, restores the provider from the user registry and copies its values into the
 * controls. Pressing Next opens a test connection first, and only when it succeeds does it save
 * the provider to the registry and store the MRU lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls;
using BriveVik.Common;
using BriveVik.Common.Registry;
using BriveVik.Common.Xml;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Collections;
namespace BriveVik.Data.Providers.Oracle
{
	/// <summary>
	/// Summary description for OracleDataProviderPage1.
	/// </summary>
	public class OracleDataProviderPage1 : WizardPage
	{
		/// <summary>
		/// Wizard provider; every handler casts it to OracleDataProvider, so any other provider
		/// type throws InvalidCastException.
		/// </summary>
		private IDataProvider	m_Provider;
		/// <summary>
		/// True while the page writes control values itself, so the change handlers return early
		/// instead of writing back into the provider or querying OracleBrowser again.
		/// </summary>
		bool					m_IgnoreUpdate;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox txtUsername;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label label5;
		private ComboBoxPlus cbPort;
		private ComboBoxPlus cbSID;
		private ComboBoxPlus cbServer;
    private System.Windows.Forms.Button btnTestConnection;
    private BriveVik.Common.Controls.Boxes.ComboBoxPlus cbNamedInstances;
    private System.Windows.Forms.RadioButton rbNamedInstance;
    private System.Windows.Forms.RadioButton rbTNSFree;
    private System.Windows.Forms.CheckBox cbUseSystemAuthentication;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextVerbindungErfolgreichHergestellt;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextVerbindungFehlgeschlagen;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextTestenDerVerbindung;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextHinweisKeinClientInstalliert;
    private BriveVik.Common.Winforms.Utilities.UI_Helper.MRUList.ComboBoxMRUList comboBoxMRUList1;

		/// <summary>
		/// Initializes a new instance of the OracleDataProviderPage1 class.
		/// </summary>
    public OracleDataProviderPage1()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

      this.CaptionXamlImageDefinition = global::BriveVik.Data.Providers.Oracle.Resources.Oracle;
		}

    /// <summary>
    /// Gets or set the Provider
    /// </summary>
    [Browsable(false)]
    public IDataProvider Provider
    {
      get { return m_Provider; }
      set { m_Provider = value; }
    }

    /// <summary>
    /// Rebuilds the instance list from OracleBrowser.Knowninstances and selects the entry equal to
    /// the provider's NamedInstance. For example, with instances A and B and NamedInstance B, index
    /// 1 is selected. An empty list disables both the list and its radio button.
    /// </summary>
    private void FillInstancesCombo()
    {
      this.cbNamedInstances.Items.Clear();

      OracleDataProvider dp = (OracleDataProvider)this.Provider;

      foreach (string sInstanceName in OracleBrowser.Knowninstances)
      {
        this.cbNamedInstances.Items.Add(sInstanceName);
        // Equals(null) is false, so with no NamedInstance nothing matches here and the fallback
        // below picks the first entry.
        if (sInstanceName.Equals(dp.NamedInstance))
        {
          this.cbNamedInstances.SelectedIndex = this.cbNamedInstances.Items.Count - 1;
        }
      }
      this.cbNamedInstances.Enabled = this.cbNamedInstances.Items.Count > 0;
      this.rbNamedInstance.Enabled = this.cbNamedInstances.Enabled;

      // When the list is not empty and no entry matched NamedInstance, the first entry is
      // selected.
      if (this.cbNamedInstances.Items.Count > 0 && this.cbNamedInstances.SelectedIndex < 0)
        this.cbNamedInstances.SelectedIndex = 0;
    }

    /// <summary>
    /// Deserializes the stored settings into the existing Provider object; a missing or empty
    /// "OracleProvider" value leaves the provider as it is.
    /// </summary>
    private void LoadFromRegistry()
    {
      string ss;
      ss = Registry.Default.ReadValueUser("", "OracleProvider", null);
      if (string.IsNullOrEmpty(ss)) return;
      LTXmlReaderHelper.DeserializeSerializableObject(Provider, ss);
    }
    /// <summary>
    /// Counterpart of LoadFromRegistry; it is called only from NextPressed, after the test
    /// connection succeeded.
    /// </summary>
    private void SaveToRegistry()
    {
      LTXmlWriterHelper.SerializeToRegistry("OracleProvider", "", Provider);
    }



		/// <summary>
		/// Order matters: servers and MRU lists go into the combos first, then the registry
		/// settings go into the provider, and then the provider values go into the controls while
		/// m_IgnoreUpdate is set. That way the assignments don't re-enter the TextChanged handlers,
		/// and selecting an index in FillInstancesCombo doesn't trigger
		/// cbNamedInstances_SelectedIndexChanged.
		/// </summary>
		private void SQLServerDataProviderPage1_PageActivating(object sender, System.EventArgs e)
		{
			using(WaitCursor w = new WaitCursor())
			{
        // Known servers already in the list are not added again when the page activates again.
        foreach (string s in OracleBrowser.KnownServers)
        {
          if (!this.cbServer.Items.Contains(s))
            this.cbServer.Items.Add(s);
        }

        comboBoxMRUList1.LoadAll();

        LoadFromRegistry();
        OracleDataProvider dp = (OracleDataProvider)this.Provider;
        m_IgnoreUpdate = true;
        try
        {
          // A null server or SID leaves the combo text as it was instead of clearing it.
          if (dp.ServerName != null)
            cbServer.Text = dp.ServerName;
          if (dp.SID != null)
            cbSID.Text = dp.SID;
          cbPort.Text = dp.Port.ToString();

          FillInstancesCombo();
          // The TNS-free mode is chosen only when the provider has no named instance; otherwise
          // the named-instance radio is checked.
          if (String.IsNullOrEmpty(dp.NamedInstance) && this.rbTNSFree.Enabled)
            this.rbTNSFree.Checked = true;
          else
            this.rbNamedInstance.Checked = true;
          // Its handler has no m_IgnoreUpdate check, so this also writes the value back into the
          // provider and enables or disables the credential boxes.
          cbUseSystemAuthentication.Checked = dp.UseOSAuthentication;
        }
        finally
        {
          m_IgnoreUpdate = false;
        }
        // Runs after the flag is cleared, because the ValidatingPage handler returns at once while
        // the flag is set.
        ValidatePage(false);
			}
    }

    /// <summary>
    /// Copies the credentials from the provider into the text boxes under the flag, so
    /// txtUsername_TextChanged does not write them back. Next is allowed only when the provider
    /// holds a non-empty server name and SID.
    /// </summary>
    private void SQLServerDataProviderPage1_ValidatingPage(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (m_IgnoreUpdate) return;
      m_IgnoreUpdate = true;
      try
      {
        OracleDataProvider dp = (OracleDataProvider)(this.Provider);
        txtPassword.Text = dp.UserPassword;
        txtUsername.Text = dp.UserName;
        this.CanNext = !string.IsNullOrEmpty(dp.ServerName) && !string.IsNullOrEmpty(dp.SID);
      }
      finally
      {
        m_IgnoreUpdate = false;
      }
    }

    /// <summary>
    /// Wired to both TextChanged and SelectedIndexChanged. If the text equals the stored server, it
    /// only validates. Otherwise it refills the SID and port suggestions for the new server, then
    /// stores the server name.
    /// </summary>
    private void cbServer_TextChanged(object sender, System.EventArgs e)
    {
      if (m_IgnoreUpdate) return;
      using(WaitCursor wc = new WaitCursor())
      {
        OracleDataProvider dp = (OracleDataProvider)(this.Provider);
        if (dp.ServerName == this.cbServer.Text)
        {
          ValidatePage(false);
          return;
        }
        // Lookup errors are swallowed, so a server typed by hand is still stored even when
        // OracleBrowser cannot list its SIDs or ports.
        try
        {

          List<string> lSIDs = OracleBrowser.GetSIDs(this.cbServer.Text);
          this.cbSID.Items.Clear();
          foreach (string s in lSIDs)
            this.cbSID.Items.Add(s);
          List<int> lPorts = OracleBrowser.GetPorts(this.cbServer.Text);
          this.cbPort.Items.Clear();
          foreach (int port in lPorts)
            this.cbPort.Items.Add(port.ToString());
        }
        catch
        {
        }
        dp.ServerName = this.cbServer.Text;
        ValidatePage(false);
      }
      // Next is allowed only when both the server text and the SID text are non-empty.
      this.CanNext = !string.IsNullOrEmpty(cbServer.Text) && !string.IsNullOrEmpty(cbSID.Text);
    }

    /// <summary>
    /// Wired to both TextChanged and SelectedIndexChanged; the equality check keeps the second
    /// event of a pair from writing the same SID again.
    /// </summary>
    private void cbSID_TextChanged(object sender, System.EventArgs e)
    {
      if (m_IgnoreUpdate) return;
      using(WaitCursor wc = new WaitCursor())
      {
      
        OracleDataProvider dp = (OracleDataProvider)(this.Provider);
        if (dp.SID == this.cbSID.Text)
        {
          ValidatePage(false);
          return;
        }
        dp.SID = this.cbSID.Text;
        ValidatePage(false);
      }
    }

    private void cbPort_TextChanged(object sender, System.EventArgs e)
    {
      if (m_IgnoreUpdate) return;
      using(WaitCursor wc = new WaitCursor())
      {
        int iValue;
        // Text that isn't an integer is ignored and the provider keeps its previous port. For
        // example, "20a0" changes nothing, while "2000" sets Port to 2000.
        if (!int.TryParse(this.cbPort.Text, out iValue))
          return;
        OracleDataProvider dp = (OracleDataProvider)(this.Provider);
        if (dp.Port == iValue)
        {
          ValidatePage(false);
          return;
        }
        dp.Port = iValue;
        ValidatePage(false);
      }
    }



    /// <summary>
    /// Stores the chosen instance name and, when OracleBrowser knows it, copies the instance's
    /// server, port and service name into the TNS-free combos.
    /// </summary>
    private void cbNamedInstances_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (m_IgnoreUpdate) return;
      using(WaitCursor wc = new WaitCursor())
      {
        
        OracleDataProvider dp = (OracleDataProvider)(this.Provider);
        if (dp.NamedInstance == this.cbNamedInstances.Text)
        {
          ValidatePage(false);
          return;
        }
        dp.NamedInstance = this.cbNamedInstances.Text;
        OracleBrowser.KnownOracleInstance koi = OracleBrowser.FindInstance(dp.NamedInstance);
        if (koi != null)
        {
          // These assignments run with m_IgnoreUpdate false, so each combo's handler updates the
          // provider. The server is set first because its handler clears and refills the SID list;
          // the SID text is written after that.
          cbServer.Text = koi.ServerName;
          cbPort.Text = koi.Port.ToString();
          cbSID.Text = koi.ServiceName;
        }

        ValidatePage(false);
      }
    }

    private void btnInitFromInstance_Click(object sender, System.EventArgs e)
    {

    }

    private void FillDatabaseList()
    {

    }

    /// <summary>
    /// Shared by the user name and password boxes, so each change copies both values into the
    /// provider.
    /// </summary>
    private void txtUsername_TextChanged(object sender, System.EventArgs e)
    {
      if (m_IgnoreUpdate) return;
      OracleDataProvider dp = (OracleDataProvider)(this.Provider);
      dp.UserName = this.txtUsername.Text;
      dp.UserPassword = txtPassword.Text;
    }

    /// <summary>
    /// Checking OS authentication disables both credential boxes but leaves their values in the
    /// provider.
    /// </summary>
    private void cbUseSystemAuthentication_CheckedChanged(object sender, System.EventArgs e)
    {
      this.txtPassword.Enabled = !cbUseSystemAuthentication.Checked;
      this.txtUsername.Enabled = !cbUseSystemAuthentication.Checked;
      OracleDataProvider dp = (OracleDataProvider)(this.Provider);
      dp.UseOSAuthentication = cbUseSystemAuthentication.Checked;
    }

    private void SQLServerDataProviderPage1_CancelPressed(object sender, System.ComponentModel.CancelEventArgs e)
    {
    }

    private void btnTestConnection_Click(object sender, System.EventArgs e)
    {
      using(WaitCursor wc = new WaitCursor())
      {
        TryConnection(false);
      }
    }
    /// <summary>
    /// Opens and closes a connection built from the provider's CurrentConnectionString. It returns
    /// true only if Open succeeds. On success the message is the success text with no icon. A
    /// missing native library adds the hint that no client is installed, and any other exception
    /// shows its message.
    /// </summary>
    private bool TryConnection(bool bShowErrorsOnly)
    {
      string s = localizedTextVerbindungErfolgreichHergestellt.Value;
      global::Oracle.DataAccess.Client.OracleConnection connection = null;
      bool bResult = false;
      MessageBoxIcon iMB = MessageBoxIcon.Error;

      using(new PleaseWait(this))
      {
        try
        {
          OracleDataProvider dp = this.Provider as OracleDataProvider;
          string sConnectionString = dp.CurrentConnectionString;
          connection = new global::Oracle.DataAccess.Client.OracleConnection(sConnectionString);
          connection.Open();
          bResult = true;
          iMB = MessageBoxIcon.None;
        }
        catch(System.DllNotFoundException exDLl)
        {
          s = $"{localizedTextVerbindungFehlgeschlagen.Value}:\n{exDLl.Message}\n{localizedTextHinweisKeinClientInstalliert.Value}";
        }
        catch(Exception ex)
        {
          s = $"{localizedTextVerbindungFehlgeschlagen.Value}:\n{ex.Message}";
        }
        finally
        {
          // Close runs even when Open threw, as long as the connection object was created.
          if (connection != null)
            connection.Close();
        }
      }//using PleaseWait
      // With bShowErrorsOnly true, a successful test shows no message box; a failure always does.
      if (!bShowErrorsOnly || !bResult)
        MessageBox.Show(this, s, this.localizedTextTestenDerVerbindung.Value,
          MessageBoxButtons.OK, iMB);
      return bResult;
    }

    /// <summary>
    /// Checking the named-instance mode stores the current list entry as NamedInstance; leaving it
    /// stores null.
    /// </summary>
    private void rbNamedInstance_CheckedChanged(object sender, System.EventArgs e)
    {
      OracleDataProvider dp = this.Provider as OracleDataProvider;
      if (this.rbNamedInstance.Checked)
        dp.NamedInstance = this.cbNamedInstances.Text;
      else
        dp.NamedInstance = null;
    }

    /// <summary>
    /// Reads the named-instance radio, not this one, so NamedInstance follows whichever of the two
    /// modes ends up checked.
    /// </summary>
    private void rbTNSFree_CheckedChanged(object sender, System.EventArgs e)
    {
      OracleDataProvider dp = this.Provider as OracleDataProvider;
      if (this.rbNamedInstance.Checked)
        dp.NamedInstance = this.cbNamedInstances.Text;
      else
        dp.NamedInstance = null;
    }

    /// <summary>
    /// Entering a mode's input control switches the radio to that mode, which updates NamedInstance
    /// through the radio handlers.
    /// </summary>
    private void cbNamedInstances_Enter(object sender, System.EventArgs e)
    {
      this.rbNamedInstance.Checked = true;
    }

    /// <summary>
    /// Focusing the server, SID or port combo selects the TNS-free mode, so NamedInstance becomes
    /// null.
    /// </summary>
    private void cbServer_Enter(object sender, System.EventArgs e)
    {
      this.rbTNSFree.Checked = true;
    }

    private void cbSID_Enter(object sender, System.EventArgs e)
    {
      this.rbTNSFree.Checked = true;
    }

    private void cbPort_Enter(object sender, System.EventArgs e)
    {
      this.rbTNSFree.Checked = true;
    }

    /// <summary>
    /// A failed test cancels the move to the next page and shows the error. Only after a successful
    /// test are the settings and the MRU lists saved.
    /// </summary>
    private void OracleDataProviderPage1_NextPressed(object sender, System.ComponentModel.CancelEventArgs e)
    {
      using(WaitCursor w =new WaitCursor())
      {
        if(!TryConnection(true))
          e.Cancel = true;
        if (!e.Cancel)
        {
          this.SaveToRegistry();
          this.comboBoxMRUList1.SaveAll();
        }
      }
    }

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

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OracleDataProviderPage1));
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.rbTNSFree = new System.Windows.Forms.RadioButton();
      this.cbNamedInstances = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
      this.rbNamedInstance = new System.Windows.Forms.RadioButton();
      this.cbPort = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
      this.cbSID = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
      this.cbServer = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
      this.label5 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.btnTestConnection = new System.Windows.Forms.Button();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.cbUseSystemAuthentication = new System.Windows.Forms.CheckBox();
      this.txtPassword = new System.Windows.Forms.TextBox();
      this.txtUsername = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.localizedTextVerbindungErfolgreichHergestellt = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.localizedTextVerbindungFehlgeschlagen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.localizedTextTestenDerVerbindung = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.localizedTextHinweisKeinClientInstalliert = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.comboBoxMRUList1 = new BriveVik.Common.Winforms.Utilities.UI_Helper.MRUList.ComboBoxMRUList(this.components);
      this.groupBox1.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.Add(this.rbTNSFree);
      this.groupBox1.Controls.Add(this.cbNamedInstances);
      this.groupBox1.Controls.Add(this.rbNamedInstance);
      this.groupBox1.Controls.Add(this.cbPort);
      this.groupBox1.Controls.Add(this.cbSID);
      this.groupBox1.Controls.Add(this.cbServer);
      this.groupBox1.Controls.Add(this.label5);
      this.groupBox1.Controls.Add(this.label4);
      this.groupBox1.Controls.Add(this.label3);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // rbTNSFree
      // 
      resources.ApplyResources(this.rbTNSFree, "rbTNSFree");
      this.rbTNSFree.Name = "rbTNSFree";
      this.rbTNSFree.TabStop = true;
      this.toolTip1.SetToolTip(this.rbTNSFree, resources.GetString("rbTNSFree.ToolTip"));
      this.rbTNSFree.UseVisualStyleBackColor = true;
      this.rbTNSFree.CheckedChanged += new System.EventHandler(this.rbTNSFree_CheckedChanged);
      // 
      // cbNamedInstances
      // 
      this.cbNamedInstances.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbNamedInstances.FormattingEnabled = true;
      resources.ApplyResources(this.cbNamedInstances, "cbNamedInstances");
      this.cbNamedInstances.Name = "cbNamedInstances";
      this.comboBoxMRUList1.SetSubKey(this.cbNamedInstances, null);
      this.toolTip1.SetToolTip(this.cbNamedInstances, resources.GetString("cbNamedInstances.ToolTip"));
      this.cbNamedInstances.SelectedIndexChanged += new System.EventHandler(this.cbNamedInstances_SelectedIndexChanged);
      this.cbNamedInstances.Enter += new System.EventHandler(this.cbNamedInstances_Enter);
      // 
      // rbNamedInstance
      // 
      resources.ApplyResources(this.rbNamedInstance, "rbNamedInstance");
      this.rbNamedInstance.Name = "rbNamedInstance";
      this.rbNamedInstance.TabStop = true;
      this.toolTip1.SetToolTip(this.rbNamedInstance, resources.GetString("rbNamedInstance.ToolTip"));
      this.rbNamedInstance.UseVisualStyleBackColor = true;
      this.rbNamedInstance.CheckedChanged += new System.EventHandler(this.rbNamedInstance_CheckedChanged);
      // 
      // cbPort
      // 
      this.cbPort.FormattingEnabled = true;
      resources.ApplyResources(this.cbPort, "cbPort");
      this.cbPort.Name = "cbPort";
      this.comboBoxMRUList1.SetSubKey(this.cbPort, "MRU_OracleDataProvider_Port");
      this.toolTip1.SetToolTip(this.cbPort, resources.GetString("cbPort.ToolTip"));
      this.cbPort.SelectedIndexChanged += new System.EventHandler(this.cbPort_TextChanged);
      this.cbPort.TextChanged += new System.EventHandler(this.cbPort_TextChanged);
      this.cbPort.Enter += new System.EventHandler(this.cbPort_Enter);
      // 
      // cbSID
      // 
      this.cbSID.FormattingEnabled = true;
      resources.ApplyResources(this.cbSID, "cbSID");
      this.cbSID.Name = "cbSID";
      this.comboBoxMRUList1.SetSubKey(this.cbSID, "MRU_OracleDataProvider_SID");
      this.toolTip1.SetToolTip(this.cbSID, resources.GetString("cbSID.ToolTip"));
      this.cbSID.SelectedIndexChanged += new System.EventHandler(this.cbSID_TextChanged);
      this.cbSID.TextChanged += new System.EventHandler(this.cbSID_TextChanged);
      this.cbSID.Enter += new System.EventHandler(this.cbSID_Enter);
      // 
      // cbServer
      // 
      this.cbServer.FormattingEnabled = true;
      resources.ApplyResources(this.cbServer, "cbServer");
      this.cbServer.Name = "cbServer";
      this.comboBoxMRUList1.SetSubKey(this.cbServer, "MRU_OracleDataProvider_Server");
      this.toolTip1.SetToolTip(this.cbServer, resources.GetString("cbServer.ToolTip"));
      this.cbServer.SelectedIndexChanged += new System.EventHandler(this.cbServer_TextChanged);
      this.cbServer.TextChanged += new System.EventHandler(this.cbServer_TextChanged);
      this.cbServer.Enter += new System.EventHandler(this.cbServer_Enter);
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // btnTestConnection
      // 
      resources.ApplyResources(this.btnTestConnection, "btnTestConnection");
      this.btnTestConnection.Name = "btnTestConnection";
      this.toolTip1.SetToolTip(this.btnTestConnection, resources.GetString("btnTestConnection.ToolTip"));
      this.btnTestConnection.UseVisualStyleBackColor = true;
      this.btnTestConnection.Click += new System.EventHandler(this.btnTestConnection_Click);
      // 
      // groupBox2
      // 
      resources.ApplyResources(this.groupBox2, "groupBox2");
      this.groupBox2.Controls.Add(this.cbUseSystemAuthentication);
      this.groupBox2.Controls.Add(this.txtPassword);
      this.groupBox2.Controls.Add(this.txtUsername);
      this.groupBox2.Controls.Add(this.label1);
      this.groupBox2.Controls.Add(this.label2);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.TabStop = false;
      // 
      // cbUseSystemAuthentication
      // 
      resources.ApplyResources(this.cbUseSystemAuthentication, "cbUseSystemAuthentication");
      this.cbUseSystemAuthentication.Name = "cbUseSystemAuthentication";
      this.toolTip1.SetToolTip(this.cbUseSystemAuthentication, resources.GetString("cbUseSystemAuthentication.ToolTip"));
      this.cbUseSystemAuthentication.UseVisualStyleBackColor = true;
      this.cbUseSystemAuthentication.CheckedChanged += new System.EventHandler(this.cbUseSystemAuthentication_CheckedChanged);
      // 
      // txtPassword
      // 
      resources.ApplyResources(this.txtPassword, "txtPassword");
      this.txtPassword.Name = "txtPassword";
      this.toolTip1.SetToolTip(this.txtPassword, resources.GetString("txtPassword.ToolTip"));
      this.txtPassword.UseSystemPasswordChar = true;
      this.txtPassword.TextChanged += new System.EventHandler(this.txtUsername_TextChanged);
      // 
      // txtUsername
      // 
      resources.ApplyResources(this.txtUsername, "txtUsername");
      this.txtUsername.Name = "txtUsername";
      this.toolTip1.SetToolTip(this.txtUsername, resources.GetString("txtUsername.ToolTip"));
      this.txtUsername.TextChanged += new System.EventHandler(this.txtUsername_TextChanged);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // localizedTextVerbindungErfolgreichHergestellt
      // 
      resources.ApplyResources(this.localizedTextVerbindungErfolgreichHergestellt, "localizedTextVerbindungErfolgreichHergestellt");
      // 
      // localizedTextVerbindungFehlgeschlagen
      // 
      resources.ApplyResources(this.localizedTextVerbindungFehlgeschlagen, "localizedTextVerbindungFehlgeschlagen");
      // 
      // localizedTextTestenDerVerbindung
      // 
      resources.ApplyResources(this.localizedTextTestenDerVerbindung, "localizedTextTestenDerVerbindung");
      // 
      // localizedTextHinweisKeinClientInstalliert
      // 
      resources.ApplyResources(this.localizedTextHinweisKeinClientInstalliert, "localizedTextHinweisKeinClientInstalliert");
      // 
      // OracleDataProviderPage1
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CanFinish = false;
      this.Controls.Add(this.btnTestConnection);
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this.groupBox1);
      this.Name = "OracleDataProviderPage1";
      this.PageActivating += new System.EventHandler(this.SQLServerDataProviderPage1_PageActivating);
      this.NextPressed += new System.ComponentModel.CancelEventHandler(this.OracleDataProviderPage1_NextPressed);
      this.CancelPressed += new System.ComponentModel.CancelEventHandler(this.SQLServerDataProviderPage1_CancelPressed);
      this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.SQLServerDataProviderPage1_ValidatingPage);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

	}
}
