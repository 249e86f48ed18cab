/*
 * A WinForms user control for editing a classification that sorts data values into value classes.
 * It combines a settings grid (forced analysis range, class count and distribution mode), a class
 * list that a histogram replaces in classless modes, and four toolbar drop-downs whose command
 * items are also cloned into the list's context menu. Assigning Klassifizierung or Daten runs
 * FillFieldsFromKlassifizierung, which pushes values into the grid and list and checks whether the
 * selected mode still reproduces the classes. User edits in the grid raise change handlers that
 * call RestoreVerteilung, which regenerates the classes from the data for the selected mode. The
 * counters m_nInit, m_nPreventRestoreVerteilung, _IgnoreVerteilungPropertyChange and
 * _ignorePanelSizes block nested regeneration and layout passes, and BeginInit/EndInit calls must
 * be paired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Classify.Helper;
using BriveVik.Classify.WinForms.TabbedEditCtrl.AnalysebereichUI;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common;
using BriveVik.Common.Conversion;
using BriveVik.Common.Controls.CommandSupport.CommandUpdater;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Controls.HighDPI;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities;

#pragma warning disable LT0005

namespace BriveVik.Classify.WinForms.UI
{
  /// <summary>
  /// Control to edit <see cref="Klassifizierung"/>.
  /// </summary>
  [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation",
     Justification = @"In diesem Projekt wird Hungarian im Sinne der Microsoft-Namenskonventionen verwendet.")]
  public class EditCtrl :
    AutoScaleUserControl, IKlassifizierungEditCtrl, ISupportInitialize,
    EditCtrlCommands.ISupportsExternalCommands, IMinimumSizeEx
  {
    #region Selected brush

    /// <summary>
    /// Flag set of the features being edited. Every check against it is bitwise, so a combined
    /// value such as Farben | Groessen | Symbole counts as all three features at once.
    /// </summary>
    private EditedFeature m_editedFeature = EditedFeature.Farben;

    /// <summary>
    /// Welches Merkmal ist momentan angewählt.
    /// </summary>
    [Description(@"Select type of feature a class represents."),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
      Browsable(false)]
    public EditedFeature EditedFeature
    { // Bei dieser Property handelt es sich um die Merkmalsart: Form, Größe oder Farbe
      get { return m_editedFeature; }
      // Pushes the value to the list and, once it exists, to the histogram, then rechecks the mode
      // choice, because the Symbole bit removes Klassenlos_nurMinima from AllowedVerteilungen.
      set
      {
        m_editedFeature = value;
        klassenliste.EditedFeature = value;

        if (m_histogramm != null)
          m_histogramm.EditedFeature = value;

        this.AllowedVerteilungenChanged();

        // Die folgenden Anweisungen sind für das Enable-/Available-Verhalten der Kontextmenü- und Button-Commands wesentlich
        toolStripCommands.SuspendLayout();
        // A drop-down is shown only when every bit of its feature is set. With Farben | Groessen,
        // the colour and size buttons appear and the custom button is hidden.
        toolStripDropDownButtonGroessen.Available = (m_editedFeature & EditedFeature.Groessen) == EditedFeature.Groessen;
        toolStripDropDownButtonFarben.Available = (m_editedFeature & EditedFeature.Farben) == EditedFeature.Farben;
        toolStripDropDownButtonCustom.Available = (m_editedFeature & EditedFeature.Symbole) == EditedFeature.Symbole;
        toolStripCommands.ResumeLayout();
      }
    }

    /// <summary>
    /// The setter forwards a new value to the list. The initial field value stays here and is never
    /// pushed to klassenliste.
    /// </summary>
    private BrushTypes m_allowedBrushTypes = (BrushTypes)65535;

    /// <summary>
    /// Erlaubte Brush-Modes
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
      Browsable(false)]
    public BrushTypes AllowedBrushTypes
    { // Bei dieser Property handelt es sich um die erlaubten Brush-Modes.
      get { return m_allowedBrushTypes; }
      set
      {
        // The field keeps the value even when no list exists, so the getter always returns what
        // was last set.
        m_allowedBrushTypes = value;

        if (klassenliste != null)
          klassenliste.AllowedBrushTypes = value;
      }
    }

    /// <summary>
    /// Der Custom-Typ.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
     Browsable(false)]
    public Type CustomTagType
    {
      // Nothing is stored here. The type lives in the list, and without a list the getter yields
      // null and the setter does nothing.
      get { return klassenliste != null ? klassenliste.CustomTagType : null; }
      set { if (klassenliste != null) klassenliste.CustomTagType = value; }
    }

    /// <summary>
    /// Öffentliche Beschreibung des editierten Merkmals.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
     Browsable(false)]
    public string Description { get; set; }

    /// <summary>
    /// Setzt den Text des Spaltenkopfes des angegebenen Merkmals.
    /// </summary>
    /// <param name="ef"></param>
    /// <param name="text"></param>
    public void SetFeatureColumnHeader(EditedFeature ef, string text)
    {
      // The header text goes to the list first. The checks below then let the same text also
      // change command captions.
      if (klassenliste != null)
        klassenliste.SetFeatureColumnHeader(ef, text);

      // Ist dies bei Größen die Breite, dann Bearbeitungsmodus ändern (Text, Formbreiten).
      if ((ef & EditedFeature.Groessen) == EditedFeature.Groessen && text == localizedTextBreite.Value)
      {
        // Only when the size header text equals the localized width text does the size command
        // switch to editing widths and the size button take that caption. Any other text keeps the
        // EditSizes mode set in InitializeComponent.
        cmdEditGroessenverlauf.CaptionMode = CmdEditGroessenverlauf.CaptionModes.EditWidths;
        toolStripDropDownButtonGroessen.Text = localizedTextBreite.Value;
      }

      // Any Symbole bit makes the header text both the custom type description of the reverse
      // command and the caption of the custom drop-down.
      if ((ef & EditedFeature.Symbole) == EditedFeature.Symbole)
      {
        cmdRevertCustomVerlauf1.CustomTypeDescription = text;
        toolStripDropDownButtonCustom.Text = text;
      }
    }
    
    /// <summary>
    /// weist den angegebenen Konverter Messbreiten etc. zu.
    /// </summary>
    /// <param name="tc"></param>
    public void SetSizeTypeConverter(TypeConverter tc)
    {
      if (klassenliste != null)
        klassenliste.SetSizeTypeConverter(tc);
      // Kept locally as well as in the list, so GetSizeTypeConverter can answer without asking the
      // list.
      m_explicitSizeConverter = tc;
    }

    /// <summary>
    /// Liefert den <see cref="TypeConverter"/> für die Breitentypauswahl.
    /// </summary>
    /// <returns></returns>
    
    public TypeConverter GetSizeTypeConverter()
    {
      // Returns null until SetSizeTypeConverter has been called.
      return m_explicitSizeConverter;
    }

    /// <summary>
    /// Wenn über dieser Property eine Zeichenkette angegeben wird, ist die oberste Klassengrenze dieser Klasse zugeordnet.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
     Browsable(false)]
    public string OffeneKlassengrenze
    {
      // Delegates to the list. Without a list the getter returns null and the setter ignores the
      // value.
      get { return klassenliste != null ? klassenliste.OffeneKlassengrenze : null; }
      set { if (klassenliste != null) klassenliste.OffeneKlassengrenze = value; }
    }

    /// <summary>
    /// Callback.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
     Browsable(false)]
    public BriveVik.Classify.EditWerteklasseHandler EditWerteklasseCallback
    {
      // Delegates to the list, with the same null behaviour as OffeneKlassengrenze.
      get { return klassenliste != null ? klassenliste.EditWerteklasseCallback : null; }
      set { if (klassenliste != null) klassenliste.EditWerteklasseCallback = value; }
    }

    #endregion

    #region Daten

    /// <summary>
    /// While this counter is above zero, RestoreVerteilung returns at once. BeginInit,
    /// FillFieldsFromKlassifizierung, SetVerteilungByDetection and RestoreVerteilung itself raise
    /// it, so values written into the grid during those steps cause no regeneration.
    /// </summary>
    private int m_nPreventRestoreVerteilung;

    // Eine Liste von Daten. Die Liste muss sortiert sein! (immer bezüglich Attribut)
    private IEnumerable m_daten;

    #endregion

    #region Klassifizierung

    /// <summary>
    /// Reference to the caller's classification. Every edit in this control changes that object in
    /// place.
    /// </summary>
    private Klassifizierung m_klassifizierung;
    /// <summary>
    /// Clone taken each time a classification is assigned; it stays null when null is assigned.
    /// </summary>
    private Klassifizierung m_savedKlassifizierung;
    /// <summary>
    /// Minimum size and size of the top panel, captured in the constructor right after
    /// InitializeComponent.
    /// </summary>
    private Size panelControlsMinSizeOrg;
    private Size panelControlsSizeOrg;
    private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider1;
    /// <summary>
    /// While this is non-zero, preferred-size changes of the settings grid queue no AdaptPanelSizes
    /// call. OnLoad and OnFontChanged raise it around their own layout changes and then adapt the
    /// panel once.
    /// </summary>
    private int _ignorePanelSizes;
    /// <summary>
    /// Optional predicate. A mode is offered only when the predicate returns true; null offers
    /// every public mode.
    /// </summary>
    private Predicate<GenModes> _filterVerteilungen;
    /// <summary>
    /// Static, so one value is shared by every EditCtrl instance.
    /// </summary>
    public static bool AutomaticChangesForMerkmal { get; set; } = true;

    public Predicate<GenModes> FilterVerteilungen
    {
      get { return _filterVerteilungen; }
      set
      {
        // Delegate equality, so assigning the same method and target again does nothing. Any other
        // value makes AllowedVerteilungenChanged recheck the current mode.
        if (_filterVerteilungen == value)
          return;
        _filterVerteilungen = value;
        AllowedVerteilungenChanged();
      }
    }

    /// <summary>
    /// If the current mode is no longer offered, this selects the first offered mode. When no mode
    /// is offered at all, the current mode stays as it is.
    /// </summary>
    void AllowedVerteilungenChanged()
    {
      // Read once, before AllowedVerteilungen is enumerated up to three times (Contains, Any,
      // First). Each enumeration re-evaluates the filter and the data type.
      var cur = CurrentGenMode;
      if (!AllowedVerteilungen.Contains(cur) && AllowedVerteilungen.Any())
        CurrentGenMode = AllowedVerteilungen.First();
    }

    /// <summary>
    /// Für Benutzer-Interface freigegebene Verteilungs-Modes.
    /// </summary>
    /// <returns></returns>
    public IEnumerable<GenModes> AllowedVerteilungen
    {
      // Lazy iterator over GenModesExtensions.PublicGenModes in their order. A mode is skipped
      // when the filter rejects it, when any Symbole bit is set and the mode is
      // Klassenlos_nurMinima, or when the mode is not allowed for the data type.
      get
      {
        // Without a classification the type is null, and the data-type test is skipped.
        Type type = this.Klassifizierung?.DataType;
        foreach (GenModes mode in GenModesExtensions.PublicGenModes)
        {
          if ((_filterVerteilungen != null && !_filterVerteilungen(mode))
              ||
              (((this.EditedFeature & EditedFeature.Symbole) != 0) && (mode == GenModes.Klassenlos_nurMinima))
              ||
              (type != null && !mode.IsAllowedFor(type))
          )
            continue;

          yield return mode;
        }
      }
    }

    private TypeConverter m_explicitSizeConverter;

    #endregion

    #region Begin/EndInit

    /// <summary>
    /// Nesting depth of BeginInit. While it is above zero, setting Klassifizierung or Daten stores
    /// the value but fills no fields; the outermost EndInit does that.
    /// </summary>
    private int m_nInit;

    #endregion

    #region Verteilung

    /// <summary>
    /// Created on first need by EnableListControls for classless modes, and null until then.
    /// </summary>
    private Histogramm m_histogramm;
    public const ShowBelegungModes DefaultShowBelegung = ShowBelegungModes.BarAndValueCombined;
    /// <summary>
    /// While this is above zero, the mode combobox change handler skips regeneration.
    /// SetVerteilungByDetection raises it when it changes the mode itself.
    /// </summary>
    private int _IgnoreVerteilungPropertyChange;


    /// <summary>
    /// Liest die Verteilung ein, (de-)aktiviert enstprechende Control und setzt DefaultKlassifizierung reinitialisieren.
    /// </summary>
    private void RestoreVerteilung()
    {
      // There is nothing to regenerate without a classification or data, and nothing may run while
      // regeneration is suppressed by init, filling or an outer call of this method.
      if (m_klassifizierung == null || m_daten == null || m_nPreventRestoreVerteilung > 0)
        return;

      // Reset in the finally block, so it is also reset on the early return in the SearchDiscrete
      // case.
      WaitCursor.Set(this.ParentForm);
      try
      {
        // Blocks nested calls: writing CurrentGenMode or CurrentAnzahlKlassen further down may
        // reach this method again through grid change handlers, and those calls then return at
        // once.
        ++m_nPreventRestoreVerteilung;
        // The class count is read from the grid before regenerating. Most generators return the
        // resulting count, which replaces this value and is written back below.
        int nAlteKlassenzahl = CurrentAnzahlKlassen;
        GenModes lastGenMode = m_klassifizierung.LastGenMode;
        // When leaving SearchDiscrete for another mode, the explicit flags for the edited feature
        // are cleared before the classes are rebuilt.
        if (lastGenMode == GenModes.SearchDiscrete && CurrentGenMode != GenModes.SearchDiscrete)
          OnBeforeChangeFromMerkmal();

        // Paired with RestoreColors after the switch, so every mode's regeneration is bracketed by
        // the same save and restore of colours.
        m_klassifizierung.SaveColors();

        switch (CurrentGenMode)
        {
          // User-defined mode does not generate from the data. It only converts the bounds to the
          // data type and pads or trims the class list to the count in the grid.
          case GenModes.Benutzerdefiniert:
            UpdDatatype();
            UpdAnzahlKlassen(nAlteKlassenzahl);

            m_klassifizierung.SetLastGenModeToBenutzerdefiniert();
            break;

          case GenModes.Gleichverteilt:
            nAlteKlassenzahl = m_klassifizierung.GenGleichverteilt(nAlteKlassenzahl, m_daten);
            break;

          case GenModes.Aequidistant:
            nAlteKlassenzahl = m_klassifizierung.GenAequidistant(nAlteKlassenzahl, m_daten);
            break;

          case GenModes.Summengleich:
            nAlteKlassenzahl = m_klassifizierung.GenSummengleich(nAlteKlassenzahl, m_daten);
            break;

          case GenModes.SearchDiscrete:
            {
              // The discrete generation runs first on a clone, only to learn how many classes it
              // would make without touching the real classification.
              Klassifizierung tmp = (Klassifizierung)m_klassifizierung.Clone();
              nAlteKlassenzahl = tmp.GenDiskret(m_daten);

              // Example: 150 distinct values with MaxKlassen 100 show the message, switch the mode
              // to user-defined and return with the classification unchanged. The raised counter
              // makes any nested regeneration from that mode change return immediately.
              if (nAlteKlassenzahl > MaxKlassen)
              {
                MessageBox.Show(this, string.Format((string)localizedTextErrZuVieleMerkmale, nAlteKlassenzahl, MaxKlassen));
                CurrentGenMode = GenModes.Benutzerdefiniert;
                return;
              }

              // otherwise create the classification.
              m_klassifizierung.GenDiskret(m_daten);
            }
            // Within the limit, the discrete classes are generated a second time, now on the real
            // classification.
            break;

          case GenModes.ArithmetischesMittel:
            nAlteKlassenzahl = m_klassifizierung.GenMittelwert(m_daten);
            break;

          case GenModes.GaussVerteilung:
            nAlteKlassenzahl = m_klassifizierung.GenGauss(nAlteKlassenzahl, m_daten);
            break;

          case GenModes.Klassenlos_Diskret:
            nAlteKlassenzahl = m_klassifizierung.GenKlassenlos(m_daten, KlassenlosModes.Discrete);
            break;

          case GenModes.Klassenlos_nurMinima:
            nAlteKlassenzahl = m_klassifizierung.GenKlassenlos(m_daten, KlassenlosModes.MinimaOnly);
            break;

          case GenModes.Klassenlos_nurMaxima:
            nAlteKlassenzahl = m_klassifizierung.GenKlassenlos(m_daten, KlassenlosModes.MaximaOnly);
            break;

          case GenModes.Klassenlos_Zufall:
            nAlteKlassenzahl = m_klassifizierung.GenKlassenlos(m_daten, KlassenlosModes.Random);
            break;

          // Tabular, key/value and Excel modes do not regenerate. The classification only goes
          // through the colour restore and the steps below.
          case GenModes.TabellarischeDefinition:
            break;

          case GenModes.KeyValues_Section:
            break;

          case GenModes.ExcelXmlFormat1:
            break;
        }

        // Ist custom-Type
        m_klassifizierung.RestoreColors();

        // With any Symbole bit set, tags are initialised for the custom type. The last argument
        // tells whether that type matches ICloneable.
        if ((this.EditedFeature & EditedFeature.Symbole) == EditedFeature.Symbole)
          KlassifizierungHelper.InitKlassifizierungTags(m_klassifizierung, CustomTagType,
            TypeHelpers.MatchType(CustomTagType, typeof(ICloneable)));

        // # Control anpassen
        EnableListControls();

        // Command enable states depend on the new classes and on which list control is visible.
        RefreshCommands();

        // Only when the count item is visible, that is, not in a classless mode. The range is
        // widened so the generated count fits: with min 3 and max 100 a result of 2 lowers min to
        // 2, and a result of 102 raises max to 102.
        if (settingsGridItemAnzahlKlassen.Visible)
        {
          // Die Anzahl der Klassen kann wegen der -inf/+inf-Klasse u.U. anders sein. Fehler abfangen.
          settingsGridItemAnzahlKlassen.MaximumValue = Math.Max(settingsGridItemAnzahlKlassen.MaximumValue, nAlteKlassenzahl);

          // Spezialfall -Infinity-Nullklasse(aller Nullwerte)-+Infinity
          if (settingsGridItemAnzahlKlassen.MinimumValue > nAlteKlassenzahl)
            settingsGridItemAnzahlKlassen.MinimumValue = nAlteKlassenzahl;

          CurrentAnzahlKlassen = nAlteKlassenzahl;
        }

        if (CustomTagType != null)
        {
          // Default tags are set only when the feature is exactly Symbole or exactly all three
          // features. Farben | Symbole, for instance, does not qualify.
          if (EditedFeature == EditedFeature.Symbole
              || EditedFeature == (EditedFeature.Farben | EditedFeature.Groessen | EditedFeature.Symbole))
          {
            object defaultTag = KlassifizierungHelper.GetDefaultCustumTag(CustomTagType);
            // A null default tag leaves empty tags untouched.
            if (defaultTag != null)
              KlassifizierungHelper.SetKlassifizierungEmptyTags(m_klassifizierung, defaultTag, true);
          }
        }

        // When entering SearchDiscrete from another mode, the explicit flags are set for the
        // edited feature.
        if (lastGenMode != GenModes.SearchDiscrete && CurrentGenMode == GenModes.SearchDiscrete)
          OnAfterChangeToMerkmal();

        // Refreshes the list and writes the final count and analysis range back into the grid.
        UpdateKlassen();
      }
      finally
      {
        WaitCursor.Reset(this.ParentForm);
        --m_nPreventRestoreVerteilung;
      }
    }

    #endregion

    private static ComponentResourceManager s_resources = new ComponentResourceManager(typeof(EditCtrl));
    private IContainer components;
    /// <summary>
    /// Central class grid. Most properties of this control only pass their values through to it.
    /// </summary>
    private EditKlassenList klassenliste;
    private ToolTip toolTip1;
    private Panel panelKlassenliste;
    private Panel panelOben;
    private LocalizedText localizedTextErrMinKlassen;
    private LocalizedText localizedTextErrMaxKlassen;
    private LocalizedText localizedTextErrZuVieleMerkmale;
    private LocalizedText localizedTextWertebereichMinMaxFehler;
    private LocalizedText localizedTextErrMinimalwert;
    private LocalizedText localizedTextMaximalwert;
    private LocalizedText localizedTextDelWerteklasse1;
    /// <summary>
    /// Designer-created and empty at first; AddCommands fills it with clones of the drop-down
    /// items.
    /// </summary>
    private EditKlassenListContextMenu contextMenuKlassenliste;
    private DialogControlsToolStrip toolStripCommands;
    private Classify.WinForms.UI.EditCtrlCommands.CmdLoadKlassifizierungFromXml cmdLoadKlassifizierungFromXml;
    private Classify.WinForms.UI.EditCtrlCommands.CmdSaveKlassifizierungAsXml cmdSaveKlassifizierungToXml;
    private Classify.WinForms.UI.EditCtrlCommands.CmdGlaetten cmdKlassengrenzenGlaetten;
    private Classify.WinForms.UI.EditCtrlCommands.CmdRevertFarbverlauf cmdFarbverlaufUmdrehen;
    private Classify.WinForms.UI.EditCtrlCommands.CmdLoadFarbverlaufFromPal cmdLoadFarbverlaufFromPal;
    private Classify.WinForms.UI.EditCtrlCommands.CmdSaveFarbverlaufAsPal cmdSaveFarbverlaufAsPal;
    private Classify.WinForms.UI.EditCtrlCommands.CmdEditFarbverlauf cmdEditFarbverlauf;
    private Classify.WinForms.UI.EditCtrlCommands.CmdEditFarbverlaufDiskret cmdEditFarbverlaufDiskret;
    private Classify.WinForms.UI.EditCtrlCommands.CmdFarbeffektSetzen cmdFarbeffektSetzen;
    private Classify.WinForms.UI.EditCtrlCommands.CmdEditGroessenverlauf cmdEditGroessenverlauf;
    private Classify.WinForms.UI.EditCtrlCommands.CmdRevertGroessenverlauf cmdGroessenverlaufUmdrehen;
    private Classify.WinForms.UI.EditCtrlCommands.CmdCopyKlassifizierung cmdCopyKlassifizierung;
    private Classify.WinForms.UI.EditCtrlCommands.CmdPasteKlassifizierung cmdPasteKlassifizierung;
    private Classify.WinForms.UI.EditCtrlCommands.CmdKlasseLoeschen cmdKlasseLoeschen;
    private Classify.WinForms.UI.EditCtrlCommands.CmdKlasseTeilen cmdKlasseTeilen;
    private Classify.WinForms.UI.EditCtrlCommands.CmdKlassenZusammenlegen cmdKlassenZusammenlegen;
    private Classify.WinForms.UI.EditCtrlCommands.CmdVerlaufAuf0Zentrieren cmdVerlaufAuf0Zentrieren;
    private Classify.WinForms.UI.EditCtrlCommands.CmdSwitchAnderungenInVerlaufUebernehmen cmdSwitchAnderungenInVerlaufUebernehmen;
    private XamlToolStripDropDownButton toolStripDropDownButtonWerteklassen;
    private CommandBoundToolStripMenuItem mniLoadKlassifizierungFromXml;
    private CommandBoundToolStripMenuItem mniSaveKlassifizierungToXml;
    private CommandBoundToolStripMenuItem mniCopyKlassifizierungFromXml;
    private CommandBoundToolStripMenuItem mniPasteKlassifizierungToXml;
    private CommandBoundToolStripMenuItem mniKlassengrenzenGlaetten;
    private CommandBoundToolStripMenuItem mniFarbverlaufUmdrehen;
    private CommandBoundToolStripMenuItem mniLoadFarbverlaufFromPal;
    private CommandBoundToolStripMenuItem mniSaveFarbverlaufAsPal;
    private CommandBoundToolStripMenuItem mniEditFarbverlauf;
    private CommandBoundToolStripMenuItem mniEditFarbverlaufDiskret;
    private CommandBoundToolStripMenuItem mniFarbeffektSetzen;
    private CommandBoundToolStripMenuItem mniEditGroessenverlauf;
    private CommandBoundToolStripMenuItem mniGroessenverlaufUmdrehen;
    private CommandBoundToolStripMenuItem mniKlasseLoeschen;
    private CommandBoundToolStripMenuItem mniKlasseTeilen;
    private CommandBoundToolStripMenuItem mniKlassenZusammenlegen;
    private CommandBoundToolStripMenuItem mniVerlaufAuf0Zentrieren;
    private CommandBoundToolStripMenuItem mnicSwitchAnderungenInVerlaufUebernehmen;
    private ToolStripSeparator toolStripSeparator3;
    private XamlToolStripDropDownButton toolStripDropDownButtonFarben;
    /// <summary>
    /// Toolbar gap toggle. Its context-menu twin below is created in AddCommands and kept in sync
    /// with it by btnKlaffungenZulassen_CheckedChanged.
    /// </summary>
    private XamlToolStripMenuItem klaffungenZulassenToolStripMenuItem;
    private ToolStripMenuItem klaffungenZulassenToolStripMenuItemContetMenu;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripSeparator toolStripSeparator5;
    private XamlToolStripDropDownButton toolStripDropDownButtonGroessen;
    private LocalizedText localizedTextBreite;
    private XamlToolStripDropDownButton toolStripDropDownButtonCustom;
    private Classify.WinForms.UI.EditCtrlCommands.CmdRevertCustomVerlauf cmdRevertCustomVerlauf1;
    private CommandBoundToolStripMenuItem mniFormreihenfolgeUmdrehen;
    private LocalizedText localizedTextBearbeiten;
    private DropDownItemAutoUpdater werteklassenDropDownUpdater;
    private DropDownItemAutoUpdater farbenDropDownUpdater;
    private DropDownItemAutoUpdater groessenDropDownUpdater;
    private DropDownItemAutoUpdater customDropDownUpdater;
    private DropDownAutoUpdater ctxMenuDropDownUpdater;
    private SettingsGrid settingsGrid1;
    private SettingsGridCategoryItem settingsGridCategoryItemWerteklassen;
    private SettingsGridCountItem settingsGridItemAnzahlKlassen;
    private SettingsGridComboboxItem settingsGridComboboxItemVerteilungsmodus;
    private SettingsGridCategoryItem settingsGridCategoryItemAnalysebereich;
    private SettingsGridItem settingsGridItemAnalysebereichVon;
    private SettingsGridItem settingsGridItemAnalysebereichBis;

    #region Konstruktoren, Destruktor

    /// <summary>
    /// The order matters: designer items must exist before AddCommands clones them into the context
    /// menu, and MaxKlassen is set only after InitializeComponent has set the range to 1..100.
    /// </summary>
    public EditCtrl()
    {
      var w1 = DebugWatch.StartPerformanceWatch($"{nameof(EditCtrl)} ctor");

      var w2 = DebugWatch.StartPerformanceWatch($"{nameof(EditCtrl)}.{nameof(this.InitializeComponent)}()");
      this.InitializeComponent();
      DebugWatch.EndPerformanceWatch(w2);

      this.InitToolstripDropDowns();


      // Attaches the context menu to the grid view inside the list, not to this control.
      klassenliste.DataGridView.ContextMenuStrip = contextMenuKlassenliste;

      AttachCommandRefresh();

      this.AddCommands();

      panelControlsMinSizeOrg = this.panelOben.MinimumSize;
      panelControlsSizeOrg = this.panelOben.Size;

      // The MaxKlassen setter throws if the configured default is below the current minimum of 1.
      MaxKlassen = KlassifizierungDefaults.Current.MaxKlassen;

      // Gaps start disallowed, which matches the initially unchecked gap toggle.
      klassenliste.AllowGaps = false;

      klassenliste.ShowBelegung = DefaultShowBelegung;

      // A manual edit in the list switches the mode to user-defined. A changed explicit flag
      // reapplies the gradients.
      klassenliste.ManuallyEditedKlassenliste += klassenliste_ManuallyEditedKlassenliste;
      klassenliste.ExplizitFlagChanged += klassenliste_ExplizitFlagChanged;

      // Both range items accept null. A null bound counts as not forced, both in OnLoad and in the
      // min/max error check.
      settingsGridItemAnalysebereichVon.TreatAsNullable = true;
      settingsGridItemAnalysebereichBis.TreatAsNullable = true;

      settingsGridComboboxItemVerteilungsmodus.Converter = GenModesTypeConverter.Instance;

      // No classification exists yet, so the regeneration that this mode change may trigger
      // returns at once.
      CurrentGenMode = GenModes.Aequidistant;

      klassenliste.RemoveSelectedWerteklassen += klassenliste_RemoveSelectedWerteklassen;

      DbgCheckCommands();

      DebugWatch.EndPerformanceWatch(w1);

      // Applies font-based scaling as the last constructor step, after all child controls and
      // items exist.
      this.ApplyAutoScaleModeFont(typeof(EditCtrl));
    }

    protected override AutoScaleMode DefaultAutoScaleMode
    {
      get { return AutoScaleMode.Inherit; }
    }

    protected override void Dispose(bool disposing)
    {
      // Removes this control's preferred-size notification registration before the components and
      // the base class are disposed.
      System.Windows.Forms.AutoSizeHelper.RemoveNotifyPreferredSizeChanged(this);

      if (disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// All four drop-downs open below and to the right; the other three copy the direction from the
    /// size button.
    /// </summary>
    void InitToolstripDropDowns()
    {
      SuspendLayout();

      toolStripDropDownButtonWerteklassen.
        XamlImageDefinition = EditCtrlCommands.Command_Resources.HeaderWerteklassenXaml;
      toolStripDropDownButtonCustom.XamlImageDefinition = Command_Resources.HeaderSymboleXaml;
      toolStripDropDownButtonFarben.XamlImageDefinition = Command_Resources.HeaderFarbenXaml;
      toolStripDropDownButtonGroessen.XamlImageDefinition = Command_Resources.HeaderGroessenXaml;
      toolStripDropDownButtonGroessen.DropDownDirection = ToolStripDropDownDirection.BelowRight;

      toolStripDropDownButtonFarben.DropDownDirection = toolStripDropDownButtonGroessen.DropDownDirection;
      toolStripDropDownButtonCustom.DropDownDirection = toolStripDropDownButtonGroessen.DropDownDirection;
      toolStripDropDownButtonWerteklassen.DropDownDirection = toolStripDropDownButtonGroessen.DropDownDirection;
      this.ResumeLayout();
      this.PerformLayout();
    }

    #endregion

    /// <summary>
    /// Collapses the analysis-range category unless a minimum or maximum is forced. Because
    /// &amp;&amp; binds tighter than ||, a missing classification also collapses it.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Analysebereich zuklappen, wenn kein Bereich erzwungen ist.
      if (this.Klassifizierung == null || this.Klassifizierung.ForceMin == null && this.Klassifizierung.ForcedMax == null)
      {
        // Suppresses the deferred resize the collapse would queue; AdaptPanelSizes runs once
        // directly below instead.
        _ignorePanelSizes++;
        settingsGrid1.SetExpanded(settingsGridCategoryItemAnalysebereich, false);
        _ignorePanelSizes--;
      }

      AdaptPanelSizes();
    }

    /// <summary>
    /// Same pattern as OnLoad: resize notifications raised during the font change are ignored, and
    /// the top panel is adapted once afterwards.
    /// </summary>
    protected override void OnFontChanged(EventArgs e)
    {
      _ignorePanelSizes++;
      try
      {
        base.OnFontChanged(e);
      }
      finally
      {
        _ignorePanelSizes--;
      }

      AdaptPanelSizes();
    }

    /// <summary>
    /// When AutoSize is off, the preferred size is computed from fixed base values of 440 and 275
    /// together with the proposed size.
    /// </summary>
    public override Size GetPreferredSize(Size proposedSize)
    {
      if (this.AutoSize)
        return System.Windows.Forms.AutoSizeHelper.GetPreferredAutoSize(this);

      return BriveVik.Common.Controls.Containers.PreferredSizeCalculations.CalcPreferredSizeFixed(this, 440, 275, proposedSize);
    }

    #region IMinimumSizeEx Members

    /// <summary>
    /// Always derived from the children. The setter ignores assigned values, so designer or caller
    /// minimums have no effect.
    /// </summary>
    public override Size MinimumSize
    {
      get
      {
        return this.CalcMinimumSizeFromChilds();
      }

      set
      {
      }
    }

    /// <summary>
    /// Grows the current size by the amount the list lacks to show without scrollbars. Example:
    /// control 500x400 and list 300x200 needing 300x350 give a diff of 0x150 and a result of
    /// 500x550.
    /// </summary>
    Size IMinimumSizeEx.GetScrollFreeMinimumSize()
    {
      Size listMinSize = ((IMinimumSizeEx)klassenliste).GetScrollFreeMinimumSize();
      Size curSize = this.Size;
      Size diff = listMinSize - klassenliste.Size;
      curSize = ((Size)(this.Size)) + diff;
      return curSize;
    }

    #endregion

    #region EditKlassenCtrl Events

    /// <summary>
    /// The resize is queued through the Deferrer instead of run directly, so a burst of grid size
    /// changes leads to deferred panel adaptations.
    /// </summary>
    private void settingsGrid1_PreferredSizeChanged(object sender, EventArgs e)
    {
      if (_ignorePanelSizes == 0)
        Deferrer.EnqueueDeferredAction(AdaptPanelSizes, Deferrer.Priority.Dispose /*-1000000*/);
    }

    private void settingsGrid2_PreferredSizeChanged(object sender, EventArgs e)
    {
      if (_ignorePanelSizes == 0)
        Deferrer.EnqueueDeferredAction(AdaptPanelSizes, Deferrer.Priority.Dispose /*-1000000*/);
    }

    #endregion

    /// <summary>
    /// Only the height of the top panel changes, to the preferred height of its children; the width
    /// is left to the layout.
    /// </summary>
    private void AdaptPanelSizes()
    {
      this.SuspendLayout();

      panelOben.Height = panelOben.CalcPreferredSizeFromChilds(panelOben.Size).Height;

      this.ResumeLayout(true);
    }

    #region Merkmale Events

    /// <summary>
    /// Asked each time the combobox needs its values, so filter, feature or data type changes show
    /// up the next time it is opened.
    /// </summary>
    private void settingsGridComboboxItemVerteilungsmodus_ValuesRequested(object sender, ValuesRequestedEventArgs e)
    {
      e.AvailableValues = AllowedVerteilungen;
    }

    /// <summary>
    /// An empty description gives a null tooltip text.
    /// </summary>
    private void settingsGridComboboxItemVerteilungsmodus_TooltipRequested(object sender, TooltipForValueRequestedEventArgs e)
    {
      string tooltip = ((GenModesDescriptionTypeConverter)GenModesDescriptionTypeConverter.Instance).ConvertToString(e.CurrentValue);
      e.ToolTipText = string.IsNullOrEmpty(tooltip) ? null : tooltip.ToString();
    }

    #endregion

    /// <summary>
    /// After regenerating, the list switches to BelegungSymbole mode for SearchDiscrete and to
    /// Normal mode for every other mode.
    /// </summary>
    private void comboBoxVerteilung_SelectedIndexChanged(object sender, EventArgs e)
    {
      RestoreVerteilung();
      klassenliste.Mode = (GenModes)CurrentGenMode == GenModes.SearchDiscrete ? BriveVik.Classify.EditKlassenListModes.BelegungSymbole : BriveVik.Classify.EditKlassenListModes.Normal;
    }

    /// <summary>
    /// Skipped while SetVerteilungByDetection sets the mode itself; otherwise regenerates and
    /// switches the list mode the same way.
    /// </summary>
    private void settingsGridComboboxItemVerteilungsmodus_PropertyValueChanged(object sender, EventArgs e)
    {
      if (_IgnoreVerteilungPropertyChange > 0)
        return;
      RestoreVerteilung();
      klassenliste.Mode = (GenModes)CurrentGenMode == GenModes.SearchDiscrete ? BriveVik.Classify.EditKlassenListModes.BelegungSymbole : BriveVik.Classify.EditKlassenListModes.Normal;
    }

    /// <summary>
    /// Any manual edit turns the mode, in both the grid and the classification, into user-defined,
    /// so later regeneration no longer overwrites the edits.
    /// </summary>
    private void klassenliste_ManuallyEditedKlassenliste(object sender, EventArgs e)
    {
      CurrentGenMode = GenModes.Benutzerdefiniert;
      m_klassifizierung.SetLastGenModeToBenutzerdefiniert();
    }

    /// <summary>
    /// Only has an effect in the VerlaufAnpassen colour mode; see VerläufeAnpassen.
    /// </summary>
    private void klassenliste_ExplizitFlagChanged(object sender, EventArgs e)
    {
      VerläufeAnpassen();
    }

    /// <summary>
    /// Hinzufügen oder löschen Klassen, sodaß nKlassen Klassen vorhanden sind.
    /// </summary>
    /// <param name="nKlassen"></param>
    private void UpdAnzahlKlassen(int nKlassen)
    {
      // Classes are appended at the end and removed from the end. Example: 5 classes and target 3
      // delete index 4 and then index 3; target 7 appends two classes with null data.
      while (nKlassen > m_klassifizierung.Count)
        m_klassifizierung.InsertKlasse(m_klassifizierung.Count, null);

      while (nKlassen < m_klassifizierung.Count)
        m_klassifizierung.DeleteKlasse(m_klassifizierung.Count - 1);
    }

    /// <summary>
    /// Tauscht obj leniant in Instanz von dataType.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="dataType"></param>
    /// <returns></returns>
    private static IComparable SafeChangeType(IComparable obj, Type dataType)
    {
      // Null and values already of the target type come back unchanged. Otherwise the result is
      // the converted value, or null if conversion fails or the result is not IComparable.
      if (obj == null || obj.GetType() == dataType)
        return obj;
      return LTConvert.ChangeTypeOrReturnNull(obj, dataType) as IComparable;
    }

    /// <summary>
    /// Ändert Datentype in alle Klassen.
    /// </summary>
    private void UpdDatatype()
    {
      // Walks backwards so that DeleteKlasse(i) does not shift classes that have not been visited
      // yet.
      Type type = m_klassifizierung.DataType;

      for (int i = m_klassifizierung.Count - 1; i >= 0; --i)
      {
        Werteklasse werteklasse = m_klassifizierung[i];
        // A class with both bounds null before conversion is a zero class and is kept. A class
        // whose bounds both become null by conversion is deleted, unless it is the only class
        // left.
        bool zeroClass = werteklasse.von == null && werteklasse.bis == null;
        werteklasse.von = SafeChangeType(werteklasse.von, type);
        werteklasse.bis = SafeChangeType(werteklasse.bis, type);

        if (!zeroClass && werteklasse.von == null && werteklasse.bis == null && m_klassifizierung.Count > 1)
          m_klassifizierung.DeleteKlasse(i);

        // A tag whose type does not match the custom type is replaced by the custom type's default
        // tag.
        if (CustomTagType != null && werteklasse.Tag != null && !TypeHelpers.MatchType(werteklasse.Tag.GetType(), CustomTagType))
          werteklasse.Tag = KlassifizierungHelper.GetDefaultCustumTag(CustomTagType);
      }

      // The forced range is converted too; a bound that cannot be converted becomes null, meaning
      // not forced.
      m_klassifizierung.ForceMin = SafeChangeType(m_klassifizierung.ForceMin, type);
      m_klassifizierung.ForcedMax = SafeChangeType(m_klassifizierung.ForcedMax, type);

      RefreshCommands();
      // The data type may have changed which modes are allowed, so the current mode is rechecked.
      AllowedVerteilungenChanged();
    }

    /// <summary>
    /// Three states: discrete classless hides both the list and the histogram; other classless
    /// modes show the histogram; all other modes show the list. The class count item is visible
    /// only in the last case.
    /// </summary>
    private void EnableListControls()
    {
      if (m_klassifizierung.Klassenlos && m_klassifizierung.KlassenlosMode == KlassenlosModes.Discrete)
      {
        klassenliste.Visible = false;

        if (m_histogramm != null)
          m_histogramm.Visible = false;

        settingsGridItemAnzahlKlassen.Visible = false;
      }
      else if (m_klassifizierung.Klassenlos)
      {
        if (m_histogramm == null)
        {
          // Created only once, placed on the list's bounds and added to this control. Later calls
          // reuse it, and FillFieldsFromKlassifizierung keeps its classification current.
          m_histogramm = new Histogramm();

          m_histogramm.Klassifizierung = m_klassifizierung;
          m_histogramm.Daten = Daten;
          m_histogramm.EditedFeature = this.EditedFeature;

          m_histogramm.SuspendLayout();
          m_histogramm.Location = klassenliste.Location;
          m_histogramm.Size = klassenliste.Size;
          m_histogramm.ResumeLayout();

          this.Controls.Add(m_histogramm);
        }

        klassenliste.Visible = false;
        m_histogramm.Visible = true;

        settingsGridItemAnzahlKlassen.Visible = false;
      }
      else
      {
        klassenliste.Visible = true;

        if (m_histogramm != null)
          m_histogramm.Visible = false;

        settingsGridItemAnzahlKlassen.Visible = true;
      }
    }

    #region Sonstiges

    #region Klassifizierung

    /// <summary>
    /// Liefert die angezeigte Klassifizierung.
    /// </summary>
    /// <remarks>Es wird eine Referenz zurückgeliefert, sodaß das Objekt angepaßt werden kann.</remarks>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
    public Klassifizierung Klassifizierung
    {
      get { return m_klassifizierung; }
      set { InternalSetKlassifizierung(value); }
    }

    /// <summary>
    /// Stores the reference, clones it into m_savedKlassifizierung and fills the fields, unless
    /// BeginInit is still open; then EndInit fills them.
    /// </summary>
    protected virtual void InternalSetKlassifizierung(Klassifizierung value)
    {
      var sw = DebugWatch.StartPerformanceWatch($"{nameof(EditCtrl)}.{nameof(EditCtrl.Klassifizierung)}.set()");

      m_klassifizierung = value;

      m_savedKlassifizierung = m_klassifizierung == null ? null : (Klassifizierung)m_klassifizierung.Clone();

      if (m_nInit == 0)
        FillFieldsFromKlassifizierung();

      DebugWatch.EndPerformanceWatch(sw);
    }

    /// <summary>
    /// Re-reads the classification into the controls after external changes to it, again only
    /// outside BeginInit/EndInit.
    /// </summary>
    public void RefreshFromKlassifizierung()
    {
      if (m_nInit == 0)
        FillFieldsFromKlassifizierung();
    }

    #endregion

    #region Datenquelle des Merkmals

    /// <summary>
    /// Liefert das angezeigte Aufzählbare der Daten.
    /// </summary>
    /// <remarks>Es wird eine Referenz zurückgeliefert, sodaß das Objekt angepaßt werden kann.</remarks>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
    public IEnumerable Daten
    {
      get { return m_daten; }
      // Storing data re-fills the fields, which may switch the mode when the new data no longer
      // reproduce the classes. This does not happen during init or after disposal.
      set
      {
        m_daten = value;

        if (m_nInit == 0 && !this.IsDisposed)
          FillFieldsFromKlassifizierung();
      }
    }

    #endregion

    #region Datenkonvertierung

    /// <summary>
    /// Der TypeConverter für formatierte Ausgabe der Daten.
    /// </summary>
    /// <remarks>Nicht in CmbMerkmalKlasseDef.designer.cs deklarieren!!<br/>
    /// Verhaltensinformation base: <see cref="Klassifizierung.DatenConverter"/></remarks>
    [Description(@"TypeConverter für formatierte Ausgabe der Daten."),
      DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public TypeConverter DatenConverter
    {
      get { return klassenliste.ValueConverter; }
      set
      {
        // The analysis range items are rebuilt as well, because they use this converter when
        // formatted editing is on.
        klassenliste.ValueConverter = value;
        UpdateAnalysebereichConverter();
      }
    }

    /// <summary>
    /// Sollen beim Editieren die formatierten Werte verwendet werden?
    /// </summary>
    /// <remarks>Nicht in CmbMerkmalKlasseDef.designer.cs deklarieren!!<br/>
    /// Für den WertebereichInterface-Converter unverzichtbar.</remarks>
    [Description(@"Sollen beim Editieren die formatierten Werte verwendet werden?"),
      DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool EditFormattedValues
    {
      get { return klassenliste.ShowFormattedVonBis; }
      set
      {
        // Changes which converter the analysis range items get.
        klassenliste.ShowFormattedVonBis = value;
        UpdateAnalysebereichConverter();
      }
    }

    /// <summary>
    /// Datentype
    /// </summary>
    /// <returns></returns>
    private TypeConverter GetAnalysebereichConverter()
    {
      // The data converter is used only when formatted editing is on and a converter is set.
      // Otherwise the converter of the data type is used, or a StringConverter when there is no
      // classification.
      TypeConverter converter = EditFormattedValues ? DatenConverter : null;
      if (converter == null)
        converter = this.Klassifizierung == null ? new StringConverter() : TypeDescriptor.GetConverter(this.Klassifizierung.DataType);

      // Wraps the chosen converter in AnalysebereichTolerantConverter.
      var r = new AnalysebereichTolerantConverter(converter);
      return r;
    }

    private void UpdateAnalysebereichConverter()
    {
      var converter = GetAnalysebereichConverter();
      // Both range items share one converter instance.
      settingsGridItemAnalysebereichVon.Converter = converter;
      settingsGridItemAnalysebereichBis.Converter = converter;
    }

    #endregion

    #region Was den Wertebereich betrifft

    /// <summary>
    /// Minimum an auswählbaren Klassen.
    /// </summary>
    [Description(@"Minimum selectable class count."),
      DefaultValue(1), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int MinKlassen
    {
      get { return settingsGridItemAnzahlKlassen.MinimumValue; }
      set
      {
        // Valid values run from 0 to the current maximum. Anything else throws with the localized
        // message and leaves the minimum unchanged.
        if (value >= 0 &&
            value <= settingsGridItemAnzahlKlassen.MaximumValue)
          settingsGridItemAnzahlKlassen.MinimumValue = value;
        else
          throw new Exception((string)this.localizedTextErrMinKlassen);
      }
    }

    /// <summary>
    /// Maximum an auswählbaren Klassen.
    /// </summary>
    [Description(@"Maximum selectable class count."),
      DefaultValue(100), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int MaxKlassen
    {
      get { return settingsGridItemAnzahlKlassen.MaximumValue; }
      set
      {
        // The maximum may not drop below the current minimum, otherwise the setter throws.
        if (value >= settingsGridItemAnzahlKlassen.MinimumValue)
          settingsGridItemAnzahlKlassen.MaximumValue = value;
        else
          throw new Exception((string)this.localizedTextErrMaxKlassen);
      }
    }

    #endregion

    #region Anzeigen von zusätzlichen Properties

    /// <summary>
    /// Belegungszahlen anzeigen?
    /// </summary>
    [Description(@"Display cases ('ShowBelegung') column."),
      DefaultValue(ShowBelegungModes.BarAndValueCombined)]
    public ShowBelegungModes ShowBelegung
    {
      get { return klassenliste.ShowBelegung; }
      set { klassenliste.ShowBelegung = value; }
    }

    /// <summary>
    /// Bezeichnung anzeigen?
    /// </summary>
    [Description(@"Display description column."), DefaultValue(true)]
    public bool ShowBezeichnung
    {
      get { return klassenliste.ShowBezeichnung; }
      set { klassenliste.ShowBezeichnung = value; }
    }

    /// <summary>
    /// 'Sum'-Spalte anzeigen?
    /// </summary>
    /// <remarks>Summenspalte ist erst interessant, wenn REST-Klasse verwendet wird.</remarks>
    [Description(@"Summenspalte anzeigen."), DefaultValue(true)]
    public bool ShowSum
    {
      get { return klassenliste.AllowShowSum; }
      set
      {
        // The list is refreshed at once so the column appears or disappears.
        klassenliste.AllowShowSum = value;
        klassenliste.UpdateKlassen();
      }
    }

    /// <summary>
    /// 'REST'-Klasse anzeigen?
    /// </summary>
    [Description(@"Display remaining ('RestKlasse') row."), DefaultValue(true)]
    public bool ShowRestKlasse
    {
      get { return klassenliste.ShowRestKlasse; }
      set { klassenliste.ShowRestKlasse = value; }
    }

    #endregion

    /// <summary>
    /// Aktualisiert die Anzeige von der geänderten Klassifizierung.
    /// </summary>
    [Description(@"Update from changed Klassifizierung and redraw.")]
    public void UpdateKlassen()
    {
      // First sets explicit flags when the classification was last generated by SearchDiscrete.
      // Column sorting in the list is allowed only in user-defined mode.
      OnUpdateIfMerkmal();

      klassenliste.AllowSortColumns = CurrentGenMode == GenModes.Benutzerdefiniert;

      klassenliste.UpdateKlassen();

      if (m_klassifizierung != null)
      {
        // Writes the class count and forced range back into the grid; without a classification the
        // grid keeps its values.
        CurrentAnzahlKlassen = m_klassifizierung.Count;
        settingsGridItemAnalysebereichBis.PropertyValue = m_klassifizierung.ForcedMax;
        settingsGridItemAnalysebereichVon.PropertyValue = m_klassifizierung.ForceMin;
      }

      // Notifies the layout that the preferred size of this control may have changed.
      System.Windows.Forms.AutoSizeHelper.NotifyPreferredSizeChanged(this);
    }

    /// <inheritdoc />
    public IEnumerable<Werteklasse> SelektierteKlassen
    {
      get
      {
        foreach (var item in klassenliste.DataGridView.SelectedRows.Cast<DataGridViewRow>())
        {
          // The row with index 0 is never returned. Rows whose Tag is not a Werteklasse yield
          // null.
          if (item.Index > 0)
            yield return item.Tag as Werteklasse;
        }
      }
      set
      {
        // A null value throws when the HashSet is built. Only rows that are already selected are
        // visited, so each one stays selected only if its class is in the set, and no new rows
        // become selected.
        HashSet<Werteklasse> hash = new HashSet<Werteklasse>(value);
        foreach (DataGridViewRow row in klassenliste.DataGridView.SelectedRows)
          row.Selected = hash.Contains(row.Tag as Werteklasse);
      }
    }

    #endregion

    #region Dialog Controls Events

    private class _ButtonEventInfo
    {
      public EventHandler CurrentButtonClickHandler { get; set; }
    }

    /// <summary>
    /// Anzahl der Klassen ändert sich.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void settingsGridItemAnzahlKlassen_PropertyValueChanged(object sender, EventArgs e)
    {
      // Clamps the entered count into the allowed range before regenerating. With max 100, an
      // entry of 120 becomes 100.
      if (CurrentAnzahlKlassen > settingsGridItemAnzahlKlassen.MaximumValue)
        CurrentAnzahlKlassen = settingsGridItemAnzahlKlassen.MaximumValue;

      if (CurrentAnzahlKlassen < settingsGridItemAnzahlKlassen.MinimumValue)
        CurrentAnzahlKlassen = settingsGridItemAnzahlKlassen.MinimumValue;

      RestoreVerteilung();
    }

    public void SetAnzahlKlassen(int n)
    {
      // Only writes the grid value; any regeneration comes from the grid's change handler.
      CurrentAnzahlKlassen = n;
    }
    /// <summary>
    /// Wenn erzwungenes Minimum geändert wird.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void settingsGridItemAnalysebereichVon_PropertyValueChanged(object sender, EventArgs e)
    {
      // A value that is not IComparable becomes null, which removes the forced minimum. The
      // classes are always regenerated, since gradients depend on the range.
      IComparable value = settingsGridItemAnalysebereichVon.PropertyValue as IComparable;
      m_klassifizierung.ForceMin = value;
      RestoreVerteilung(); // auf jeden Fall wegen Verläufe
      CheckShowForcedMinMaxError(settingsGridItemAnalysebereichVon);
    }

    /// <summary>
    /// Wenn erzwungenes Maximum geändert wird.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void settingsGridItemAnalysebereichBis_PropertyValueChanged(object sender, EventArgs e)
    {
      // Same as the minimum handler, for the forced maximum.
      IComparable value = settingsGridItemAnalysebereichBis.PropertyValue as IComparable;
      m_klassifizierung.ForcedMax = value;
      RestoreVerteilung(); // auf jeden Fall wegen Verläufe
      CheckShowForcedMinMaxError(settingsGridItemAnalysebereichBis);
    }

    /// <summary>
    /// Wenn: Neue Klaffungen zulassen geändert wird und Gleichverteilung ausgewählt ist.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnKlaffungenZulassen_CheckedChanged(object sender, EventArgs e)
    {
      // The sender tells which of the two gap toggles changed. The other one is updated only if
      // its state differs, so the sync cannot bounce back and forth.
      if (sender == klaffungenZulassenToolStripMenuItem)
      {
        klassenliste.AllowGaps = klaffungenZulassenToolStripMenuItem.Checked;

        // Sync ctxMenu checked state whilst INavChild.InitNavCtrl serialization problem.
        if (klaffungenZulassenToolStripMenuItemContetMenu.Checked != klassenliste.AllowGaps)
          klaffungenZulassenToolStripMenuItemContetMenu.Checked = klassenliste.AllowGaps;
      }
      else if (sender == klaffungenZulassenToolStripMenuItemContetMenu)
      {
        klassenliste.AllowGaps = klaffungenZulassenToolStripMenuItemContetMenu.Checked;

        // Sync ctxMenu checked state whilst INavChild.InitNavCtrl serialization problem.
        if (klaffungenZulassenToolStripMenuItem.Checked != klassenliste.AllowGaps)
          klaffungenZulassenToolStripMenuItem.Checked = klassenliste.AllowGaps;
      }
    }

    /// <summary>
    /// async void event handler. The command state is refreshed first, and deletion runs only if
    /// the command is enabled for the current selection.
    /// </summary>
    private async void klassenliste_RemoveSelectedWerteklassen(object sender, EventArgs e)
    {
      this.cmdKlasseLoeschen.Update(this);

      if (!cmdKlasseLoeschen.Enabled)
        return;

      await this.cmdKlasseLoeschen.ExecuteAsync(this, false);
    }

    #endregion

    private void udCount_LocationChanged(object sender, EventArgs e)
    {

    }

    #region Klassifizierung-Merkmale-Synchronisierung

    /// <summary>
    /// Nach Überwechseln auf Merkmale-Modifikation.
    /// </summary>
    private void OnAfterChangeToMerkmal()
    {
      // Entering the attribute mode sets the explicit flags through OnUpdateIfMerkmal.
      OnUpdateIfMerkmal();
    }

    /// <summary>
    /// Vor Überwechseln auf andere Merkmale-Modifikation.
    /// </summary>
    private void OnBeforeChangeFromMerkmal()
    {
      // Clears the explicit flags for the edited feature in every class.
      KlassifizierungHelper.SetWerteklassenNotExplizit(m_klassifizierung, EditedFeature);
    }

    /// <summary>
    /// Im Modus Merkmale-Modifikation: Änderungen an Merkmal geben.
    /// </summary>
    private void OnUpdateIfMerkmal()
    {
      // Acts only when the classification was last generated in SearchDiscrete mode.
      if (m_klassifizierung == null || m_klassifizierung.LastGenMode != GenModes.SearchDiscrete)
        return;

      KlassifizierungHelper.SetWerteklassenExplizit(m_klassifizierung, EditedFeature);
    }

    #endregion Klassifizierung-Merkmale-Synchronisierung

    #region ColorChangeMode Property

    private ColorChangeModes _colorChangeMode;

    /// <summary>
    /// Liefert/Setzt den Farb-Änderungs-Modus.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
    public ColorChangeModes ColorChangeMode
    {
      get { return _colorChangeMode; }
      // Runs only on an actual change. Switching into VerlaufAnpassen applies the gradients at
      // once.
      set
      {
        if (value == _colorChangeMode)
          return;

        _colorChangeMode = value;

        if (value == ColorChangeModes.VerlaufAnpassen)
          VerläufeAnpassen();
      }
    }

    #endregion ColorChangeMode Property

    /// <summary>
    /// Wird aufgerufen, wenn sich die Farben ändern, ohne daß auch das ColorMode-Flag verändert wörde.
    /// <para>Wird gerufen, ohne daß auch das ColorMode-Flag verändert wird.</para>
    /// </summary>
    internal void VerläufeAnpassen()
    {
      // In VerlaufAnpassen mode, the effective colour and size gradients are taken from the
      // classes, simplified, written back to the classes, and then the explicit flags are cleared.
      // In other modes nothing happens.
      if (ColorChangeMode == ColorChangeModes.VerlaufAnpassen)
      {
        var verlauf = EffektiverVerlauf.GetFarbverlauf(m_klassifizierung);
        SpecialVerlaufInterpolation.SimplifyVerlauf(verlauf);
        m_klassifizierung.ApplyColors(verlauf);

        var verlaufGrößen = EffektiverVerlauf.GetGroessenverlauf(m_klassifizierung);
        SpecialVerlaufInterpolation.SimplifyVerlauf(verlaufGrößen);
        m_klassifizierung.ApplySizes(verlaufGrößen);

        KlassifizierungHelper.SetWerteklassenNotExplizit(m_klassifizierung, EditedFeature);
      }
    }

    #region Error providers

    /// <summary>
    /// Zeigt ggf. ein Errorprovider an oder löscht es.
    /// </summary>
    private void CheckShowForcedMinMaxError(SettingsGridItem c)
    {
      // Both errors are cleared first, so at most the passed item shows an error afterwards.
      settingsGridItemAnalysebereichVon.SetError(null);
      settingsGridItemAnalysebereichBis.SetError(null);


      // An error is possible only when both bounds are forced.
      if (this.Klassifizierung == null || this.Klassifizierung.ForceMin == null || this.Klassifizierung.ForcedMax == null)
        return;

      // Equal bounds are allowed. Example: min 10 and max 5 give CompareTo > 0, and the error is
      // shown on the item passed in.
      if (this.Klassifizierung.ForceMin.CompareTo(this.Klassifizierung.ForcedMax) <= 0)
        return;

      string id = (string)localizedTextWertebereichMinMaxFehler;

      c.SetError(id);
    }

    #endregion Error providers

    #region Get current selection

    private GenModes CurrentGenMode
    {
      get
      {
        // The combobox value is the single source of the selected mode; nothing else stores it.
        return (GenModes)settingsGridComboboxItemVerteilungsmodus.PropertyValue;
      }
      set
      {
        settingsGridComboboxItemVerteilungsmodus.PropertyValue = value;
      }
    }

    private int CurrentAnzahlKlassen
    {
      // The grid's integer value is the single source of the class count.
      get { return settingsGridItemAnzahlKlassen.IntegerPropertyValue; }
      set { settingsGridItemAnzahlKlassen.IntegerPropertyValue = value; }
    }

    #endregion Get current selection

    /// <summary>
    /// EndInit - Aktualisiert Datenanzeige und aktiviert Kommunikation nach außen.
    /// </summary>
    public void EndInit()
    {
      // Both counters that BeginInit raised are lowered before the check. Only the outermost
      // EndInit, when the depth reaches 0, fills the fields.
      m_nInit--;
      m_nPreventRestoreVerteilung--;

      if (m_nInit < 0)
        throw new Exception(@"Called EndInit witout BeginInit.");
      if (m_nInit > 0)
        return;

      FillFieldsFromKlassifizierung();
    }

    /// <summary>
    /// BeginInit gerufen wird.
    /// </summary>
    public void BeginInit()
    {
      // Also raises the regeneration guard, so no data-driven regeneration runs during
      // initialization.
      m_nInit++;

      // restliche Kommunikationen mit der Außenwelt unterbinden
      m_nPreventRestoreVerteilung++;
    }

    /// <summary>
    /// Berechnet die Verteilung aus dem Klassifizierungsobjekt.
    /// </summary>
    public void SetVerteilungByDetection(SetVerteilungByDetectionOptions options)
    {
      // Convenience overload that leaves LastGenMode in the classification unchanged.
      SetVerteilungByDetection(options, false);
    }

    /// <summary>
    /// Nothing happens if the mode is already recorded. A zero mode value is recorded through
    /// SetLastGenModeToBenutzerdefiniert; any other mode regenerates the classes with the current
    /// class count and data.
    /// </summary>
    private void UpdateLastGenMode(GenModes nGenMode)
    {
      if (m_klassifizierung.LastGenMode == nGenMode)
        return;

      if (nGenMode == 0)
        m_klassifizierung.SetLastGenModeToBenutzerdefiniert();
      else
        m_klassifizierung.GenWithMode(m_klassifizierung.Klassen.Count, m_daten, nGenMode);
    }

    /// <summary>
    /// Berechnet die Verteilung aus dem Klassifizierungsobjekt.
    /// </summary>
    /// <param name="updateLastGenMode"></param>
    public void SetVerteilungByDetection(SetVerteilungByDetectionOptions options, bool updateLastGenMode)
    {
      GenModes nGenMode;

      // Overwritten on the next line by the detected mode.
      nGenMode = m_klassifizierung.LastGenMode;

      // Bestimmen Verteilung
      nGenMode = KlassifizierungHelper.DetectVerteilung(m_klassifizierung, m_daten, options.CheckOnlyLastUsed);

      var selectedVerteilung = CurrentGenMode;
      // If the detection matches the combobox, nothing changes in the UI; LastGenMode is updated
      // only when asked.
      if (nGenMode == selectedVerteilung)
      {
        if (updateLastGenMode)
          UpdateLastGenMode(nGenMode);

        return;
      }

      // For a non-zero detected mode, the guard makes the mode change below cause no regeneration.
      // _IgnoreVerteilungPropertyChange additionally blocks the combobox handler in every case.
      if (nGenMode != 0)
        m_nPreventRestoreVerteilung++;

      _IgnoreVerteilungPropertyChange++;

      CurrentGenMode = nGenMode;

      // The list mode follows the new mode in the same way as in the combobox handlers.
      klassenliste.Mode = (GenModes)CurrentGenMode == GenModes.SearchDiscrete ? BriveVik.Classify.EditKlassenListModes.BelegungSymbole : BriveVik.Classify.EditKlassenListModes.Normal;

      if (nGenMode != 0)
        m_nPreventRestoreVerteilung--;

      if (updateLastGenMode)
        UpdateLastGenMode(nGenMode);


      _IgnoreVerteilungPropertyChange--;
    }

    /// <summary>
    /// Set the control to "LastGenMode".
    /// </summary>
    public void SetVerteilungByLastGenMode()
    {
      // Only sets the combobox; whether this regenerates depends on the grid raising its change
      // handler outside the guards.
      CurrentGenMode = m_klassifizierung.LastGenMode;
    }


    /// <summary>
    /// Liest von Klassifizierung auf Control.
    /// </summary>
    private void FillFieldsFromKlassifizierung()
    {
      // Blocks regeneration while grid values are written during filling; lowered again at the
      // end.
      m_nPreventRestoreVerteilung++;

      klassenliste.Daten = this.Daten;

      UpdateAnalysebereichConverter();

      // Without a classification the grid shows one class with no forced range, and the list and
      // histogram are cleared.
      if (this.Klassifizierung == null)
      {
        CurrentAnzahlKlassen = 1;
        settingsGridItemAnalysebereichVon.PropertyValue = null;
        settingsGridItemAnalysebereichBis.PropertyValue = null;
        klassenliste.Klassifizierung = null;

        if (m_histogramm != null)
          m_histogramm.Klassifizierung = null;
      }
      else
      {
        // The range is widened so the existing count fits. Example: max 100 with 130 classes
        // raises the maximum to 130.
        settingsGridItemAnzahlKlassen.MaximumValue = Math.Max(settingsGridItemAnzahlKlassen.MaximumValue, this.Klassifizierung.Count);
        settingsGridItemAnzahlKlassen.MinimumValue = Math.Min(settingsGridItemAnzahlKlassen.MinimumValue, this.Klassifizierung.Count);
        CurrentAnzahlKlassen = m_klassifizierung.Count;

        settingsGridItemAnalysebereichBis.PropertyValue = this.Klassifizierung.ForcedMax;
        settingsGridItemAnalysebereichVon.PropertyValue = this.Klassifizierung.ForceMin;

        klassenliste.Klassifizierung = this.Klassifizierung;

        if (m_histogramm != null)
          m_histogramm.Klassifizierung = this.Klassifizierung;

        GenModes nGenMode;
        nGenMode = CurrentGenMode;

        // Checks whether the selected mode still reproduces the classes. It regenerates into a
        // scratch classification with the same data type and forced range, so the real one is not
        // touched.
        if (Daten != null && nGenMode != GenModes.Benutzerdefiniert)
        {
          Klassifizierung tmp;
          tmp = new Klassifizierung();
          tmp.DataType = this.Klassifizierung.DataType;
          tmp.ForceMin = this.Klassifizierung.ForceMin;
          tmp.ForcedMax = this.Klassifizierung.ForcedMax;

          tmp.GenWithMode(this.Klassifizierung.Count, Daten, nGenMode);

          if (!tmp.EqualsVerteilung(this.Klassifizierung))
          {
            bool fUpdated = true;
            // If the selected mode does not match, the mode recorded in the classification is
            // tried. Example: combobox Aequidistant, classes made by Gleichverteilt, and that
            // result matches, so the combobox switches to Gleichverteilt.
            if (nGenMode != this.Klassifizierung.LastGenMode) // versuche die vorige zu verwenden
            {
              tmp.GenWithMode(this.Klassifizierung.Count, Daten, this.Klassifizierung.LastGenMode);
              if (tmp.EqualsVerteilung(this.Klassifizierung))
              {
                CurrentGenMode = this.Klassifizierung.LastGenMode;
                fUpdated = false;
              }
            }

            // If neither mode reproduces the classes, both the combobox and the classification
            // fall back to user-defined.
            if (fUpdated)
            {
              CurrentGenMode = GenModes.Benutzerdefiniert;
              this.Klassifizierung.SetLastGenModeToBenutzerdefiniert();
            }
          }
        }

        // Converts bounds and tags to the current data and tag types, and may delete classes whose
        // bounds cannot be converted.
        UpdDatatype();
      }

      UpdateKlassen();

      // The toolbar gap toggle reflects actual gaps after filling.
      klaffungenZulassenToolStripMenuItem.Checked = HasGaps();
      CheckShowForcedMinMaxError(settingsGridItemAnalysebereichBis);

      m_nPreventRestoreVerteilung--;
    }

    #region Klaffungen

    /// <summary>
    /// Gaps are counted only in user-defined mode with classes. Example: [0,10] then [12,20] is a
    /// gap, while [0,10] then [10,20] is not. object.Equals is type-sensitive, so a boxed int 10
    /// and a double 10.0 also count as a gap.
    /// </summary>
    private bool HasGaps()
    {
      if (this.Klassifizierung == null)
        return false;
      if (CurrentGenMode != GenModes.Benutzerdefiniert)
        return false;
      if (this.Klassifizierung.Klassenlos)
        return false;

      for (int i = 1; i < this.Klassifizierung.Count; ++i)
      {
        if (!object.Equals(this.Klassifizierung.GetKlasse(i - 1).bis, this.Klassifizierung.GetKlasse(i).von))
          return true;
      }

      return false;
    }

    #endregion

    protected override void WndProc(ref Message m)
    {
      // Every message reaches the base control first, then the file dialog extender returned by
      // GetFileDialogExtender.
      base.WndProc(ref m);
      _extender.WndProc(ref m);
    }

    internal FileDialogExtender GetFileDialogExtender()
    {
      return _extender;
    }

    private FileDialogExtender _extender = new FileDialogExtender();

    /// <summary>
    /// Scaling.
    /// </summary>
    /// <param name="factor">The factor.</param>
    /// <param name="specified">The specified.</param>
    protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
    {
      var imgSize = toolStripCommands.ImageScalingSize;

      base.ScaleControl(factor, specified);


      if (factor.Width == 1 && factor.Height == 1)
        return;

    }

    protected override void OnLayout(LayoutEventArgs e)
    {
      base.OnLayout(e);
    }

    /// <summary>
    /// Refreshes command enable states right before a menu opens. A context menu uses its own
    /// overload, a drop-down item is refreshed against this control, and any other sender only
    /// triggers an assertion.
    /// </summary>
    private void ToolStripDropDownOpening(object sender, EventArgs e)
    {
      if (sender is ContextMenuStrip)
        ((ContextMenuStrip)sender).UpdateCommandState();
      else if (sender is ToolStripItem)
        ((ToolStripItem)sender).UpdateCommandState(this);
      else
      {
        TraceHelper.Assert(false, false);
        return;
      }
    }


    /// <summary>
    /// Hooks the opening refresh to all four drop-downs and the context menu; this is where menu
    /// states are kept current.
    /// </summary>
    private void AttachCommandRefresh()
    {
      toolStripDropDownButtonFarben.DropDownOpening += (ToolStripDropDownOpening);
      toolStripDropDownButtonWerteklassen.DropDownOpening += (ToolStripDropDownOpening);
      toolStripDropDownButtonGroessen.DropDownOpening += (ToolStripDropDownOpening);
      toolStripDropDownButtonCustom.DropDownOpening += (ToolStripDropDownOpening);

      contextMenuKlassenliste.Opening += (ToolStripDropDownOpening);
    }

    /// <summary>
    /// Refreshes enable states only; updateRunStates is false.
    /// </summary>
    private void RefreshCommands()
    {
      toolStripDropDownButtonFarben.UpdateCommandState(this, updateRunStates: false);
      toolStripDropDownButtonWerteklassen.UpdateCommandState(this, updateRunStates: false);
      toolStripDropDownButtonGroessen.UpdateCommandState(this, updateRunStates: false);
      toolStripDropDownButtonCustom.UpdateCommandState(this, updateRunStates: false);
    }

    /// <summary>
    /// Clones the items of each drop-down, in order Werteklassen, Farben, Groessen and custom, into
    /// the context menu, with separators between the groups. The context menu therefore holds
    /// copies bound to the same commands, not the designer items themselves.
    /// </summary>
    private void AddCommands()
    {
      CommandBoundItemCloner.CopyItems<CommandBoundToolStripMenuItem>(this.contextMenuKlassenliste.Items, this.toolStripDropDownButtonWerteklassen.DropDownItems);
      this.contextMenuKlassenliste.AddSeparator();

      CommandBoundItemCloner.CopyItems<CommandBoundToolStripMenuItem>(this.contextMenuKlassenliste.Items, this.toolStripDropDownButtonFarben.DropDownItems);
      this.contextMenuKlassenliste.AddSeparator();

      CommandBoundItemCloner.CopyItems<CommandBoundToolStripMenuItem>(this.contextMenuKlassenliste.Items, this.toolStripDropDownButtonGroessen.DropDownItems);
      this.contextMenuKlassenliste.AddSeparator();

      CommandBoundItemCloner.CopyItems<CommandBoundToolStripMenuItem>(this.contextMenuKlassenliste.Items, this.toolStripDropDownButtonCustom.DropDownItems);

      // A plain item copying text, image, enabled state and CheckOnClick of the toolbar gap
      // toggle. Its Click handler is the same method, which keeps both toggles in sync.
      this.klaffungenZulassenToolStripMenuItemContetMenu = new ToolStripMenuItem(this.klaffungenZulassenToolStripMenuItem.Text, this.klaffungenZulassenToolStripMenuItem.Image,
    btnKlaffungenZulassen_CheckedChanged);
      this.klaffungenZulassenToolStripMenuItemContetMenu.Enabled = this.klaffungenZulassenToolStripMenuItem.Enabled;
      this.klaffungenZulassenToolStripMenuItemContetMenu.CheckOnClick = this.klaffungenZulassenToolStripMenuItem.CheckOnClick;
      // Index 7 counts the items already cloned into the context menu, so changing the
      // Werteklassen drop-down moves where this toggle lands.
      this.contextMenuKlassenliste.Items.Insert(7, this.klaffungenZulassenToolStripMenuItemContetMenu);

      this.contextMenuKlassenliste.UpdateItems();
      this.toolStripCommands.UpdateItems();
    }

    /// <summary>
    /// Adds an external command.
    /// </summary>
    /// <param name="args">The args.</param>
    /// <exception cref="System.ArgumentNullException"></exception>
    public void AddCommandExternal(BriveVik.Classify.WinForms.UI.EditCtrlCommands.ExternalCommandsInsertArgs args)
    {
      // A null argument or command throws. The command is bound to this control before it is
      // placed.
      if (args?.Command == null)
        throw new ArgumentNullException();

      args.Command.EditCtrl = this;

      // Werteklassen is the fallback for any category not matched below.
      var ddBtn = toolStripDropDownButtonWerteklassen;

      if (args.Category == InsertCommandCategories.Farben)
        ddBtn = toolStripDropDownButtonFarben;
      else if (args.Category == InsertCommandCategories.Groessen)
        ddBtn = toolStripDropDownButtonGroessen;
      else if (args.Category == InsertCommandCategories.Benutzerdefiniert)
        ddBtn = toolStripDropDownButtonCustom;

      // check if command is allready attached and return if so.
      foreach (var item in ddBtn.DropDownItems)
      {
        var cmdMenu = item as CommandBoundToolStripMenuItem;

        // A command whose name is already present in the chosen drop-down is not added again, so
        // repeated calls do nothing.
        if (cmdMenu?.Command?.Name == args.Command.Name)
          return;
      }

      var mni = new CommandBoundToolStripMenuItem(args.Command);

      // A negative position appends at the end; any other value is passed to Insert, which throws
      // if it is out of range.
      if (args.InsertPosition < 0)
        ddBtn.DropDownItems.Add(mni);
      else
        ddBtn.DropDownItems.Insert(args.InsertPosition, mni);

      mni.Update();
    }

    /// <summary>
    /// Commits a pending cell edit so commands work on the value just typed. Any exception from the
    /// commit is swallowed and the command still runs.
    /// </summary>
    internal void BeforeExecCommand()
    {
      try
      {
        // To edit the current cell value -> otherwise cell value not written to klassifizierung
        if (klassenliste.DataGridView.IsCurrentCellDirty)
          klassenliste.DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
      }
      catch { }
    }

    #region Component Designer generated code

    /// <summary>
    /// Designer-built setup of child controls, commands and resources. It also wires the grid
    /// change handlers, the gap toggle's CheckStateChanged handler and the initial 1..100 class
    /// count range that the constructor relies on.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditCtrl));
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.panelKlassenliste = new System.Windows.Forms.Panel();
      this.klassenliste = new EditKlassenList();
      this.panelOben = new System.Windows.Forms.Panel();
      this.settingsGrid1 = new SettingsGrid();
      this.settingsGridCategoryItemAnalysebereich = new SettingsGridCategoryItem();
      this.settingsGridItemAnalysebereichVon = new SettingsGridItem();
      this.settingsGridItemAnalysebereichBis = new SettingsGridItem();
      this.settingsGridCategoryItemWerteklassen = new SettingsGridCategoryItem();
      this.settingsGridItemAnzahlKlassen = new SettingsGridCountItem();
      this.settingsGridComboboxItemVerteilungsmodus = new SettingsGridComboboxItem();
      this.toolStripCommands = new DialogControlsToolStrip();
      this.toolStripDropDownButtonWerteklassen = new XamlToolStripDropDownButton();
      this.mniLoadKlassifizierungFromXml = new CommandBoundToolStripMenuItem();
      this.cmdLoadKlassifizierungFromXml = new Classify.WinForms.UI.EditCtrlCommands.CmdLoadKlassifizierungFromXml(this.components);
      this.mniSaveKlassifizierungToXml = new CommandBoundToolStripMenuItem();
      this.cmdSaveKlassifizierungToXml = new Classify.WinForms.UI.EditCtrlCommands.CmdSaveKlassifizierungAsXml(this.components);
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.mniKlassengrenzenGlaetten = new CommandBoundToolStripMenuItem();
      this.cmdKlassengrenzenGlaetten = new Classify.WinForms.UI.EditCtrlCommands.CmdGlaetten(this.components);
      this.klaffungenZulassenToolStripMenuItem = new XamlToolStripMenuItem();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.mniKlasseTeilen = new CommandBoundToolStripMenuItem();
      this.cmdKlasseTeilen = new Classify.WinForms.UI.EditCtrlCommands.CmdKlasseTeilen(this.components);
      this.mniKlassenZusammenlegen = new CommandBoundToolStripMenuItem();
      this.cmdKlassenZusammenlegen = new Classify.WinForms.UI.EditCtrlCommands.CmdKlassenZusammenlegen(this.components);
      this.mniKlasseLoeschen = new CommandBoundToolStripMenuItem();
      this.cmdKlasseLoeschen = new Classify.WinForms.UI.EditCtrlCommands.CmdKlasseLoeschen(this.components);
      this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
      this.mniCopyKlassifizierungFromXml = new CommandBoundToolStripMenuItem();
      this.cmdCopyKlassifizierung = new Classify.WinForms.UI.EditCtrlCommands.CmdCopyKlassifizierung(this.components);
      this.mniPasteKlassifizierungToXml = new CommandBoundToolStripMenuItem();
      this.cmdPasteKlassifizierung = new Classify.WinForms.UI.EditCtrlCommands.CmdPasteKlassifizierung(this.components);
      this.toolStripDropDownButtonCustom = new XamlToolStripDropDownButton();
      this.mniFormreihenfolgeUmdrehen = new CommandBoundToolStripMenuItem();
      this.cmdRevertCustomVerlauf1 = new Classify.WinForms.UI.EditCtrlCommands.CmdRevertCustomVerlauf(this.components);
      this.toolStripDropDownButtonFarben = new XamlToolStripDropDownButton();
      this.mniLoadFarbverlaufFromPal = new CommandBoundToolStripMenuItem();
      this.cmdLoadFarbverlaufFromPal = new Classify.WinForms.UI.EditCtrlCommands.CmdLoadFarbverlaufFromPal(this.components);
      this.mniSaveFarbverlaufAsPal = new CommandBoundToolStripMenuItem();
      this.cmdSaveFarbverlaufAsPal = new Classify.WinForms.UI.EditCtrlCommands.CmdSaveFarbverlaufAsPal(this.components);
      this.mniEditFarbverlauf = new CommandBoundToolStripMenuItem();
      this.cmdEditFarbverlauf = new Classify.WinForms.UI.EditCtrlCommands.CmdEditFarbverlauf(this.components);
      this.mniEditFarbverlaufDiskret = new CommandBoundToolStripMenuItem();
      this.cmdEditFarbverlaufDiskret = new Classify.WinForms.UI.EditCtrlCommands.CmdEditFarbverlaufDiskret(this.components);
      this.mniFarbverlaufUmdrehen = new CommandBoundToolStripMenuItem();
      this.cmdFarbverlaufUmdrehen = new Classify.WinForms.UI.EditCtrlCommands.CmdRevertFarbverlauf(this.components);
      this.mniVerlaufAuf0Zentrieren = new CommandBoundToolStripMenuItem();
      this.cmdVerlaufAuf0Zentrieren = new Classify.WinForms.UI.EditCtrlCommands.CmdVerlaufAuf0Zentrieren(this.components);
      this.mnicSwitchAnderungenInVerlaufUebernehmen = new CommandBoundToolStripMenuItem();
      this.cmdSwitchAnderungenInVerlaufUebernehmen = new Classify.WinForms.UI.EditCtrlCommands.CmdSwitchAnderungenInVerlaufUebernehmen(this.components);
      this.mniFarbeffektSetzen = new CommandBoundToolStripMenuItem();
      this.cmdFarbeffektSetzen = new Classify.WinForms.UI.EditCtrlCommands.CmdFarbeffektSetzen(this.components);
      this.toolStripDropDownButtonGroessen = new XamlToolStripDropDownButton();
      this.mniEditGroessenverlauf = new CommandBoundToolStripMenuItem();
      this.cmdEditGroessenverlauf = new Classify.WinForms.UI.EditCtrlCommands.CmdEditGroessenverlauf(this.components);
      this.mniGroessenverlaufUmdrehen = new CommandBoundToolStripMenuItem();
      this.cmdGroessenverlaufUmdrehen = new Classify.WinForms.UI.EditCtrlCommands.CmdRevertGroessenverlauf(this.components);
      this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
      this.localizedTextErrMinKlassen = new LocalizedText(this.components);
      this.localizedTextErrMaxKlassen = new LocalizedText(this.components);
      this.localizedTextErrZuVieleMerkmale = new LocalizedText(this.components);
      this.localizedTextWertebereichMinMaxFehler = new LocalizedText(this.components);
      this.localizedTextErrMinimalwert = new LocalizedText(this.components);
      this.localizedTextMaximalwert = new LocalizedText(this.components);
      this.localizedTextDelWerteklasse1 = new LocalizedText(this.components);
      this.localizedTextBreite = new LocalizedText(this.components);
      this.localizedTextBearbeiten = new LocalizedText(this.components);
      this.werteklassenDropDownUpdater = new DropDownItemAutoUpdater(this.components);
      this.farbenDropDownUpdater = new DropDownItemAutoUpdater(this.components);
      this.groessenDropDownUpdater = new DropDownItemAutoUpdater(this.components);
      this.customDropDownUpdater = new DropDownItemAutoUpdater(this.components);
      this.contextMenuKlassenliste = new EditKlassenListContextMenu(this.components);
      this.ctxMenuDropDownUpdater = new DropDownAutoUpdater(this.components);
      this.panelKlassenliste.SuspendLayout();
      this.panelOben.SuspendLayout();
      this.toolStripCommands.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
      this.SuspendLayout();
      // 
      // panelKlassenliste
      // 
      this.panelKlassenliste.BackColor = System.Drawing.SystemColors.Control;
      this.panelKlassenliste.Controls.Add(this.klassenliste);
      resources.ApplyResources(this.panelKlassenliste, "panelKlassenliste");
      this.panelKlassenliste.Name = "panelKlassenliste";
      // 
      // klassenliste
      // 
      this.klassenliste.CustomTagType = null;
      resources.ApplyResources(this.klassenliste, "klassenliste");
      this.klassenliste.EditedFeature = EditedFeature.Farben;
      this.klassenliste.Name = "klassenliste";
      // 
      // panelOben
      // 
      this.panelOben.Controls.Add(this.settingsGrid1);
      resources.ApplyResources(this.panelOben, "panelOben");
      this.panelOben.Name = "panelOben";
      // 
      // settingsGrid1
      // 
      resources.ApplyResources(this.settingsGrid1, "settingsGrid1");
      this.settingsGrid1.GridItems.AddRange(new SettingsGridItem[] {
            this.settingsGridCategoryItemAnalysebereich,
            this.settingsGridItemAnalysebereichVon,
            this.settingsGridItemAnalysebereichBis,
            this.settingsGridCategoryItemWerteklassen,
            this.settingsGridItemAnzahlKlassen,
            this.settingsGridComboboxItemVerteilungsmodus});
      this.settingsGrid1.Name = "settingsGrid1";
      this.settingsGrid1.PreferredSizeChanged += new System.EventHandler(this.settingsGrid1_PreferredSizeChanged);
      // 
      // settingsGridCategoryItemAnalysebereich
      // 
      resources.ApplyResources(this.settingsGridCategoryItemAnalysebereich, "settingsGridCategoryItemAnalysebereich");
      this.settingsGridCategoryItemAnalysebereich.ReadOnly = true;
      // 
      // settingsGridItemAnalysebereichVon
      // 
      resources.ApplyResources(this.settingsGridItemAnalysebereichVon, "settingsGridItemAnalysebereichVon");
      this.settingsGridItemAnalysebereichVon.PropertyValueChanged += new System.EventHandler(this.settingsGridItemAnalysebereichVon_PropertyValueChanged);
      // 
      // settingsGridItemAnalysebereichBis
      // 
      resources.ApplyResources(this.settingsGridItemAnalysebereichBis, "settingsGridItemAnalysebereichBis");
      this.settingsGridItemAnalysebereichBis.PropertyValueChanged += new System.EventHandler(this.settingsGridItemAnalysebereichBis_PropertyValueChanged);
      // 
      // settingsGridCategoryItemWerteklassen
      // 
      resources.ApplyResources(this.settingsGridCategoryItemWerteklassen, "settingsGridCategoryItemWerteklassen");
      this.settingsGridCategoryItemWerteklassen.ReadOnly = true;
      // 
      // settingsGridItemAnzahlKlassen
      // 
      this.settingsGridItemAnzahlKlassen.MaximumValue = 100;
      this.settingsGridItemAnzahlKlassen.MinimumValue = 1;
      resources.ApplyResources(this.settingsGridItemAnzahlKlassen, "settingsGridItemAnzahlKlassen");
      this.settingsGridItemAnzahlKlassen.PropertyValueChanged += new System.EventHandler(this.settingsGridItemAnzahlKlassen_PropertyValueChanged);
      // 
      // settingsGridComboboxItemVerteilungsmodus
      // 
      resources.ApplyResources(this.settingsGridComboboxItemVerteilungsmodus, "settingsGridComboboxItemVerteilungsmodus");
      this.settingsGridComboboxItemVerteilungsmodus.ValuesRequested += new ValuesRequestedEventHandler(this.settingsGridComboboxItemVerteilungsmodus_ValuesRequested);
      this.settingsGridComboboxItemVerteilungsmodus.TooltipRequested += new TooltipForValueRequestedEventHandler(this.settingsGridComboboxItemVerteilungsmodus_TooltipRequested);
      this.settingsGridComboboxItemVerteilungsmodus.PropertyValueChanged += new System.EventHandler(this.settingsGridComboboxItemVerteilungsmodus_PropertyValueChanged);
      // 
      // toolStripCommands
      // 
      this.toolStripCommands.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStripCommands.ImageScalingSize = new System.Drawing.Size(24, 24);
      this.toolStripCommands.ImageSizingMode = ImageSizingModes.UseImageScalingSize;
      this.toolStripCommands.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButtonWerteklassen,
            this.toolStripDropDownButtonCustom,
            this.toolStripDropDownButtonFarben,
            this.toolStripDropDownButtonGroessen});
      this.toolStripCommands.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
      resources.ApplyResources(this.toolStripCommands, "toolStripCommands");
      this.toolStripCommands.Name = "toolStripCommands";
      this.toolStripCommands.Stretch = true;
      // 
      // toolStripDropDownButtonWerteklassen
      // 
      this.toolStripDropDownButtonWerteklassen.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniLoadKlassifizierungFromXml,
            this.mniSaveKlassifizierungToXml,
            this.toolStripSeparator3,
            this.mniKlassengrenzenGlaetten,
            this.klaffungenZulassenToolStripMenuItem,
            this.toolStripSeparator4,
            this.mniKlasseTeilen,
            this.mniKlassenZusammenlegen,
            this.mniKlasseLoeschen,
            this.toolStripSeparator5,
            this.mniCopyKlassifizierungFromXml,
            this.mniPasteKlassifizierungToXml});
      resources.ApplyResources(this.toolStripDropDownButtonWerteklassen, "toolStripDropDownButtonWerteklassen");
      this.toolStripDropDownButtonWerteklassen.Margin = new System.Windows.Forms.Padding(0, 3, 16, 2);
      this.toolStripDropDownButtonWerteklassen.Name = "toolStripDropDownButtonWerteklassen";
      this.toolStripDropDownButtonWerteklassen.Padding = new System.Windows.Forms.Padding(1);
      this.toolStripDropDownButtonWerteklassen.XamlImageDefinition = null;
      // 
      // mniLoadKlassifizierungFromXml
      // 
      this.mniLoadKlassifizierungFromXml.Command = this.cmdLoadKlassifizierungFromXml;
      resources.ApplyResources(this.mniLoadKlassifizierungFromXml, "mniLoadKlassifizierungFromXml");
      this.mniLoadKlassifizierungFromXml.Name = "mniLoadKlassifizierungFromXml";
      // 
      // cmdLoadKlassifizierungFromXml
      // 
      this.cmdLoadKlassifizierungFromXml.UserControl = this;
      // 
      // mniSaveKlassifizierungToXml
      // 
      this.mniSaveKlassifizierungToXml.Command = this.cmdSaveKlassifizierungToXml;
      resources.ApplyResources(this.mniSaveKlassifizierungToXml, "mniSaveKlassifizierungToXml");
      this.mniSaveKlassifizierungToXml.Name = "mniSaveKlassifizierungToXml";
      // 
      // cmdSaveKlassifizierungToXml
      // 
      this.cmdSaveKlassifizierungToXml.UserControl = this;
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
      resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
      // 
      // mniKlassengrenzenGlaetten
      // 
      this.mniKlassengrenzenGlaetten.Command = this.cmdKlassengrenzenGlaetten;
      resources.ApplyResources(this.mniKlassengrenzenGlaetten, "mniKlassengrenzenGlaetten");
      this.mniKlassengrenzenGlaetten.Name = "mniKlassengrenzenGlaetten";
      // 
      // cmdKlassengrenzenGlaetten
      // 
      this.cmdKlassengrenzenGlaetten.UserControl = this;
      // 
      // klaffungenZulassenToolStripMenuItem
      // 
      this.klaffungenZulassenToolStripMenuItem.CheckOnClick = true;
      resources.ApplyResources(this.klaffungenZulassenToolStripMenuItem, "klaffungenZulassenToolStripMenuItem");
      this.klaffungenZulassenToolStripMenuItem.Name = "klaffungenZulassenToolStripMenuItem";
      this.klaffungenZulassenToolStripMenuItem.XamlImageDefinition = Command_Resources.KlaffungenZulassenXaml;
      this.klaffungenZulassenToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.btnKlaffungenZulassen_CheckedChanged);
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      this.toolStripSeparator4.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
      resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
      // 
      // mniKlasseTeilen
      // 
      this.mniKlasseTeilen.Command = this.cmdKlasseTeilen;
      resources.ApplyResources(this.mniKlasseTeilen, "mniKlasseTeilen");
      this.mniKlasseTeilen.Name = "mniKlasseTeilen";
      // 
      // cmdKlasseTeilen
      // 
      this.cmdKlasseTeilen.AskGenModeUI = true;
      this.cmdKlasseTeilen.GenMode = GenModes.Gleichverteilt;
      this.cmdKlasseTeilen.UserControl = this;
      // 
      // mniKlassenZusammenlegen
      // 
      this.mniKlassenZusammenlegen.Command = this.cmdKlassenZusammenlegen;
      resources.ApplyResources(this.mniKlassenZusammenlegen, "mniKlassenZusammenlegen");
      this.mniKlassenZusammenlegen.Name = "mniKlassenZusammenlegen";
      // 
      // cmdKlassenZusammenlegen
      // 
      this.cmdKlassenZusammenlegen.UserControl = this;
      // 
      // mniKlasseLoeschen
      // 
      this.mniKlasseLoeschen.Command = this.cmdKlasseLoeschen;
      resources.ApplyResources(this.mniKlasseLoeschen, "mniKlasseLoeschen");
      this.mniKlasseLoeschen.Name = "mniKlasseLoeschen";
      // 
      // cmdKlasseLoeschen
      // 
      this.cmdKlasseLoeschen.UserControl = this;
      // 
      // toolStripSeparator5
      // 
      this.toolStripSeparator5.Name = "toolStripSeparator5";
      this.toolStripSeparator5.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
      resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
      // 
      // mniCopyKlassifizierungFromXml
      // 
      this.mniCopyKlassifizierungFromXml.Command = this.cmdCopyKlassifizierung;
      resources.ApplyResources(this.mniCopyKlassifizierungFromXml, "mniCopyKlassifizierungFromXml");
      this.mniCopyKlassifizierungFromXml.Name = "mniCopyKlassifizierungFromXml";
      // 
      // cmdCopyKlassifizierung
      // 
      this.cmdCopyKlassifizierung.UserControl = this;
      // 
      // mniPasteKlassifizierungToXml
      // 
      this.mniPasteKlassifizierungToXml.Command = this.cmdPasteKlassifizierung;
      resources.ApplyResources(this.mniPasteKlassifizierungToXml, "mniPasteKlassifizierungToXml");
      this.mniPasteKlassifizierungToXml.Name = "mniPasteKlassifizierungToXml";
      // 
      // cmdPasteKlassifizierung
      // 
      this.cmdPasteKlassifizierung.UserControl = this;
      // 
      // toolStripDropDownButtonCustom
      // 
      this.toolStripDropDownButtonCustom.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniFormreihenfolgeUmdrehen});
      resources.ApplyResources(this.toolStripDropDownButtonCustom, "toolStripSplitButtonCustom");
      this.toolStripDropDownButtonCustom.Margin = new System.Windows.Forms.Padding(0, 3, 16, 2);
      this.toolStripDropDownButtonCustom.Name = "toolStripSplitButtonCustom";
      this.toolStripDropDownButtonCustom.Padding = new System.Windows.Forms.Padding(1);
      // 
      // mniFormreihenfolgeUmdrehen
      // 
      this.mniFormreihenfolgeUmdrehen.Command = this.cmdRevertCustomVerlauf1;
      resources.ApplyResources(this.mniFormreihenfolgeUmdrehen, "mniFormreihenfolgeUmdrehen");
      this.mniFormreihenfolgeUmdrehen.Name = "mniFormreihenfolgeUmdrehen";
      // 
      // cmdRevertCustomVerlauf1
      // 
      this.cmdRevertCustomVerlauf1.CustomTypeDescription = "Symbol";
      this.cmdRevertCustomVerlauf1.UserControl = this;
      // 
      // toolStripDropDownButtonFarben
      // 
      this.toolStripDropDownButtonFarben.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniLoadFarbverlaufFromPal,
            this.mniSaveFarbverlaufAsPal,
            this.mniEditFarbverlauf,
            this.mniEditFarbverlaufDiskret,
            this.mniFarbverlaufUmdrehen,
            this.mniVerlaufAuf0Zentrieren,
            this.mnicSwitchAnderungenInVerlaufUebernehmen,
            this.mniFarbeffektSetzen});
      resources.ApplyResources(this.toolStripDropDownButtonFarben, "toolStripSplitButtonFarben");
      this.toolStripDropDownButtonFarben.Margin = new System.Windows.Forms.Padding(0, 3, 16, 2);
      this.toolStripDropDownButtonFarben.Name = "toolStripSplitButtonFarben";
      this.toolStripDropDownButtonFarben.Padding = new System.Windows.Forms.Padding(1);
      // 
      // mniLoadFarbverlaufFromPal
      // 
      this.mniLoadFarbverlaufFromPal.Command = this.cmdLoadFarbverlaufFromPal;
      resources.ApplyResources(this.mniLoadFarbverlaufFromPal, "mniLoadFarbverlaufFromPal");
      this.mniLoadFarbverlaufFromPal.Name = "mniLoadFarbverlaufFromPal";
      // 
      // cmdLoadFarbverlaufFromPal
      // 
      this.cmdLoadFarbverlaufFromPal.UserControl = this;
      // 
      // mniSaveFarbverlaufAsPal
      // 
      this.mniSaveFarbverlaufAsPal.Command = this.cmdSaveFarbverlaufAsPal;
      resources.ApplyResources(this.mniSaveFarbverlaufAsPal, "mniSaveFarbverlaufAsPal");
      this.mniSaveFarbverlaufAsPal.Name = "mniSaveFarbverlaufAsPal";
      // 
      // cmdSaveFarbverlaufAsPal
      // 
      this.cmdSaveFarbverlaufAsPal.UserControl = this;
      // 
      // mniEditFarbverlauf
      // 
      this.mniEditFarbverlauf.Command = this.cmdEditFarbverlauf;
      resources.ApplyResources(this.mniEditFarbverlauf, "mniEditFarbverlauf");
      this.mniEditFarbverlauf.Name = "mniEditFarbverlauf";
      // 
      // cmdEditFarbverlauf
      // 
      this.cmdEditFarbverlauf.UserControl = this;
      // 
      // mniEditFarbverlaufDiskret
      // 
      this.mniEditFarbverlaufDiskret.Command = this.cmdEditFarbverlaufDiskret;
      resources.ApplyResources(this.mniEditFarbverlaufDiskret, "mniEditFarbverlaufDiskret");
      this.mniEditFarbverlaufDiskret.Name = "mniEditFarbverlaufDiskret";
      // 
      // cmdEditFarbverlaufDiskret
      // 
      this.cmdEditFarbverlaufDiskret.UserControl = this;
      // 
      // mniFarbverlaufUmdrehen
      // 
      this.mniFarbverlaufUmdrehen.Command = this.cmdFarbverlaufUmdrehen;
      resources.ApplyResources(this.mniFarbverlaufUmdrehen, "mniFarbverlaufUmdrehen");
      this.mniFarbverlaufUmdrehen.Name = "mniFarbverlaufUmdrehen";
      // 
      // cmdFarbverlaufUmdrehen
      // 
      this.cmdFarbverlaufUmdrehen.UserControl = this;
      // 
      // mniVerlaufAuf0Zentrieren
      // 
      this.mniVerlaufAuf0Zentrieren.Command = this.cmdVerlaufAuf0Zentrieren;
      resources.ApplyResources(this.mniVerlaufAuf0Zentrieren, "mniVerlaufAuf0Zentrieren");
      this.mniVerlaufAuf0Zentrieren.Name = "mniVerlaufAuf0Zentrieren";
      // 
      // cmdVerlaufAuf0Zentrieren
      // 
      this.cmdVerlaufAuf0Zentrieren.ShowPreviewDialog = true;
      this.cmdVerlaufAuf0Zentrieren.UserControl = this;
      // 
      // mnicSwitchAnderungenInVerlaufUebernehmen
      // 
      this.mnicSwitchAnderungenInVerlaufUebernehmen.Command = this.cmdSwitchAnderungenInVerlaufUebernehmen;
      resources.ApplyResources(this.mnicSwitchAnderungenInVerlaufUebernehmen, "mnicSwitchAnderungenInVerlaufUebernehmen");
      this.mnicSwitchAnderungenInVerlaufUebernehmen.Name = "mnicSwitchAnderungenInVerlaufUebernehmen";
      // 
      // cmdSwitchAnderungenInVerlaufUebernehmen
      // 
      this.cmdSwitchAnderungenInVerlaufUebernehmen.UserControl = this;
      // 
      // mniFarbeffektSetzen
      // 
      this.mniFarbeffektSetzen.Command = this.cmdFarbeffektSetzen;
      resources.ApplyResources(this.mniFarbeffektSetzen, "mniFarbeffektSetzen");
      this.mniFarbeffektSetzen.Name = "mniFarbeffektSetzen";
      // 
      // cmdFarbeffektSetzen
      // 
      this.cmdFarbeffektSetzen.SupportsMultiselect = true;
      this.cmdFarbeffektSetzen.UserControl = this;
      // 
      // toolStripDropDownButtonGroessen
      // 
      this.toolStripDropDownButtonGroessen.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniEditGroessenverlauf,
            this.mniGroessenverlaufUmdrehen});
      resources.ApplyResources(this.toolStripDropDownButtonGroessen, "toolStripSplitButtonGroessen");
      this.toolStripDropDownButtonGroessen.Margin = new System.Windows.Forms.Padding(0, 3, 16, 2);
      this.toolStripDropDownButtonGroessen.Name = "toolStripSplitButtonGroessen";
      this.toolStripDropDownButtonGroessen.Padding = new System.Windows.Forms.Padding(1);
      // 
      // mniEditGroessenverlauf
      // 
      this.mniEditGroessenverlauf.Command = this.cmdEditGroessenverlauf;
      resources.ApplyResources(this.mniEditGroessenverlauf, "mniEditGroessenverlauf");
      this.mniEditGroessenverlauf.Name = "mniEditGroessenverlauf";
      // 
      // cmdEditGroessenverlauf
      // 
      this.cmdEditGroessenverlauf.CaptionMode = CmdEditGroessenverlauf.CaptionModes.EditSizes;
      this.cmdEditGroessenverlauf.UserControl = this;
      // 
      // mniGroessenverlaufUmdrehen
      // 
      this.mniGroessenverlaufUmdrehen.Command = this.cmdGroessenverlaufUmdrehen;
      resources.ApplyResources(this.mniGroessenverlaufUmdrehen, "mniGroessenverlaufUmdrehen");
      this.mniGroessenverlaufUmdrehen.Name = "mniGroessenverlaufUmdrehen";
      // 
      // cmdGroessenverlaufUmdrehen
      // 
      this.cmdGroessenverlaufUmdrehen.UserControl = this;
      // 
      // errorProvider1
      // 
      this.errorProvider1.ContainerControl = this;
      this.errorProvider1.XamlImageDefinition = resources.GetString("errorProvider1.XamlImageDefinition");
      // 
      // localizedTexts
      // 
      resources.ApplyResources(this.localizedTextErrMinKlassen, "localizedTextErrMinKlassen");
      resources.ApplyResources(this.localizedTextErrMaxKlassen, "localizedTextErrMaxKlassen");
      resources.ApplyResources(this.localizedTextErrZuVieleMerkmale, "localizedTextErrZuVieleMerkmale");
      resources.ApplyResources(this.localizedTextWertebereichMinMaxFehler, "localizedTextWertebereichMinMaxFehler");
      resources.ApplyResources(this.localizedTextErrMinimalwert, "localizedTextErrMinimalwert");
      resources.ApplyResources(this.localizedTextMaximalwert, "localizedTextMaximalwert");
      resources.ApplyResources(this.localizedTextDelWerteklasse1, "localizedTextDelWerteklasse1");
      resources.ApplyResources(this.localizedTextBreite, "localizedTextBreite");
      resources.ApplyResources(this.localizedTextBearbeiten, "localizedTextBearbeiten");
      // 
      // drop down updaters
      // 
      this.werteklassenDropDownUpdater.DropDownItem = this.toolStripDropDownButtonWerteklassen;
      this.farbenDropDownUpdater.DropDownItem = this.toolStripDropDownButtonFarben;
      this.groessenDropDownUpdater.DropDownItem = this.toolStripDropDownButtonGroessen;
      this.customDropDownUpdater.DropDownItem = this.toolStripDropDownButtonCustom;
      // 
      // contextMenuKlassenliste
      // 
      this.contextMenuKlassenliste.Name = "contextMenuKlassenliste";
      this.contextMenuKlassenliste.ShowCutPaste = false;
      resources.ApplyResources(this.contextMenuKlassenliste, "contextMenuKlassenliste");
      // 
      // ctxMenuDropDownUpdater
      // 
      this.ctxMenuDropDownUpdater.DropDownStrip = this.contextMenuKlassenliste;
      // 
      // EditCtrl
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.panelKlassenliste);
      this.Controls.Add(this.toolStripCommands);
      this.Controls.Add(this.panelOben);
      this.Name = "EditCtrl";
      this.panelKlassenliste.ResumeLayout(false);
      this.panelOben.ResumeLayout(false);
      this.toolStripCommands.ResumeLayout(false);
      this.toolStripCommands.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    #region Debugging

    /// <summary>
    /// Called at the end of the constructor; the body is empty.
    /// </summary>
    private void DbgCheckCommands()
    {
    }

    #endregion
  }
}
