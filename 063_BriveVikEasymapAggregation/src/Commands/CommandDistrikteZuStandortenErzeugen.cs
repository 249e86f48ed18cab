/*
 * For every aggregate element that holds no base areas yet, creates a district with the same key
 * in the base structure's district property store and then assigns the base element of that key to
 * it. An element whose key already exists in the base layer is reused if that base element has no
 * aggregate yet, and is reported as a collision otherwise. All additions and the final assignment
 * run inside one complex action. Progress goes out through the ProgressChanged weak event, which
 * the constructor creates before OnExecute fires it. Cancelling skips the assignment and rolls
 * back, and collected errors appear in one message box.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Maps.Aggregation.Elements;

namespace BriveVik.Easymap.Aggregation.Commands
{
  [CommandOrdinal(30)]
  [Category(Command_Resources.Kat_Bearbeiten_Standorte)]
  class CommandDistrikteZuStandortenErzeugen : AggregationStructureCommand, IProgressReporter
  {
    private static string CommandCaption = Command_Resources.CommandDistrikteZuStandortenErzeugen_Desc;

    public CommandDistrikteZuStandortenErzeugen(EMAggregationStructureComponent astSrc, EMDocument doc)
      : base(astSrc, doc, CommandCaption)
    {
      this.ProgressChanged = new WeakEvent<ProgressEventHandler>();
    }

    protected override string GetXamlImageContent()
    {
      return Command_Resources.DistrikteZuStandortenAnlegen;
    }

    protected override bool CalcEnabled
    {
      get
      {
        // Enabled only when the base layer is an AggregationStructure and its district property
        // store may be modified.
        return base.CalcEnabled && (BaseStructure != null && GetCanModifyDistrictPropertyStore(BaseStructure));
      }
    }


    /// <summary>
    /// Null whenever the base layer is not an AggregationStructure, which disables the command.
    /// </summary>
    private AggregationStructure BaseStructure => Struktur.BaseLayer as AggregationStructure;

    /// <summary>
    /// Counts the non-null aggregate keys that the base element with this key is already assigned
    /// to.
    /// </summary>
    private int GetZugeordneteStandorte(object baseKey)
    {
      var gebiete = from k in AggregationStructure.GetAggregationKeys(Struktur, baseKey, BaseStructure)
                    where !k.IsNullOrDBNull()
                    select k;
      return gebiete.Count();
    }

    /// <summary>
    /// Counts the non-null base area keys already inside the aggregate with this key.
    /// </summary>
    private int GetZugeordneteGebiete(object standortKey)
    {
      var gebiete = from k in AggregationStructure.GetBaseAreaKeysIn((AggregationStructure)Struktur, standortKey)
                    where !k.IsNullOrDBNull()
                    select k;
      return gebiete.Count();
    }

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
      if (CancelExecution(commandExecuteArgs))
        return;

      if (Struktur == null)
        return;

      AggregationStructure baseStructure = BaseStructure;
      if (baseStructure == null)
        return;

      // Wir erstellen uns eine Liste, um die  die 1:1 erzeugten neuen Standorte automatisch dem jeweiligen Gebiet zuzuordnen

      HashSet<object> einszueins_zuordnungen = new HashSet<object>();

      ConnectProgess(this);

      ProgressEventArgs progressEventArgs = new ProgressEventArgs(this, String.Empty);
      progressEventArgs.Text = SolidCaption;
      progressEventArgs.CancelSupported = true;
      ProgressChanged.Fire(this, progressEventArgs);

      StringBuilder kollisionen = new StringBuilder();

      try
      {
        string actionTitel = SolidCaption; ;

        using (new Assignment.ComplexActionAutoWrapper(Document, actionTitel))
        {
          int i = 0;
          int count = (int)Struktur.Elements.Count;
          foreach (ILayerElement lel in Struktur.Elements)
          {
            ++i;

            // An aggregate that already contains base areas needs no new district.
            bool bRedundant = GetZugeordneteGebiete(lel.Key) > 0;

            if (bRedundant)
              continue; // Gebiet ist bereits einem Standort zugeordnet, nichts weiter zu tun!

            if (baseStructure.Elements[lel.Key] != null) // Schlüsselkollision
            {
              int zugStandorte = GetZugeordneteStandorte(lel.Key);
              if (zugStandorte > 0)
              {
                 // The message is filled with the element's text and its key.
                 kollisionen.AppendFormat(Command_Resources.CommandDistrikteZuStandortenErzeugen_Err1, lel + "", lel.Key);
                 kollisionen.AppendLine(String.Empty);
                 continue;  // Gebiet mit gleichem Schlüssel existiert bereits als Standort, aber wir können leider nicht zuordnen, wenn vorher schon zugeordnet war -  Error ausgeben
              }

              einszueins_zuordnungen.Add(lel.Key); // Gebiet mit gleichem Schlüssel existiert bereits als Standort, OK, wir müssen aktuelle Zuordnungen nicht ändern -
              continue; 
            }

            // The district takes the aggregate's key, and its name comes from the element or from
            // the base structure's default name.
            BriveVik.Maps.Aggregation.AggregateData.AutoDistrictProperties districtProperties = new BriveVik.Maps.Aggregation.AggregateData.AutoDistrictProperties(lel.Key);
            AggregationStructureElement ase = lel as AggregationStructureElement;
            if (ase != null)
              districtProperties.Name = ase.Name;
            else
              districtProperties.Name = AggregationStructure.GetDefaultAggregateName(baseStructure, districtProperties.Key);

            // When the store rejects the district, its last error reason is collected and the
            // element is skipped.
            if (!baseStructure.DistrictPropertyStore.AddDistrictData(districtProperties))
            {
              kollisionen.AppendFormat("{0}:\r\n{1}", Command_Resources.DistriktKonnteNichtAngelegtWerden, baseStructure.DistrictPropertyStore.GetLastErrorReason);
              kollisionen.AppendLine(String.Empty);
              continue;
            }

            einszueins_zuordnungen.Add(lel.Key);

            // Uses i-1, so with count 4 the fired values are 0, 25, 50 and 75. Only elements that
            // reach this point update progress, and an empty list never runs the loop, so count is
            // never 0 here.
            progressEventArgs.Percent = (((i-1) * 100) / count);
            ProgressChanged.Fire(this, progressEventArgs);
            if (progressEventArgs.Cancel)
              break;
          }
          // The assignment runs inside the wrapper, so it belongs to the same complex action as
          // the new districts.
          if (!progressEventArgs.Cancel)
            OrdneZu(einszueins_zuordnungen);
        }

        // Runs after the wrapper has been disposed.
        if (progressEventArgs.Cancel)
          RollbackByLastUndo();

        // Collisions are not shown after a cancel or when there is no parent window.
        if (!progressEventArgs.Cancel && kollisionen.Length > 0 && commandExecuteArgs.GetParentWindow() != null)
        {
          MessageBox.Show(commandExecuteArgs.GetParentWindow(), kollisionen + "", SolidCaption);
        }
      }
      finally
      {
        // Runs even after an exception, so listeners always receive a finished event and the
        // reporter is disconnected.
        progressEventArgs.Finished = true;
        ProgressChanged.Fire(this, progressEventArgs);
        DisconnectProgess(this);
      }
    }

    private void OrdneZu(HashSet<object> einszueins_zuordnungen)
    {
      // The filter keeps only base keys collected in the set, and the second function wraps its
      // argument in a one-element array as the assignment target.
      Assignment.AssignmentHelper.AssignByFunction(Struktur, baseKey =>
      {
        return einszueins_zuordnungen.Contains(baseKey);
      }, lel =>
      {
        return new object[] { lel };
      }, new DocumentBoundProgressReporter(Document), false, Document);
    }

    #region IProgressRepporter Members

    public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

    #endregion
  }
}
