/*
 * Appends a number of new districts to the current aggregation structure, each with the next free
 * key and a default name. The count comes from AddDistrictsCount; when it is negative, the user is
 * asked through a shared dialog if a window is available, and execution throws otherwise.
 * Districts are added in one complex action with cancellable progress, and a cancel is rolled back
 * by undo. AddDistrictsCount is restored afterwards, so a count chosen in the dialog applies to
 * that run only.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Easymap.Aggregation.Commands.LayerElementCommands;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands
{
  [Category("04a_Bearbeiten_Distrikte"),
  CommandOrdinalAttribute(10)]
  internal class CommandDistrikteErzeugen: AggregationStructureCommand, IProgressReporter
  {
    /// <summary>
    /// -1 means the count is asked for at execution time.
    /// </summary>
    private int m_addDistrictsCount = -1;

    public CommandDistrikteErzeugen(EMAggregationStructureComponent astSrc,
      EMDocument doc)
      : base(astSrc, doc, Command_Resources.CommandDistrikteErzeugenDesc)
    {
      ProgressChanged = new WeakEvent<ProgressEventHandler>();
    }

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
    /// Liefert oder legt die anzulegenden distrikte fest.
    /// Legt die Parameter für die Anzahle der zu erzeugenden Distrikte
    /// aufgrund des letzten UI-Aufrufs fest
    /// </summary>
    public int AddDistrictsCount
    {
      get
      {
        return m_addDistrictsCount;
      }
      set
      {
        m_addDistrictsCount = value;
      }
    }

    /// <summary>
    /// A negative dialog result means cancel: it returns false and leaves AddDistrictsCount
    /// unchanged.
    /// </summary>
    private bool ShowUI(IWin32Window parentWindow, AggregationStructure ast)
    {
      string d = Command_Resources.WievieleXSollenErzeugtWerden;
      d = d.Replace("[S_PLURAL]", ast.GetEntityName(EntityNameArgs.Name));
      int districtCount = CommandUnterdistrikteErzeugen.AskAnzahlNeueDistrikte(parentWindow,
        ast, this, this.SolidCaption, d);
      if (districtCount < 0)
        return false;
      this.AddDistrictsCount = districtCount;
      return true;
    }

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
      if (CancelExecution(commandExecuteArgs))
        return;

      if (Struktur == null)
        return;
      // Kept so the finally block can restore the count the caller set.
      int acNumDistr = this.AddDistrictsCount;
      if (AddDistrictsCount < 0)
      {
        if (commandExecuteArgs.GetParentWindow() == null)
          throw new InvalidOperationException("AddDistrictsCount < 0");
        // If the user cancels, AddDistrictsCount stays negative and the loop below runs zero
        // times.
        this.ShowUI(commandExecuteArgs.GetParentWindow(), this.Struktur);
      }

      ConnectProgess(this);
      ProgressEventArgs e = new ProgressEventArgs(this, string.Empty);
      e.Text = this.SolidCaption;
      e.CancelSupported = true;
      ProgressChanged.Fire(this, e);
      try
      {
        string unitDescription = this.SolidCaption;
        using (new ComplexActionAutoWrapper(Document, unitDescription))
        {
          for (int i = 0; i < this.AddDistrictsCount; i++)
          {
            // NextFreeKey is read anew on each pass, after the previous district was added.
            AutoDistrictProperties adp =
              new AutoDistrictProperties(Struktur.NextFreeKey);
            adp.Name = AggregationStructure.GetDefaultAggregateName(
              Struktur, adp.Key);
            // A failed add throws with the store's last error reason; the finally block still
            // finishes progress and restores the count.
            if (!Struktur.DistrictPropertyStore.AddDistrictData(adp))
              throw new Exception(string.Format("{0}:\r\n{1}",
                Command_Resources.DistriktKonnteNichtAngelegtWerden,
                Struktur.DistrictPropertyStore.GetLastErrorReason));
            // Integer division happens before the float conversion, and the value reflects
            // districts added before this one: for 3 districts the passes report 0, 33 and 66.
            e.Percent = (float)(i * 100 / AddDistrictsCount);
            ProgressChanged.Fire(this, e);

            // Breaking leaves the using block, so the complex action is closed before the rollback
            // below.
            if (e.Cancel)
              break;
          }//for
        }//using
        // Undoes the complex action of this run, removing the districts it added before the
        // cancel.
        if (e.Cancel)
          this.RollbackByLastUndo();
      }
      finally
      {
        e.Finished = true;
        ProgressChanged.Fire(this, e);
        DisconnectProgess(this);
        this.AddDistrictsCount = acNumDistr;
      }
    }

    public WeakEvent<ProgressEventHandler> ProgressChanged
    {
      get;
      set;
    }
  }
}
