/*
 * Copies a point structure to the clipboard by component name, together with the layers that
 * depend on it directly or indirectly.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using WO = BriveVik.Common.ComponentModel;
using WA = BriveVik.Easymap.Aggregation;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Common.ComponentModel;
using R = BriveVik.Common.Resources;
using BriveVik.Easymap.App.ClipboardFormats;
using BriveVik.Easymap.App;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.Aggregation.Commands.PointStructures {
  [Category("CopyPasteDelete")]
  [CommandOrdinalAttribute(1)]
  [HideInMainMenu]
  public class CommandKundenebeneKopieren : PointStructureCommand {

    public CommandKundenebeneKopieren(
      EMDocument doc,
      PointStructure ps)
      : base(ps, doc, PointStructureCommand_Resources.CommandKundenebeneKopierenCaption) {
      CopyViews = false;
    }

    protected override string GetXamlImageContent() {
      return R.Copy;
    }

    public bool CopyViews { get; set; }

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs) {

      // CancelExecution decides whether the command goes on; on true nothing is copied.
      if (CancelExecution(commandExecuteArgs))
        return;

      // Dependents are gathered recursively across all structures of the aggregation structure
      // manager, not only among direct children.
      IEnumerable<ILTComponent> deps = StructuralTree
        .GetDependentLayersRecursive(Struktur, Document.AggregationStructureManager.Strukturen)
        .Cast<ILTComponent>();

      var componentNames = deps
        .Select(depCmp => depCmp.Name)
        .ToList();

      // The structure itself is appended after its dependents; with two dependents A and B, the
      // list becomes A, B, structure.
      componentNames.Add(Struktur.Name);

      ClipboardHelper.CopyComponents(Document, componentNames);
    }
  }
}
