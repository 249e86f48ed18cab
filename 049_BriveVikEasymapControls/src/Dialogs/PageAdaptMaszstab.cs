/*
 * A wizard page that offers a list of components, shown with their scales, for picking the one
 * whose scale is taken over. List rows match m_geographicAreas by index. The picked component
 * lives in m_selected, and both Selected and GeographicAreas end in SelectInList, so they can be
 * set in either order. Finishing is allowed only while a component is picked. The caller reads
 * ScaleChangeMode and AdaptLocation afterwards.
 */
namespace BriveVik.Easymap.Controls.Dialogs
{
  using System.Collections.Generic;
  using System.Globalization;
  using System.Windows.Forms;
  using BriveVik.Common.Controls.Wizard;
  using BriveVik.WindowlessComponents;
  using BriveVik.WindowlessComponents.Special;
  using BriveVik.WindowlessComponents.Special.Predefined;

  /// <summary>
  /// Page of <see cref="DlgAdaptMaszstab"/>: picks the component whose scale the selected
  /// objects take over, how the section changes with the scale, and whether the objects also
  /// move onto the picked component's location.
  /// </summary>
  public class PageAdaptMaszstab : WizardPage
  {
    private Label lblSelected;
    private ListBox lstAreas;
    private GroupBox grpMode;
    private RadioButton rbChangeLocation;
    private RadioButton rbChangeViewport;
    private CheckBox chkAdaptLocation;

    /// <summary>
    /// The list entries; the list box shows each with its caption and current scale.
    /// </summary>
    private List<WindowlessComponent> m_geographicAreas = new List<WindowlessComponent>();

    /// <summary>
    /// Kept apart from the list, so Selected can be set before GeographicAreas.
    /// </summary>
    private WindowlessComponent m_selected;

    public PageAdaptMaszstab()
    {
      InitializeComponent();
      this.Caption = "Maßstab angleichen";
      this.Description = "Wählen Sie das Objekt, dessen Maßstab übernommen werden soll.";
      UpdateNavigation();
    }

    #region Public Properties

    public ScaleChangeMode ScaleChangeMode
    {
      get
      {
        // Only the viewport button yields ChangeViewport; every other state reads as
        // ChangeLocation.
        return rbChangeViewport.Checked ? ScaleChangeMode.ChangeViewport : ScaleChangeMode.ChangeLocation;
      }
      set
      {
        // Both buttons are set explicitly so exactly one ends up checked.
        rbChangeViewport.Checked = value == ScaleChangeMode.ChangeViewport;
        rbChangeLocation.Checked = value != ScaleChangeMode.ChangeViewport;
      }
    }

    public bool AdaptLocation
    {
      get
      {
        // Read-only: the checkbox starts unchecked and only the user changes it.
        return chkAdaptLocation.Checked;
      }
    }

    public WindowlessComponent Selected
    {
      get
      {
        return m_selected;
      }
      set
      {
        m_selected = value;
        // If the list is not yet filled, the selection is applied later when GeographicAreas is
        // set.
        SelectInList();
      }
    }

    public List<WindowlessComponent> GeographicAreas
    {
      set
      {
        // Null is treated as an empty list, so later IndexOf and Count calls need no null checks.
        m_geographicAreas = value ?? new List<WindowlessComponent>();
        // BeginUpdate suppresses redrawing while all rows are re-added.
        lstAreas.BeginUpdate();
        try
        {
          lstAreas.Items.Clear();
          foreach (WindowlessComponent wc in m_geographicAreas)
            lstAreas.Items.Add(GetDisplayText(wc));
        }
        finally
        {
          lstAreas.EndUpdate();
        }
        // The stored pick is reapplied to the new rows.
        SelectInList();
      }
    }

    #endregion

    private static string GetDisplayText(WindowlessComponent wc)
    {
      string text = wc.Caption;
      IMapScaleObject mso = wc as IMapScaleObject;
      if (mso != null)
        text += " (1:" + mso.GetMapScale().ToString("#,##0", CultureInfo.CurrentCulture) + ")";
      return text;
    }

    private void SelectInList()
    {
      // IndexOf goes by equality and finds the first match; a pick not in the list gives -1, which
      // clears the list selection.
      int index = m_selected == null ? -1 : m_geographicAreas.IndexOf(m_selected);
      // The index is assigned only when it differs, so no redundant SelectedIndexChanged is
      // raised.
      if (lstAreas.SelectedIndex != index)
        lstAreas.SelectedIndex = index;
      UpdateNavigation();
    }

    private void lstAreas_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      int index = lstAreas.SelectedIndex;
      // SelectedIndex is -1 when nothing is selected, so the range check turns that into null.
      m_selected = index >= 0 && index < m_geographicAreas.Count ? m_geographicAreas[index] : null;
      UpdateNavigation();
    }

    private void UpdateNavigation()
    {
      // Without a picked component there is no scale to take over.
      CanFinish = m_selected != null;
    }

    private void InitializeComponent()
    {
      this.lblSelected = new System.Windows.Forms.Label();
      this.lstAreas = new System.Windows.Forms.ListBox();
      this.grpMode = new System.Windows.Forms.GroupBox();
      this.rbChangeLocation = new System.Windows.Forms.RadioButton();
      this.rbChangeViewport = new System.Windows.Forms.RadioButton();
      this.chkAdaptLocation = new System.Windows.Forms.CheckBox();
      this.grpMode.SuspendLayout();
      this.SuspendLayout();
      // 
      // lblSelected
      // 
      this.lblSelected.AutoSize = true;
      this.lblSelected.Location = new System.Drawing.Point(8, 8);
      this.lblSelected.Name = "lblSelected";
      this.lblSelected.Text = "Maßstab übernehmen von:";
      // 
      // lstAreas
      // 
      this.lstAreas.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lstAreas.IntegralHeight = false;
      this.lstAreas.Location = new System.Drawing.Point(8, 26);
      this.lstAreas.Name = "lstAreas";
      this.lstAreas.Size = new System.Drawing.Size(384, 110);
      this.lstAreas.TabIndex = 0;
      this.lstAreas.SelectedIndexChanged += new System.EventHandler(this.lstAreas_SelectedIndexChanged);
      // 
      // grpMode
      // 
      this.grpMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.grpMode.Controls.Add(this.rbChangeLocation);
      this.grpMode.Controls.Add(this.rbChangeViewport);
      this.grpMode.Location = new System.Drawing.Point(8, 144);
      this.grpMode.Name = "grpMode";
      this.grpMode.Size = new System.Drawing.Size(384, 68);
      this.grpMode.TabIndex = 1;
      this.grpMode.TabStop = false;
      this.grpMode.Text = "Bei Maßstabsänderung";
      // 
      // rbChangeLocation
      // 
      this.rbChangeLocation.AutoSize = true;
      this.rbChangeLocation.Checked = true;
      this.rbChangeLocation.Location = new System.Drawing.Point(10, 20);
      this.rbChangeLocation.Name = "rbChangeLocation";
      this.rbChangeLocation.TabIndex = 0;
      this.rbChangeLocation.TabStop = true;
      this.rbChangeLocation.Text = "Kartenausschnitt beibehalten, Objektgröße ändern";
      // 
      // rbChangeViewport
      // 
      this.rbChangeViewport.AutoSize = true;
      this.rbChangeViewport.Location = new System.Drawing.Point(10, 42);
      this.rbChangeViewport.Name = "rbChangeViewport";
      this.rbChangeViewport.TabIndex = 1;
      this.rbChangeViewport.Text = "Objektgröße beibehalten, Kartenausschnitt ändern";
      // 
      // chkAdaptLocation
      // 
      this.chkAdaptLocation.AutoSize = true;
      this.chkAdaptLocation.Location = new System.Drawing.Point(8, 220);
      this.chkAdaptLocation.Name = "chkAdaptLocation";
      this.chkAdaptLocation.TabIndex = 2;
      this.chkAdaptLocation.Text = "Auch den Kartenausschnitt übernehmen";
      // 
      // PageAdaptMaszstab
      // 
      this.Controls.Add(this.lblSelected);
      this.Controls.Add(this.lstAreas);
      this.Controls.Add(this.grpMode);
      this.Controls.Add(this.chkAdaptLocation);
      this.Name = "PageAdaptMaszstab";
      this.Size = new System.Drawing.Size(400, 248);
      this.grpMode.ResumeLayout(false);
      this.grpMode.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
