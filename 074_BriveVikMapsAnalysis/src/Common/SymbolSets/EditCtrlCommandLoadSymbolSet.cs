/*
 * Editor command that lets the user pick a .symset file in a thumbnail browser and puts its
 * symbols, as TransparentImage tags, on every class of the edited classification. If the set
 * demands a fixed class count that differs from the current one, the command may change the class
 * count after asking. When the count may not, should not or could not change, symbols are spread
 * across the classes; otherwise they repeat cyclically. The remainder class gets the set's own
 * symbol if there is one. Both constructors call InitializeComponent, which loads the localized
 * texts before any of them is used.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;

using x = BriveVik.Maps.Analysis.Common.SymbolSets.SymbolSet_Resources;

using BriveVik.Classify.WinForms.UI;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Buttons;
using BriveVik.Common.GarlaRio;
using BriveVik.Common.Reflection;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Controls.Localization;

namespace BriveVik.Maps.Analysis.Common.SymbolSets
{
  internal class EditCtrlCommandLoadSymbolSet : EditCtrlCommand
  {
    #region Localized Resources

    /// <summary>
    /// Localized dialog texts, created inside the components container and filled from this type's
    /// resources by InitializeComponent.
    /// </summary>
    private LocalizedText localizedTextKlassenanzahlAnpassen;
    private LocalizedText localizedTextKlassenanzahlBeibehalten;
    private LocalizedText localizedTextAnzahlAendernFmt;
    private LocalizedText localizedTextSymboleAufteilenFmt;
    private LocalizedText localizedTextSymbolsets;
    private LocalizedText localizedTextKlassifizierungKannNichtUmgestelltWerdenAufFmt;
    private LocalizedText localizedTextSymbolsetAuswaehlen;
    private LocalizedText localizedTextFrageKlassenAnpassenFmt;

    #endregion

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Shared caption for the dialogs and the message box, and the base of CommandText; read from
    /// the resource class once, when the type is initialized.
    /// </summary>
    public static string SolidCaption = x.SymbolsetAuswaehlen;

    /// <summary>
    /// Wiederholen repeats the symbols cyclically over the classes; Spreizen stretches the symbol
    /// range evenly across them (see MapSymbolIndexToWkIndex).
    /// </summary>
    enum SymbolMapping
    {
      Wiederholen,
      Spreizen,
    }

    /// <summary>
    /// Creates the command without an editor, as AddToEditorCommands does; with EditCtrl null,
    /// CalcEnabled and CalcVisible both return false.
    /// </summary>
    public EditCtrlCommandLoadSymbolSet()
      : base((BriveVik.Classify.WinForms.UI.EditCtrl)null)
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Constructor for the Edit trees control commands class LoadSymbolSet
    /// </summary>
    public EditCtrlCommandLoadSymbolSet(EditCtrl ec)
      : base(ec)
    {
      this.InitializeComponent();
      // Starts visible only when the editor's EditedFeature has the Klassifizierung bit set.
      this.Visible = (ec.EditedFeature & SymbolClassificationEditor.EditParameter.Klassifizierung) == SymbolClassificationEditor.EditParameter.Klassifizierung;
    }

    protected override string GetXamlImageContent()
    {
      return BriveVik.Common.Resources.OpenFile;
    }

    protected override string CommandName
    {
      get
      {
        return typeof(EditCtrlCommandLoadSymbolSet).Name;
      }
    }

    protected override string CommandText
    {
      get
      {
        return SolidCaption + "...";
      }
    }

    /// <summary>
    /// Null when no editor is attached, which CalcEnabled uses to disable the command.
    /// </summary>
    private Classify.Klassifizierung Klassifizierung
    {
      get
      {
        if (EditCtrl == null)
          return null;

        return EditCtrl.Klassifizierung;
      }
    }

    protected override bool CalcEnabled()
    {
      bool enabled = base.CalcEnabled();
      if (!enabled)
        return false;

      // Requires an editor whose class tags are TransparentImage, because execution stores
      // TransparentImage objects in every class Tag.
      return Klassifizierung != null && EditCtrl != null && EditCtrl.CustomTagType == typeof(TransparentImage);
    }

    protected override bool CalcVisible()
    {
      bool visible = base.CalcVisible();
      if (!visible)
        return false;

      return EditCtrl != null && EditCtrl.CustomTagType == typeof(TransparentImage);
    }

    /// <summary>
    /// Returns true without asking when there is no parent window, so in that case the class count
    /// is changed silently. Only a Yes answer changes the count; any other dialog result keeps the
    /// current count.
    /// </summary>
    private bool ShouldForceClassCount(IWin32Window parentWindow,
                                       int forcedClassCnt,
                                       int currentClassCnt)
    {
      if (parentWindow == null)
        return true;

      CommandLinkDialog dlg = new CommandLinkDialog(SolidCaption);

      string fmt = localizedTextFrageKlassenAnpassenFmt.Value;
      string txt = string.Format(fmt, forcedClassCnt, currentClassCnt);
      dlg.AddQuestion(txt);

      dlg.AddOption(localizedTextKlassenanzahlAnpassen.Value, string.Format(localizedTextAnzahlAendernFmt.Value, forcedClassCnt), null, DialogResult.Yes, true);
      dlg.AddOption(localizedTextKlassenanzahlBeibehalten.Value, string.Format(localizedTextSymboleAufteilenFmt.Value, currentClassCnt), null, DialogResult.No, false);

      DialogResult dr = dlg.ShowDialog(parentWindow);

      if (dr == DialogResult.Yes)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Maps class index symbolIndex to a symbol index. With Wiederholen and 3 symbols, classes 0..4
    /// get 0,1,2,0,1. With Spreizen the first and last class get the first and last symbol: 3
    /// symbols over 5 classes gives round(i*2/4), i.e. 0,0,1,2,2, because Math.Round rounds halves
    /// to even (0.5 to 0, 1.5 to 2).
    /// </summary>
    static int MapSymbolIndexToWkIndex(int symbolIndex, int nAnzSymbols, int nAnzKlassen, SymbolMapping sm)
    {
      if (sm == SymbolMapping.Wiederholen)
      {
        return symbolIndex % nAnzSymbols;
      }
      else
      {
        // With one class or none, the divisor nAnzKlassen - 1 would be zero, so the first symbol
        // is used.
        if (nAnzKlassen <= 1)
          return 0;
        // The float cast makes the division fractional before rounding; since symbolIndex is at
        // most nAnzKlassen - 1, the result stays within 0..nAnzSymbols - 1.
        return (int)Math.Round((float)symbolIndex * (nAnzSymbols - 1) / (nAnzKlassen - 1));
      }
    }

    protected override async Task OnExecuteAsync(IExecutionContext executionContext)
    {
      await base.OnExecuteAsync(executionContext);

      SymbolsetBrowserBrowserDialog dlgSymSet = new SymbolsetBrowserBrowserDialog();
      dlgSymSet.Filter = string.Format("{0} (*.symset)|*.symset", localizedTextSymbolsets.Value);
      // The browser opens in the common symbol folder.
      dlgSymSet.Folder = CommonPaths.SymbolPath;
      DialogResult dr = dlgSymSet.ShowDialog(EditCtrl);
      string filename = dlgSymSet.SelectedFile;
      // Cancelling, an empty selection or a file that no longer exists ends the command without
      // changing anything.
      if (dr != DialogResult.OK || string.IsNullOrEmpty(filename) || !System.IO.File.Exists(filename))
        return;

      SymbolSet symset = new SymbolSet();
      symset.Load(filename);
      // Load drops symbols whose files are missing, so this can happen even for a non-empty file.
      // Going on would divide by zero in the Wiederholen modulo and index an empty list.
      if (symset.Symbols.Count == 0)
        return;

      SymbolMapping symMapping = SymbolMapping.Wiederholen;

      int nAnzKlassen = Klassifizierung.Klassen.Count;
      int nAnzSymbols = symset.Symbols.Count;

      // Only a set that demands a fixed class count and does not match the current count can
      // change the classification or switch to Spreizen; every other case repeats the symbols.
      if (symset.ForceClassCount && nAnzSymbols != nAnzKlassen)
      {
        // True when the classification has classes and its last generation mode is neither
        // Tiefenklassifizierung nor LinieElemente; only then is changing the class count offered.
        bool isDepthClass = (!Klassifizierung.Klassenlos &&
                             Klassifizierung.LastGenMode != Classify.GenModes.Tiefenklassifizierung &&
                             Klassifizierung.LastGenMode != Classify.GenModes.LinieElemente);

        if (isDepthClass && ShouldForceClassCount(EditCtrl, nAnzSymbols, nAnzKlassen))
        {
          EditCtrl.SetAnzahlKlassen(nAnzSymbols);

          // Re-read the count, since SetAnzahlKlassen may not reach the requested number; if it
          // still differs, the user is told and the symbols are spread over the classes that
          // exist.
          nAnzKlassen = Klassifizierung.Klassen.Count;
          if (nAnzSymbols != nAnzKlassen)
          {
            string msg = string.Format(localizedTextKlassifizierungKannNichtUmgestelltWerdenAufFmt.Value, nAnzSymbols);
            MessageBox.Show(EditCtrl, msg, SolidCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            symMapping = SymbolMapping.Spreizen;
          }
        }
        else
        {
          // The count may not or should not change, so the set's symbols are spread over the
          // existing classes.
          symMapping = SymbolMapping.Spreizen;
        }
      }

      // Both the loop bound and the mapping use the live class count, which may have changed
      // above. Each class gets a new TransparentImage built from its mapped symbol, which replaces
      // its previous Tag.
      for (int i = 0; i < Klassifizierung.Klassen.Count; i++)
      {
        int id = MapSymbolIndexToWkIndex(i, symset.Symbols.Count, Klassifizierung.Klassen.Count, symMapping);
        Klassifizierung.Klassen[i].Tag = symset.Symbols[id].GetTransparentImage();
      }

      // Without a remainder symbol in the set, the remainder class keeps its current Tag.
      if (symset.SymbolRestklasse != null)
      {
        Klassifizierung.Restklasse.Tag = symset.SymbolRestklasse.GetTransparentImage();
      }

      EditCtrl.UpdateKlassen();
    }

    /// <summary>
    /// Registers an editor-less instance at position 0 of the File category and makes it the
    /// default command.
    /// </summary>
    public static void AddToEditorCommands(ISupportsExternalCommands suppExtCmds)
    {
      EditCtrlCommandLoadSymbolSet cmd = new EditCtrlCommandLoadSymbolSet();

      ExternalCommandsInsertArgs eciArgs = new ExternalCommandsInsertArgs(cmd);
      eciArgs.Category = InsertCommandCategories.File;
      eciArgs.InsertPosition = 0;
      eciArgs.MakeDefaultCommand = true;

      suppExtCmds.AddCommandExternal(eciArgs);
    }

    #region Component Designer generated code

    /// <summary>
    /// Creates each localized text in the components container, then fills it from this type's
    /// resource entry of the same name.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditCtrlCommandLoadSymbolSet));
      this.localizedTextFrageKlassenAnpassenFmt = new LocalizedText(this.components);
      this.localizedTextKlassenanzahlAnpassen = new LocalizedText(this.components);
      this.localizedTextKlassenanzahlBeibehalten = new LocalizedText(this.components);
      this.localizedTextAnzahlAendernFmt = new LocalizedText(this.components);
      this.localizedTextSymboleAufteilenFmt = new LocalizedText(this.components);
      this.localizedTextSymbolsets = new LocalizedText(this.components);
      this.localizedTextKlassifizierungKannNichtUmgestelltWerdenAufFmt = new LocalizedText(this.components);
      this.localizedTextSymbolsetAuswaehlen = new LocalizedText(this.components);
      // 
      // localizedTextFrageKlassenAnpassenFmt
      // 
      resources.ApplyResources(this.localizedTextFrageKlassenAnpassenFmt, "localizedTextFrageKlassenAnpassenFmt");
      // 
      // localizedTextKlassenanzahlAnpassen
      // 
      resources.ApplyResources(this.localizedTextKlassenanzahlAnpassen, "localizedTextKlassenanzahlAnpassen");
      // 
      // localizedTextKlassenanzahlBeibehalten
      // 
      resources.ApplyResources(this.localizedTextKlassenanzahlBeibehalten, "localizedTextKlassenanzahlBeibehalten");
      // 
      // localizedTextAnzahlAendernFmt
      // 
      resources.ApplyResources(this.localizedTextAnzahlAendernFmt, "localizedTextAnzahlAendernFmt");
      // 
      // localizedTextSymboleAufteilenFmt
      // 
      resources.ApplyResources(this.localizedTextSymboleAufteilenFmt, "localizedTextSymboleAufteilenFmt");
      // 
      // localizedTextSymbolsets
      // 
      resources.ApplyResources(this.localizedTextSymbolsets, "localizedTextSymbolsets");
      // 
      // localizedTextKlassifizierungKannNichtUmgestelltWerdenAufFmt
      // 
      resources.ApplyResources(this.localizedTextKlassifizierungKannNichtUmgestelltWerdenAufFmt, "localizedTextKlassifizierungKannNichtUmgestelltWerdenAufFmt");
      // 
      // localizedTextSymbolsetAuswaehlen
      // 
      resources.ApplyResources(this.localizedTextSymbolsetAuswaehlen, "localizedTextSymbolsetAuswaehlen");
    }

    #endregion
  }
}
