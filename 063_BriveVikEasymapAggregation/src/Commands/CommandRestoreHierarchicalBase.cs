/*
 * Two commands work on a key length stored in the structure's extended properties under
 * "InitializedWithSimulateHierarchicalBase". The restore command temporarily sets
 * InformationalHierarchicalKeyLen to that stored length, runs the factory's integrity checks with
 * hierarchy enabled inside an undo container, and then puts the old length back. The marking
 * command asks the user for a length and writes it through the restore command's static setter.
 * The restore command is visible only when extended editing is allowed and the stored length is
 * non-zero, and the marking command is never visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands
{
	[CommandOrdinal(61)]
	[Category(Command_Resources.Kat_Bearbeiten_Zuordnungen)]
  [ZeigeZuordnungCaptionInMainMenuAuswahl]
  class CommandHierarchsicheBasiszuordnungWiederherstellen : AggregationStructureCommand
  {
    public CommandHierarchsicheBasiszuordnungWiederherstellen(EMAggregationStructureComponent astSrc, EMDocument doc)
      : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Bearbeiten, Command_Resources.CommandHierarchsicheBasiszuordnungWiederherstellenDesc)) { }

    static public int GetOriginalHierarchicalKeyLen(EMAggregationStructureComponent struktur)
    {
      if (struktur == null)
        return 0;
      // A stored value of 0 means no length is recorded, which hides the restore command.
      int datF = struktur.ExtendedProperties["InitializedWithSimulateHierarchicalBase", 0];
      return datF;
    }

    static public void SetOriginalHierarchicalKeyLen(EMAggregationStructureComponent struktur, int nKeyLen)
    {
      if (struktur == null)
        return;
      struktur.ExtendedProperties["InitializedWithSimulateHierarchicalBase", 0] = nKeyLen;
    }

    private int OriginalHierarchicalKeyLen => GetOriginalHierarchicalKeyLen(Struktur);

    protected override bool CalcEnabled => base.CalcEnabled;

    protected override bool CalcVisible
    {
      get
      {
        if (!BriveVik.Maps.Providers.AssemblyGlobalProperties.AllowExtendedEditing())
          return false;
        if (!base.CalcVisible)
          return false;

        if (Struktur == null)
          return false;

        if (OriginalHierarchicalKeyLen == 0)
          return false;

        return true;
      }
    }

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
      if (CancelExecution(commandExecuteArgs))
        return;

      var f = new EMAggregationStructureFactory();
      f.Document = Document;
      f.BaseLayer = Struktur.BaseLayer;
      f.UseHierarchie = true;

      // The container opened here is closed in finally, so the integrity check's changes form one
      // undo step even if it throws.
      Document.UndoManager.BeginContainer(base.Text, null);

      // The current length is saved and restored in finally, so only RunIntegrityChecks sees the
      // stored original length.
      int nHKL = Struktur.InformationalHierarchicalKeyLen;
      try
      {
        Struktur.InformationalHierarchicalKeyLen = OriginalHierarchicalKeyLen;
        f.RunIntegrityChecks(Struktur);
      }
      finally
      {
        Struktur.InformationalHierarchicalKeyLen = nHKL;
        Document.UndoManager.EndContainer();
      }
    }

  }

  [CommandOrdinal(62)]
  [Category(Command_Resources.Kat_Bearbeiten_Zuordnungen)]
  [ZeigeZuordnungCaptionInMainMenuAuswahl]
  class CommandAlsHierarchsicheBasiszuordnungKennzeichnen : AggregationStructureCommand
  {
    public CommandAlsHierarchsicheBasiszuordnungKennzeichnen(EMAggregationStructureComponent astSrc, EMDocument doc)
      : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Bearbeiten, Command_Resources.CommandAlsHierarchsicheBasiszuordnungKennzeichnenDesc))
    { }

    /// <summary>
    /// Samples base elements to test whether each one's key starts with the key of the aggregate it
    /// belongs to.
    /// </summary>
    private bool IsZuordnungHierarchisch(int nMaxChecks)
    {
      IGeographicStructure reference = Struktur?.BaseLayer;
      if (reference == null)
        return false;

      // Step size, for example 1000 base elements and nMaxChecks 100 give a step of 10. With fewer
      // elements than nMaxChecks, the division yields 0 and the step becomes 1.
      uint nStepR = (uint)Math.Max((Struktur.BaseLayer.Elements.Count / nMaxChecks), 1); // Wir wollen hier schon, dass nicht mehr Prüfungen durchgeführt werden, als bis zum Erreichen der maximalen Test-Intitialisierungsrecordzahl
      for (uint nI = 0; nI < Struktur.BaseLayer.Elements.Count; nI += nStepR)
      {
        // Once more than nMaxChecks samples pass, the assignment counts as hierarchical.
        if (nI / nStepR > nMaxChecks)
          return true;

        object baseKey = Struktur.BaseLayer.Elements[nI].Key;
        IEnumerable<object> gebincs = Struktur.Reference.BelongsTo(baseKey).Cast<object>();
        // Base elements in more than two aggregates are skipped, and otherwise only the first
        // aggregate key is compared as a prefix.
        if (gebincs.Count() <= 2)
        {
          object gebincsK = gebincs.FirstOrDefault();
          if (!gebincsK.IsNullOrDBNull())
            if (!baseKey.ToString().StartsWith(gebincsK.ToString()))
            {
              return false; // Also wohl nicht hierarchisch, wenn InformationHierarchiekeylen>0 ist
            }
        }
      }
      return true;
    }

    /// <summary>
    /// Same property lookup as GetOriginalHierarchicalKeyLen.
    /// </summary>
    private int OriginalHierarchicalKeyLen
    {
      get
      {
        if (Struktur == null)
          return 0;
        int datF = Struktur.ExtendedProperties["InitializedWithSimulateHierarchicalBase", 0];
        return datF;
      }
    }

    private int HierarchicalKeyLen => Struktur.InformationalHierarchicalKeyLen;

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
      if (CancelExecution(commandExecuteArgs))
        return;

      // The dialog is prefilled with the current length, or with 1 when that is 0 or negative.
      int nHKLen = HierarchicalKeyLen;
      if (nHKLen <= 0)
        nHKLen = 1;

      uint nHKLen2 = (uint)nHKLen;
      // Cancelling the dialog leaves the stored length unchanged.
      if (BriveVik.Common.Controls.Dialogs.InputDialog.Show(commandExecuteArgs.GetParentWindow(), SolidCaption, Command_Resources.EnterKeyLength, ref nHKLen2) != DialogResult.OK)
        return;

      CommandHierarchsicheBasiszuordnungWiederherstellen.SetOriginalHierarchicalKeyLen(Struktur, (int)nHKLen2);
    }

    protected override bool CalcVisible => false;

  }
}
