/*
 * Rewrites the key of each element of a point structure to match NewKeySchema and then stores that
 * schema on the structure. The loop runs as one complex action inside the writer's
 * BeginInit/EndInit bracket. It reports progress per element and can be cancelled through the
 * progress event.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.Interfaces;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Components.PointStructures;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.Commands.PointStructures {
  class CommandKundenebeneSchluesselformatierungAendern : PointStructureCommand {

    public CommandKundenebeneSchluesselformatierungAendern(Components.PointStructures.EMPointStructure psSrc, EMDocument doc)
      : base(psSrc, doc, PointStructureCommand_Resources.CommandKundenebeneSchluesselformatierungAendernCaption) {
    }

    protected override bool CalcVisible => false;



    protected override bool CalcEnabled => base.CalcEnabled && CanModify;

    public IKeySchema? NewKeySchema { get; set; }

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs) {
      if (CancelExecution(commandExecuteArgs))
        return;

      if (Struktur == null)
        return;
      var progEvent = new ProgressEventArgs(this, SolidCaption);
      progEvent.CancelSupported = true;

      var ipt = Struktur.GetDataWriter();
      if (ipt == null)
        return;
      // BeginInit and EndInit are skipped when the writer does not implement ISupportInitialize.
      var issi = ipt as ISupportInitialize;

      uint nelements = Struktur.Elements!.Count;

      issi?.BeginInit();
      try {
        using (new ComplexActionAutoWrapper(Document, SolidCaption)) {
          for (uint index = 0; index < nelements; ++index) {
            if (NewKeySchema == null)
              break;
            // Percent is taken before the element is handled, so with 4 elements the events show
            // 0, 25, 50 and 75; an empty structure never enters the loop.
            progEvent.Percent = index * 100f / nelements;
            SomeProgressChanged(this, progEvent);
            if (progEvent.Cancel)
              break;
            var origKeyOfElem = Struktur.Elements[index].Key;
            var newKeyOfElem = NewKeySchema.AdaptToSchema(origKeyOfElem);

            // Only keys that the schema actually changes are written back.
            if (!Object.Equals(origKeyOfElem, newKeyOfElem)) {
              ipt.SetElementKey(origKeyOfElem, newKeyOfElem);
            }
          }
        }
      }
      finally {
        issi?.EndInit();
      }

      // Cancel is read before Finished is reported, so a cancelled run leaves the old schema on
      // the structure even though the keys handled before the cancel are already rewritten.
      var cancelled = progEvent.Cancel;
      progEvent.Finished = true;
      SomeProgressChanged(this, progEvent);
      // The schema is stored unless cancelled; a null schema makes it null too.
      if (Struktur is EMPointStructure aPS && !cancelled)
        aPS.KeySchema = NewKeySchema;
    }
  }
}
