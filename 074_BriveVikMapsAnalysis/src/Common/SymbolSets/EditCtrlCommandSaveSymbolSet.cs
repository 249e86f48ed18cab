/*
 * Editor command that saves the symbols of the edited classification to a .symset file the user
 * chooses. Each class's TransparentImage tag becomes a Symbol holding only its file name, in class
 * order, followed by the remainder class symbol. Any class without a usable image throws an
 * InvalidOperationException before anything is written. Next the user is asked whether loading the
 * set should force the class count, and the SymbolSet is written as XML. Both constructors call
 * InitializeComponent, which sets up the localized texts.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;

using x = BriveVik.Maps.Analysis.Common.SymbolSets.SymbolSet_Resources;

using BriveVik.Classify.WinForms.UI;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Buttons;
using BriveVik.Common.GarlaRio;
using BriveVik.Common.Reflection;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Controls.Localization;

namespace BriveVik.Maps.Analysis.Common.SymbolSets
{
  internal class EditCtrlCommandSaveSymbolSet : EditCtrlCommand
  {
    #region Localized Resources

    private LocalizedText localizedTextSymbolsets;
    private LocalizedText localizedTextSymbolsetAuswaehlen;
    private LocalizedText localizedTextErrKeinSymbol;
    private LocalizedText localizedTextErrKeinDateiname;
    private LocalizedText localizedTextErrFileNotExisting;
    private LocalizedText localizedTextForceClassCountHdr;
    private LocalizedText localizedTextNotForceClassCountHdr;
    private LocalizedText localizedTextNotForceClassCount;
    private LocalizedText localizedTextFmtForceClassCount;

    #endregion

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Shared caption for the dialog and the base of CommandText, read from the resource class
    /// once, when the type is initialized.
    /// </summary>
    public static string SolidCaption = x.SymbolsetSpeichern;

    /// <summary>
    /// Editor-less instance for AddToEditorCommands; with EditCtrl null, CalcEnabled and
    /// CalcVisible return false.
    /// </summary>
    public EditCtrlCommandSaveSymbolSet()
      : base((BriveVik.Classify.WinForms.UI.EditCtrl)null)
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Constructor for the Edit trees control commands class SaveSymbolSet
    /// </summary>
    public EditCtrlCommandSaveSymbolSet(EditCtrl ec)
      : base(ec)
    {
      this.InitializeComponent();
      // Starts visible only when EditedFeature has the Klassifizierung bit set.
      this.Visible = (ec.EditedFeature & SymbolClassificationEditor.EditParameter.Klassifizierung) == SymbolClassificationEditor.EditParameter.Klassifizierung;
    }

    protected override string GetXamlImageContent()
    {
      return BriveVik.Common.Resources.speichern;
    }

    protected override string CommandName
    {
      get
      {
        return typeof(EditCtrlCommandSaveSymbolSet).Name;
      }
    }

    protected override string CommandText
    {
      get
      {
        return SolidCaption + "...";
      }
    }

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

      return Klassifizierung != null && EditCtrl != null && EditCtrl.CustomTagType == typeof(TransparentImage);
    }

    protected override bool CalcVisible()
    {
      bool visible = base.CalcVisible();
      if (!visible)
        return false;

      // Unlike the load command, this check also requires the Klassifizierung bit, the same
      // condition the constructor uses for its initial Visible value.
      return EditCtrl != null &&
             (EditCtrl.EditedFeature & SymbolClassificationEditor.EditParameter.Klassifizierung) == SymbolClassificationEditor.EditParameter.Klassifizierung &&
             EditCtrl.CustomTagType == typeof(TransparentImage);
    }

    /// <summary>
    /// Throws when the tag is not a TransparentImage or has no file name. It also throws when the
    /// file is missing and the image has no hardcoded graphics output; a missing file that has such
    /// output is accepted, and its name is saved as is.
    /// </summary>
    private SymbolSet.Symbol GetSymbolObject(Classify.Werteklasse wk)
    {
      TransparentImage ti = wk.Tag as TransparentImage;
      if (ti == null)
        throw new InvalidOperationException(localizedTextErrKeinSymbol.Value);
      if (string.IsNullOrEmpty(ti.FileName))
        throw new InvalidOperationException(localizedTextErrKeinDateiname.Value);

      if (!System.IO.File.Exists(ti.FileName) &&
           ti.GetAsHardcodedGraphicsOutput() == null)
        throw new InvalidOperationException(localizedTextErrFileNotExisting.Value);

      SymbolSet.Symbol symbol = new SymbolSet.Symbol(ti.FileName);
      return symbol;
    }

    /// <summary>
    /// Returns false without asking when there is no parent window, so the set is then saved
    /// without the flag. Only a Yes answer makes the set require nKlassen classes when it is
    /// loaded.
    /// </summary>
    private bool AskForceClasCount(IWin32Window parentWindow, int nKlassen)
    {
      if (parentWindow == null)
        return false;

      CommandLinkDialog dlg = new CommandLinkDialog(SolidCaption);

      dlg.AddOption(localizedTextForceClassCountHdr.Value,
                             string.Format(localizedTextFmtForceClassCount.Value, nKlassen), 
                             null, DialogResult.Yes, true);

      dlg.AddOption(localizedTextNotForceClassCountHdr.Value, localizedTextNotForceClassCount.Value, null, DialogResult.No, false);

      DialogResult dr = dlg.ShowDialog(parentWindow);

      if (dr == DialogResult.Yes)
      {
        return true;
      }

      return false;
    }

    protected override async Task OnExecuteAsync(IExecutionContext executionContext)
    {
      await base.OnExecuteAsync(executionContext);

      // Uses a plain save dialog rather than the thumbnail browser; cancelling or an empty name
      // leaves without saving.
      SaveFileDialog sfd = new SaveFileDialog();
      sfd.Filter = string.Format("{0} (*.symset)|*.symset", localizedTextSymbolsets.Value);
      DialogResult dr = sfd.ShowDialog(EditCtrl);
      string filename = sfd.FileName;
      if (dr != DialogResult.OK || string.IsNullOrEmpty(filename))
        return;

      SymbolSet symset = new SymbolSet();

      // Symbols keep class order, so with an equal class count on load, class i gets symbol i
      // back.
      for (int i = 0; i < Klassifizierung.Klassen.Count; i++)
      {
        SymbolSet.Symbol sym = GetSymbolObject(Klassifizierung.Klassen[i]);
        symset.Symbols.Add(sym);
      }

      // The remainder class must also carry a valid image, or the exception stops the save.
      symset.SymbolRestklasse = GetSymbolObject(Klassifizierung.Restklasse);
      // The question comes only after every symbol is built, so a failing class stops the command
      // before any question is asked. The parent window comes from the execution context, not from
      // EditCtrl as for the file dialog.
      symset.ForceClassCount = AskForceClasCount(executionContext.GetParentWindow(), Klassifizierung.Klassen.Count);

      symset.Save(filename);
    }

    /// <summary>
    /// Registers an editor-less instance at position 1 of the File category, not as the default
    /// command.
    /// </summary>
    public static void AddToEditorCommands(ISupportsExternalCommands suppExtCmds)
    {
      EditCtrlCommandSaveSymbolSet cmd = new EditCtrlCommandSaveSymbolSet();

      ExternalCommandsInsertArgs eciArgs = new ExternalCommandsInsertArgs(cmd);
      eciArgs.Category = InsertCommandCategories.File;
      eciArgs.InsertPosition = 1;
      eciArgs.MakeDefaultCommand = false;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditCtrlCommandSaveSymbolSet));
      this.localizedTextSymbolsets = new LocalizedText(this.components);
      this.localizedTextSymbolsetAuswaehlen = new LocalizedText(this.components);
      this.localizedTextErrKeinSymbol = new LocalizedText(this.components);
      this.localizedTextErrKeinDateiname = new LocalizedText(this.components);
      this.localizedTextErrFileNotExisting = new LocalizedText(this.components);
      this.localizedTextForceClassCountHdr = new LocalizedText(this.components);
      this.localizedTextNotForceClassCountHdr = new LocalizedText(this.components);
      this.localizedTextNotForceClassCount = new LocalizedText(this.components);
      this.localizedTextFmtForceClassCount = new LocalizedText(this.components);
      // 
      // localizedTextSymbolsets
      // 
      resources.ApplyResources(this.localizedTextSymbolsets, "localizedTextSymbolsets");
      // 
      // localizedTextSymbolsetAuswaehlen
      // 
      resources.ApplyResources(this.localizedTextSymbolsetAuswaehlen, "localizedTextSymbolsetAuswaehlen");
      // 
      // localizedTextErrKeinSymbol
      // 
      resources.ApplyResources(this.localizedTextErrKeinSymbol, "localizedTextErrKeinSymbol");
      // 
      // localizedTextErrKeinDateiname
      // 
      resources.ApplyResources(this.localizedTextErrKeinDateiname, "localizedTextErrKeinDateiname");
      // 
      // localizedTextErrFileNotExisting
      // 
      resources.ApplyResources(this.localizedTextErrFileNotExisting, "localizedTextErrFileNotExisting");
      // 
      // localizedTextForceClassCountHdr
      // 
      resources.ApplyResources(this.localizedTextForceClassCountHdr, "localizedTextForceClassCountHdr");
      // 
      // localizedTextNotForceClassCountHdr
      // 
      resources.ApplyResources(this.localizedTextNotForceClassCountHdr, "localizedTextNotForceClassCountHdr");
      // 
      // localizedTextNotForceClassCount
      // 
      resources.ApplyResources(this.localizedTextNotForceClassCount, "localizedTextNotForceClassCount");
      // 
      // localizedTextFmtForceClassCount
      // 
      resources.ApplyResources(this.localizedTextFmtForceClassCount, "localizedTextFmtForceClassCount");
    }

    #endregion
  }
}
