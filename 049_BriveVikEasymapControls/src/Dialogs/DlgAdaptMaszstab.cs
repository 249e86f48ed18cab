namespace BriveVik.Easymap.Controls.Dialogs
{
  using System.Collections.Generic;
  using System.Windows.Forms;
  using BriveVik.Common.Controls.Wizard;
  using BriveVik.Common.Help;
  using BriveVik.WindowlessComponents;
  using BriveVik.WindowlessComponents.Special.Predefined;

  /// <summary>
  /// Dialog zum Ändern des Maszstab
  /// </summary>
  [LTHelp("Dialog_Massstab_Angleichen")]
  public class DlgAdaptMaszstab : WizardDialog
  {
    /// <summary>
    /// The dialog has exactly this one page. All properties pass straight through to it, so they
    /// can be set before or after the dialog is shown.
    /// </summary>
    private PageAdaptMaszstab m_page = new PageAdaptMaszstab();

    #region Constructor

    /// <summary>
    /// Standardkonstruktor
    /// </summary>
    public DlgAdaptMaszstab()
    {
      // Seite erzeugen
      this.Pages.Add(m_page);
      this.WizardMode = WizardModes.Wizard97New;
      this.UsePageCaptionAsTitle = true;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gibt an, wie der Ausschnitt bei der Veränderung des Maszstabs verändert werden soll bzw. soll
    /// </summary>
    public ScaleChangeMode ScaleChangeMode
    {
      get
      {
        return m_page.ScaleChangeMode;
      }
      set
      {
        m_page.ScaleChangeMode = value;
      }
    }

    /// <summary>
    /// Gibt an, ob die Mittelpunkt des Ausschnittes nicht angepasst werden soll
    /// </summary>
    public bool AdaptLocation
    {
      // Read-only: the value is whatever the user chose on the page.
      get
      {
        return m_page.AdaptLocation;
      }
    }

    /// <summary>
    /// Das Component, auf das die Änderung zielen soll
    /// </summary>
    public WindowlessComponent Selected
    {
      get
      {
        return m_page.Selected;
      }
      set
      {
        m_page.Selected = value;
      }
    }

    /// <summary>
    /// Komponenten mit bestimmtem Maszstab (isGeographic)
    /// </summary>
    /// <remarks>
    /// Für den Fall, das keine geograpische Karte ist als Maszstab-Provider füllen
    /// Diese Bereiche werden dann in Auswahl angeboten
    /// </remarks>
    public List<WindowlessComponent> GeographicAreas
    {
      // Write-only. The list is handed to the page, which offers these areas for choosing a scale
      // when no geographic map provides one.
      set
      {
        m_page.GeographicAreas = value;
      }
    }
    #endregion

  }
}
