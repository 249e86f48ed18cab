/*
 * Specialised editors for symbol-based analyses, built on the classified analysis editor. The
 * symbol editor adds load and save commands for symbol sets to the classification editor. The
 * textual variant switches classes to size-free font tags with its own size converter and reduces
 * the labelling page to a bare text page. The Voronoi variant strips the classification and
 * labelling pages from what its base returns.
 */
namespace BriveVik.Maps.Analysis.Recordbased.Editors
{
  using System.Collections.Generic;
  using System.Windows.Forms;

  using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
  using BriveVik.Common.TypeConverter;
  using BriveVik.Data.Common;
  using BriveVik.Data.Matching.Tags;
  using BriveVik.Maps.Analysis.Common;
  using BriveVik.Maps.Analysis.Common.SymbolSets;
  using BriveVik.Maps.Analysis.PropertyPages;

  /// <summary>
  /// Zuständig für das Zeichnen der Daten-Symbole
  /// </summary>
  public class SymbolanalyseEditor : ClassifiedAnalysisEditor
  {
    public SymbolanalyseEditor(Symbolanalyse sa) : base(sa)
    {
    }

    protected override string GetLabellingErlaeuterung()
    {
      return RecordbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Symbole;
    }

    protected override void OnAddCustomClassifyCommands(Classify.WinForms.UI.EditCtrlCommands.ISupportsExternalCommands suppExtCmds)
    {
      base.OnAddCustomClassifyCommands(suppExtCmds);
      // Added after the base commands, so these two come in addition to them.
      EditCtrlCommandLoadSymbolSet.AddToEditorCommands(suppExtCmds);
      EditCtrlCommandSaveSymbolSet.AddToEditorCommands(suppExtCmds);
    }
  }

  ///<summary>
  /// Editor für eine Textuelle Analyse
  ///</summary>
  public class TextuelleSymbolanalyseEditor : SymbolanalyseEditor
  {

    /// <summary>
    /// Hides an inherited member of the same name, typed as the more specific textual analysis.
    /// </summary>
    private new TextuelleSymbolanalyse m_tsa;

    public TextuelleSymbolanalyseEditor(TextuelleSymbolanalyse tsa) : base(tsa)
    {
      m_tsa = tsa;
    }

    protected override void SpecialInitPageKlassifizierung(PageKlassifizierung pkl)
    {
      base.SpecialInitPageKlassifizierung(pkl);
      // Class tags become SizelessFont, so size is edited through the separate converter set on
      // the next line.
      pkl.EditCtrl.CustomTagType = typeof(SizelessFont);
      pkl.EditCtrl.SetSizeTypeConverter(new SizeDoubleConverterCmButShowPt());
    }

    protected override void SpecialInitLabellingPage(PageLabelling page)
    {
      base.SpecialInitLabellingPage(page);
      SetPropertyPageText(page, RecordbasedAnalysisEditors_Resources.Text);
      // The labelling page is retitled with the Text resource and its properties are hidden.
      page.HideProperties();
    }

    protected override string GetLabellingErlaeuterung()
    {
      return RecordbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Texte;
    }
  }

  ///<summary>
  /// Editor für eine Symbolanalyse die ein 0-Dim VoronoiKreis () wird
  ///</summary>
  public class VoronoiAnalyseEditor : SymbolanalyseEditor
  {
    public VoronoiAnalyseEditor(Symbolanalyse sa) : base(sa)
    {
    }

    /// <summary>
    /// Gibt Übersicht der Seiten zurück
    /// </summary>
    public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
    {
      List<UserControl> retVal = base.GetPropertyPages(oNav);
      // Nur bestimmte Seiten entfernen
      foreach (UserControl uc in retVal.ToArray()) {
        if (uc is PageKlassifizierung)
          RemovePage(uc, retVal);
        if (uc is PageLabelling)
          RemovePage(uc, retVal);
      }
      return retVal;
    }
  }
}
