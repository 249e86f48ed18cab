/*
 * Lets the user create districts through a dialog that reopens after each success until it is
 * closed, unless OneDistrictOnly stops after the first one. Each district is added to the district
 * property store inside a complex action while the UI-triggered flag is set. Afterwards the base
 * element the dialog names, if any, is assigned to the new key. The derived location command
 * changes only its caption and image.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.UI.Dialogs;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Undo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Maps.Aggregation;

namespace BriveVik.Easymap.Aggregation.Commands
{
  [CommandOrdinal(1)]
  [Category(Command_Resources.Kat_Bearbeiten_Distrikte)]
  class CommandNeuenDistriktAnlegen : AggregationStructureCommand
  {
    public CommandNeuenDistriktAnlegen(EMAggregationStructureComponent astSrc, EMDocument doc)
      : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Bearbeiten, Command_Resources.CommandNeuenDistriktAnlegenDesc)) { }

    protected override string GetXamlImageContent()
    {
      return Command_Resources.DistriktNew;
    }

    protected override bool CalcEnabled
    {
      get
      {
        return base.CalcEnabled && CanModifyDistrictPropertyStore;
      }
    }

    /// <summary>
    /// Throws with the store's last error reason when the district is rejected, and OnExecute
    /// catches the exception and shows it.
    /// </summary>
    private void DoAddDistrict(IDistrictData dd)
    {
      string actionTitel = String.Format("{0} {1} {2}", Struktur.GetEntityName(EntityNameArgs.EntityName), dd.Key, Command_Resources.Angelegt);
      using (new Assignment.ComplexActionAutoWrapper(Document, actionTitel))
      {
        Document.GetAggregationState().UIState.SetTriggeredByUi(); // Damit die Indizierung nicht überflüssiger Weise durchgeführt wird, wenn Änderung in Form geschehen
        try
        {

          if (!Struktur.DistrictPropertyStore.AddDistrictData(dd))
            throw new Exception(String.Format("{0}:\r\n{1}", Command_Resources.DistriktKonnteNichtAngelegtWerden, Struktur.DistrictPropertyStore.GetLastErrorReason));


          // Set only after a successful add, so a failed attempt keeps the previous value.
          LastAddedDistrict = dd.Key;
        }
        finally
        {
          // Reset in finally so a failed add does not leave the UI-triggered flag set.
          Document.GetAggregationState().UIState.ResetTriggeredByUi();
        }
      }
    }

    public bool OneDistrictOnly { get; set; }

    public object LastAddedDistrict { get; internal set; }

    private void OrdneZu(object key, object zuordnenZu)
    {
      // A null target means the dialog asked for no base assignment.
      if (zuordnenZu == null)
        return;

      IEnumerable<object> constAssign = new object[] { key };

      // Selects the single base key equal to the target and assigns it to the new district's key.
      Assignment.AssignmentHelper.AssignByFunction(Struktur, baseKey =>
      {
        return object.Equals(baseKey, zuordnenZu);
      }, lel =>
      {
        return constAssign;
      }, new DocumentBoundProgressReporter(Document), false, Document);
    }

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
      if (CancelExecution(commandExecuteArgs))
        return;

      if (commandExecuteArgs.GetParentWindow() == null)
        throw new NotSupportedException(); // Sollte eigentlich in einem runtime nicht vorkommen

      // Cleared first, so after a cancelled run it stays null.
      LastAddedDistrict = null;

      // Leaves only when the dialog is not confirmed or, in single mode, after a successful add.
      for (; ; )
      {
        using (DlgAskNewDistrictProperties dlgAbfrageNeuerDistrikt = new DlgAskNewDistrictProperties(Struktur, Document))
        {
        InitWizardDialog(dlgAbfrageNeuerDistrikt, GetXamlImageContent(), false);
        // In repeat mode the buttons read as create and close, since the dialog keeps reopening.
        if (!OneDistrictOnly)
        {
          dlgAbfrageNeuerDistrikt.OkButtonText = Command_Resources.Anlegen;
          dlgAbfrageNeuerDistrikt.AbbrechenButton.Text = Command_Resources.Schliessen;
        }
        if (dlgAbfrageNeuerDistrikt.ShowDialog(commandExecuteArgs.GetParentWindow()) != DialogResult.OK)
          break;

        var DistrictWithLocationData = dlgAbfrageNeuerDistrikt.DistrictData as IDistrictLocationData;

        // A location district without a position is refused, and the dialog opens again.
        if (DistrictWithLocationData != null && !DistrictWithLocationData.Position.HasValue)
        {
          MessageBox.Show(commandExecuteArgs.GetParentWindow(), Command_Resources.StandortNichtEingefiegtWeilPositionUngueltig, SolidCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          continue;
        }

        try
        {
          DoAddDistrict(dlgAbfrageNeuerDistrikt.DistrictData);
          OrdneZu(dlgAbfrageNeuerDistrikt.DistrictData.Key, dlgAbfrageNeuerDistrikt.GetMakeBaseAssignmentTo());

          if (OneDistrictOnly)
            break;

        }
        catch (Exception ex)
        {
          // After an error the loop continues with a fresh dialog, also in single mode.
          TraceHelper.TraceError(ex, true);
          MessageBox.Show(commandExecuteArgs.GetParentWindow(), ex.Message, SolidCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        }
      }
    }
  }


  [CommandOrdinal(1)]
  [Category(Command_Resources.Kat_Bearbeiten_Standorte)]
  class CommandNeuenDistriktstandortAnlegen : CommandNeuenDistriktAnlegen
  {
    public CommandNeuenDistriktstandortAnlegen(EMAggregationStructureComponent astSrc, EMDocument doc)
      : base(astSrc, doc)
    {
      Text = Command_Resources.CommandNeuenDistriktstandortAnlegenDesc;
      // Keeps the new caption in m_cmdDescriptionOrg as well.
      m_cmdDescriptionOrg = Text;
    }

    protected override string GetXamlImageContent()
    {
      return Command_Resources.StandortNew;
    }
  }
}
